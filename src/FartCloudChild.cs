/*
 * Moves one part of a poison cloud outward from its parent and back, shows a particle effect, and
 * forwards its trigger contacts to the parent cloud. Initiate spawns the effect, starts the
 * lifetime and sends the navigator out; when that move completes, the navigator steps back toward
 * the parent's start position. When the lifetime ends, the particles stop, the collider turns off
 * and the object is destroyed two seconds later.
 */
using UnityEngine;

public class FartCloudChild : MonoBehaviour 
{



    FartCloudAttack fartCloudAttack;

    Vector3 rootPos;

    public GameObject poisonCloudEffect;
	ParticleSystem cloudParticleSystem;
	float lifeTime;
	

    AINavigator navigator;

    public LayerMask losLayerMask;

    void Awake()
    {
        navigator = GetComponentInChildren<AINavigator>();
    }

    void OnDisable()
    {
        // Removes the completion handler that Initiate added.
        navigator.OnNavigateComplete -= NavigateComplete;
    }

	void Update () 
	{
        if (lifeTime > 0)
        {
            lifeTime -= Time.deltaTime;
            if (lifeTime <= 0)
            {
                cloudParticleSystem.Stop();
                GetComponent<Collider2D>().enabled = false;
                Destroy(this.gameObject, 2f);
            }
        }
    }

	public void Initiate( float cloudDuration, FartCloudAttack _rootAttack, int speed)
	{
        GameObject newEffect = Instantiate(poisonCloudEffect, transform.position + new Vector3(0,0,-5), Quaternion.identity);
		newEffect.transform.SetParent(transform);
		cloudParticleSystem = newEffect.GetComponent<ParticleSystem> ();
		cloudParticleSystem.Play ();

		lifeTime = cloudDuration;

        fartCloudAttack = _rootAttack;
        rootPos = fartCloudAttack.transform.position;

        navigator.SetUp(speed, 15f, losLayerMask);
        navigator.SetStepBackPathScores(40000, 10000, 10000);
        navigator.OnNavigateComplete += NavigateComplete;
        // The target is ten times the offset from the parent, further out: a child placed 2 units
        // east aims 20 units beyond where it starts.
        navigator.StartPositionNavigate(transform.position + (transform.position - rootPos) * 10f, null);
    }

    void NavigateComplete()
    {
        navigator.StartStepBackNavigate(rootPos - transform.position, null);
    }

    void OnTriggerEnter2D(Collider2D col)
    {
        fartCloudAttack.OnTriggerEnter2D(col);
    }
    void OnTriggerExit2D(Collider2D col)
    {
        fartCloudAttack.OnTriggerExit2D(col);
    }
}
