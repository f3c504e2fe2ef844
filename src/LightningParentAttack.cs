/*
 * Spawns a chain of lightning segments that wanders in the facing direction, adding one segment
 * every spreadTimer seconds. InitiateLightning sets damage, team, segment count and direction, and
 * SetUpAttack places the first segment here and starts the timer. Each Spread picks a direction
 * with a random roll and casts a ray from the newest segment; a blocked path ends the chain early.
 * Segments report back through DestroyChild, and the parent is destroyed when the chain is
 * complete and no segment remains.
 */
using UnityEngine;

public class LightningParentAttack : ParentAttack
{

    bool attackComplete = false;

    int childCount = 0;
    public int spreadCount = 0;
    float curSpreadtimer = 0;
    /// <summary>
    /// Position of the newest segment; each new step is measured from here, not from the parent.
    /// </summary>
    Vector3 prevPosition;


    float curPhysicsTimer = 0;

    public LayerMask obstacleMask;

    float curLifeTimer = 0;
    GameCharacter gameCharacter;
    bool active = false;

    public AudioClip fxSpawn;

    public float spreadTimer = 0.2f;

    private float physicsTimer = 0.2f;
    private float lifeTimer = 0.5f;

    public override AttackBaseType attackBaseType
    {
        get { return AttackBaseType.Spell; }
    }

    void Update()
    {
        if (active)
        {
            SpreadTimer();
        }
    }

    public void InitiateLightning(GameCharacter _gameCharacter, int _teamId, int damage, int _spreadCount, Direction direction, AttackEffect[] attackEffects = null)
    {
        Initialise(_gameCharacter, null, damage, _teamId, attackEffects, false);
        spreadCount = _spreadCount;
        facingDirection = direction;
    }

    public override void SetUpAttack()
    {
        active = true;
        NewLightning(transform.position);
        curSpreadtimer = spreadTimer;
        if(CameraShake.instance != null)
        {
            CameraShake.instance.ShakeCamera(0.2f);
        }
    }

    void SpreadTimer()
    {
        if (curSpreadtimer > 0)
        {
            curSpreadtimer -= Time.deltaTime;
            if (curSpreadtimer <= 0)
            {
                curSpreadtimer = spreadTimer;
                Spread();
            }
        }
    }

    void Spread()
    {
        if (spreadCount > 0 && !attackComplete)
        {
            spreadCount--;
            // The count is lowered before the roll, so the last allowed step marks the chain
            // complete even when that step succeeds.
            if (spreadCount == 0)
            {
                attackComplete = true;
            }
            // The roll is 0 to 9: 0 or 1 picks one diagonal, 2 to 7 goes straight and 8 or 9 picks
            // the other diagonal, which gives 20%, 60% and 20%.
            int roll = Random.Range(0, 10);
            Vector2 newDirection = Vector2.zero;
            float rayLength = 24;
            Vector3 forwardPoint = Vector3.zero;

            if (facingDirection == Direction.North)
            {
                if (roll <= 1)
                {
                    newDirection = new Vector2(-1, 1);
                    // Only the north diagonals check 30 units; every other case checks 24.
                    rayLength = 30;
                }
                else if (roll < 8)
                {
                    newDirection = new Vector2(0, 1);
                }
                else
                {
                    newDirection = new Vector2(1, 1);
                    rayLength = 30;
                }
            }
            else if (facingDirection == Direction.East)
            {
                if (roll <= 1)
                {
                    newDirection = new Vector2(1, 1);
                }
                else if (roll < 8)
                {
                    newDirection = new Vector2(1, 0);
                }
                else
                {
                    newDirection = new Vector2(1, -1);
                }
            }
            else if (facingDirection == Direction.South)
            {
                if (roll <= 1)
                {
                    newDirection = new Vector2(-1, -1);
                }
                else if (roll < 8)
                {
                    newDirection = new Vector2(0, -1);
                }
                else
                {
                    newDirection = new Vector2(1, -1);
                }
            }
            else
            {
                if (roll <= 1)
                {
                    newDirection = new Vector2(-1, 1);
                }
                else if (roll < 8)
                {
                    newDirection = new Vector2(-1, 0);
                }
                else
                {
                    newDirection = new Vector2(-1, -1);
                }
            }

            // A diagonal step moves 12 on each axis, about 17 units, from the previous segment.
            forwardPoint = newDirection * 12;

            RaycastHit2D hit = Physics2D.Raycast(prevPosition, newDirection, rayLength, obstacleMask);
            // A hit on a Chest does not stop the chain.
            if (hit.collider == null || hit.collider.tag == "Chest")
            {
                //it a good point!
                NewLightning(prevPosition + forwardPoint);
            }
            else
            {
                //finish spawning
                attackComplete = true;
            }
        }
    }

    void NewLightning(Vector3 position)
    {
        GameObject newLightning = Instantiate(childAttackPrefab, position, transform.rotation);
        newLightning.GetComponent<ParentChildAttack>().Initiate(this);
        prevPosition = newLightning.transform.position;
        childCount++;
    }

    override public void DestroyChild(GameObject childObj)
    {
        Destroy(childObj);
        childCount--;
        // Segments can expire while the chain is still growing, so the parent stays until
        // spreading has ended and its last segment is gone.
        if (attackComplete && childCount == 0)
        {
            Destroy(this.gameObject);
        }
    }
}
