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

    void FixedUpdate()
    {
        // One move a physics step, so each starts where the last one ended. At speed 180 and the
        // 0.02 s step that is 3.6 units per step.
        phoenixRigid.MovePosition(transform.position + transform.up * projectileSpeed * Time.deltaTime);
    }
}
