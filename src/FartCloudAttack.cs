/*
 * Owns a poison cloud made of four child clouds and damages enemy characters standing in any of
 * them. Initiate spawns the children around this object, and each child forwards its trigger
 * events here, so there is one list of characters inside. While the lifetime lasts, Update counts
 * down a shared tick; every half second it poisons each living character in the list and then
 * drops entries that are dead or destroyed.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class FartCloudAttack : MonoBehaviour 
{



    GameCharacter attackerCharacter;
	int teamId;
	public GameObject cloudAttackPrefabs;

	float lifeTime;
	float curTickRate;
	float poisonTickRate = 0.5f;

	List<GameCharacter> charsInCloud = new List<GameCharacter> ();

	void Update () 
	{
        if (lifeTime > 0)
        {
            lifeTime -= Time.deltaTime;
            AttackUpdate();
            if (lifeTime <= 0) 
			{
                Destroy(this.gameObject, 2f);
			}
        }	
	}

    public void Initiate(GameCharacter _attackChar, int _teamId, float cloudDuration, int speed = 20)
	{
		attackerCharacter = _attackChar;
        teamId = _teamId;

        int attackCount = 4;
        for (int i = 0; i < attackCount; i++) 
		{
            // Each child is placed 2 units from the centre, in the direction that index i maps to.
            Vector3 curPos = transform.position + (Vector3)(DirectionHelper.DirectionToPoint(DirectionHelper.IndexToDirection(i)) * 2f);
            GameObject newAttack = Instantiate(cloudAttackPrefabs, curPos, Quaternion.identity);
            newAttack.transform.SetParent(transform);
            newAttack.GetComponent<FartCloudChild>().Initiate(cloudDuration, this, speed);
        }
        // The extra 0.2 seconds keeps ticking a little past the children's own lifetime, and the
        // object is destroyed two seconds after that.
        lifeTime = cloudDuration + 0.2f;
        curTickRate = poisonTickRate;
    }
	
	void AttackUpdate()
	{
		curTickRate -= Time.deltaTime;
		if (curTickRate <= 0) 
		{
			curTickRate = poisonTickRate;
			List<GameCharacter> deadChars = new List<GameCharacter> ();
			for (int i = 0; i < charsInCloud.Count; i++) 
			{
				if (charsInCloud[i] == null || !charsInCloud[i].alive)
				{
					deadChars.Add(charsInCloud[i]);
				}
				else
				{
					ApplyAttack(charsInCloud[i]);
				}
			}
			// Dead or destroyed entries are gathered during the loop and removed afterwards, so
			// the list is not changed while it is being indexed.
			charsInCloud = charsInCloud.Except(deadChars).ToList<GameCharacter>();
		}
	}

	void ApplyAttack(GameCharacter _gChar)
	{
		// Each tick deals a fixed 5 poison damage, with a level 4 poison effect that skips evade,
		// block and armour.
		int curAttackDmg = 5;

        AttackEffect[] poisonEffects = {
            new AttackEffect{effectType = AttackEffectType.Poison, level = 4},
            new AttackEffect{effectType = AttackEffectType.IgnoreEvade},
            new AttackEffect{effectType = AttackEffectType.IgnoreBlock},
            new AttackEffect{effectType = AttackEffectType.IgnoreArmour}
        };

        _gChar.OnDamage(transform, attackerCharacter, curAttackDmg, AttackType.Poison, poisonEffects);
    }
	
	public void OnTriggerEnter2D(Collider2D col)
	{

		if (col.transform.tag == "Player")
		{
			Debug.Log ("Player");
		}

		if (col.transform.tag == "Player" || col.transform.tag == "Monster")
		{
			GameCharacter newGChar = col.transform.GetComponent<GameCharacter>();
			// A team id of -1 adds every character regardless of team; otherwise only characters
			// of other teams are added.
			if (newGChar.TeamId != teamId || teamId == -1)
			{
				// The Contains check means a character entering several children is still listed
				// only once.
				if (!charsInCloud.Contains(newGChar))
				{
					charsInCloud.Add(newGChar);
				}
			}
		}
	}

	public void OnTriggerExit2D(Collider2D col)
	{
		if (col.transform.tag == "Player" || col.transform.tag == "Monster")
		{
			GameCharacter newGChar = col.transform.GetComponent<GameCharacter>();
			if (charsInCloud.Contains(newGChar))
			{
				charsInCloud.Remove(newGChar);
			}
		}
	}
}
