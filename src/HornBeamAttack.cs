/*
 * Spins and fades a beam that, during its first 0.2 seconds of collision, stuns enemy players and
 * turns living enemy monsters into followers of the player. InitHornBeam enables the collider,
 * sets the follower limit and duration, and starts the fade. Update turns the collider off when
 * its timer ends and destroys the object once alpha reaches zero. Monsters already following this
 * player have their follow time refreshed, and new and refreshed followers count against the same
 * limit.
 */
using UnityEngine;

public class HornBeamAttack : MonoBehaviour
{
    PlayerHero playerHero;

    public GameObject friendzoneAttackPrefab;

    /// <summary>
    /// Degrees per second around the z axis.
    /// </summary>
    float rotSpeed = 500;

    public SpriteRenderer[] spriteRend;
    float fadeSpeed = 1f;

    int curFriendCount = 0;
    int friendCount;

    float fadeVal;

    CircleCollider2D circleCol;

    private float colTimer = 0.2f;
    private float curColTimer = 0;

    private float duration = 0;

    void Update()
    {
        transform.Rotate(Vector3.forward * Time.deltaTime * rotSpeed);

        if (curColTimer > 0)
        {
            curColTimer -= Time.deltaTime;
            if (curColTimer <= 0)
            {
                circleCol.enabled = false;
            }
        }

        if (fadeVal > 0)
        {
            // With fadeSpeed 1, alpha drops from 1 to 0 in about one second, and then the object
            // is destroyed.
            fadeVal -= Time.deltaTime * fadeSpeed;
            for (int i = 0; i < spriteRend.Length; i++)
            {
                Color curColor = spriteRend[i].color;
                Color newColor = new Color(curColor.r, curColor.g, curColor.b, fadeVal);
                spriteRend[i].color = newColor;
            }
            if (fadeVal <= 0)
            {
                Destroy(this.gameObject);
            }
        }
    }

    public void InitHornBeam(PlayerHero _playerHero, int facebookFriends, float _duration)
    {
        playerHero = _playerHero;
        this.duration = _duration;
        friendCount = facebookFriends;

        if (circleCol == null)
        {
            circleCol = GetComponent<CircleCollider2D>();
        }
        circleCol.enabled = true;
        curColTimer = colTimer;

        fadeVal = 1f;
    }

    void OnTriggerEnter2D(Collider2D col)
    {
        // Enemy players are stunned for 0.5 seconds instead of being befriended.
        if (col.transform.tag == "Player" && col.transform.GetComponent<GameCharacter>().TeamId != playerHero.TeamId)
        {
            col.transform.GetComponent<GameCharacter>().OnStun(0.5f);
        }
        else if (col.transform.tag == "Monster")
        {
            AIBase curAI = col.transform.GetComponent<AIBase>();
            if (curAI != null && curAI.alive)
            {
                // Only enemy monsters that follow no one can be befriended.
                if (curAI.TeamId != playerHero.TeamId && !curAI.hasFollowMaster)
                {
                    if (curFriendCount < friendCount)
                    {
                        curFriendCount++;
                        Vector3 curPos = col.transform.GetComponent<GameCharacter>().stunTransform.position;
                        // Characters of type Monster show the effect at their combat text point
                        // instead of at the stun point.
                        if (curAI.CharacterType == GameCharacter.GameCharacterType.Monster)
                        {
                            curPos = curAI.combatTextTransform.position;
                        }

                        GameObject newFriendAttack = Instantiate(friendzoneAttackPrefab, curPos, Quaternion.identity);
                        newFriendAttack.GetComponent<FriendZoneAttack>().InitFriendship(playerHero, curAI, duration);
                        // Parenting the effect to the monster makes it move with the monster and
                        // lets a later beam find it with GetComponentInChildren.
                        newFriendAttack.transform.SetParent(col.transform);
                    }
                }
                else if (curAI.TeamId == playerHero.TeamId && curAI.hasFollowMaster)
                {
                    if(curAI.followMasterGChar == playerHero && curFriendCount < friendCount) 
                    {
                        //extend the attack
                        FriendZoneAttack curFriendAttack = col.transform.GetComponentInChildren<FriendZoneAttack>();
                        if (curFriendAttack != null)
                        {
                            curFriendCount++;
                            curFriendAttack.Extend(duration);
                        }
                    }
                }
            }
        }
    }
}
