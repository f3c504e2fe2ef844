using UnityEngine;

/// <summary>
/// Fire projectile that flies along its own up axis at projectileSpeed units per second.
/// </summary>
public class PhoenixAttack : AttackBase 
{
    public override AttackBaseType attackBaseType
    {
        get { return AttackBaseType.Spell; }
    }

    public AudioClip fxPhoenix;

    Rigidbody2D phoenixRigid;

    public float projectileSpeed = 180f;

    void OnEnable()
    {
        phoenixRigid = GetComponent<Rigidbody2D>();
        AudioSourceManager.instance.PlayAudio(fxPhoenix, AudioSourceManager.MixerType.FX);
    }

    void Update()
    {
        // Movement scales with deltaTime. At speed 180 and 60 fps that is 3 units per frame.
        phoenixRigid.MovePosition(transform.position + transform.up * projectileSpeed * Time.deltaTime);
    }
}
