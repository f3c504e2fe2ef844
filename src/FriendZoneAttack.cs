/*
 * Makes a monster follow the player for a set time, and releases it when the time runs out or the
 * monster dies; InitFriendship must run before the first Update.
 */
using UnityEngine;

public class FriendZoneAttack : MonoBehaviour
{
    private PlayerHero playerHero;
    private AIBase thisFriendAI;
    private float duration = 0;
    void Update()
    {
        if (thisFriendAI.alive && duration > 0)
        {
            duration -= Time.deltaTime;
        }
        else
        {
            EndFriendship();
        }
    }

    public void InitFriendship(PlayerHero _playerHero, AIBase _thisFriendAI, float _duration)
    {
        playerHero = _playerHero;
        thisFriendAI = _thisFriendAI;
        duration = _duration;

        thisFriendAI.SetFollowMaster(_playerHero, true, true, true);
    }

    public void Extend(float _duration)
    {
        // Replaces the remaining time rather than adding to it.
        duration = _duration;
    }

    public void EndFriendship()
    {
        thisFriendAI.UnfollowMaster();
        Destroy(this.gameObject);
    }
}
