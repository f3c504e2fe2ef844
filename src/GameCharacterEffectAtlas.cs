/*
 * Scene-wide lookup for combat effect prefabs, reached through the static instance that Awake
 * sets.
 */
using UnityEngine;

public class GameCharacterEffectAtlas : MonoBehaviour 
{
    public static GameCharacterEffectAtlas  instance;
   
    public GameObject[] bloodSplatPrefabs;
    public GameObject bloodPoolPrefab;
    public GameObject[] effectPrefabs;
    public GameObject healEffect;

    void Awake()
    {
        instance = this;
    }

    public GameObject GetAttackEffectObj(AttackEffectType attackEffect)
    {
        // Indexed by the enum's integer value, so effectPrefabs must be ordered to match
        // AttackEffectType.
        return effectPrefabs[(int)attackEffect];
    }

    public GameObject GetBloodSplat()
    {
        return bloodSplatPrefabs[Random.Range(0,bloodSplatPrefabs.Length)];
    }

    public GameObject GetBloodPool()
    {
        return bloodPoolPrefab;
    }

    public GameObject GetHeal()
    {
        return healEffect;
    }
}
