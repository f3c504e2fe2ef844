/*
 * Runs a healing totem that pulses once per second, healing teammates of its owner and then
 * destroying itself. Each pulse spawns an effect, plays a sound and enables the trigger collider
 * for about 0.2 seconds, so OnTriggerEnter2D heals only what touches it during that window.
 * InitiateTotem supplies the owner whose team is compared, plus the heal amount and health. Death
 * or the pulse limit both end in DestroyTotem.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HealingTotemEntity : GameCharacter
{
    public Transform healingSpawnTrans;
    float waveTimer = 1f;
    float curWaveTimer;
    int healValue = 10;
    int waveCount = 0;
    public GameObject healPulseEffect;
    public GameObject deathEffect;
    public AudioClip fxHeal;
    GameCharacter gameCharacter;
    Collider2D healCol;

    public override void Awake()
    {
        base.Awake();
        healCol = GetComponent<Collider2D>();
        // The collider stays off between pulses, so nothing is healed until Wave turns it on.
        healCol.enabled = false;
    }

    void Update()
    {
        TotemUpdate();
    }

    public void InitiateTotem(GameCharacter _gameCharacter, int healAmount, int health)
    {
        gameCharacter = _gameCharacter;
        healValue = healAmount;
        MaxHealth = health;
        Health = health;
    }

    void TotemUpdate()
    {
        // curWaveTimer starts at 0, so the first pulse fires on the first Update.
        curWaveTimer -= Time.deltaTime;
        if (curWaveTimer <= 0)
        {
            curWaveTimer = waveTimer;
            Wave();
        }
    }

    void Wave()
    {
        // Five pulses heal; the sixth timer tick, about five seconds after the first pulse,
        // destroys the totem instead.
        if (waveCount >= 5)
        {
            DestroyTotem();
            return;
        }

        waveCount++;

        Instantiate(healPulseEffect, healingSpawnTrans.transform.position + new Vector3(0, 12, 0), Quaternion.identity);
        AudioSourceManager.instance.PlayAudio(fxHeal, AudioSourceManager.MixerType.FX);

        StartCoroutine(HealColliderTimer(0.2f));
    }

    IEnumerator HealColliderTimer(float timer)
    {
        healCol.enabled = true;
        // Counts down by frame time but yields per physics step, so the collider stays enabled
        // across at least one fixed update.
        while (timer > 0)
        {
            timer -= Time.deltaTime;
            yield return new WaitForFixedUpdate();
        }
        healCol.enabled = false;
    }

    void Heal(GameCharacter gameCharacter)
    {
        gameCharacter.OnHeal(healValue, true);
    }

    void OnTriggerEnter2D(Collider2D col)
    {
        // Heals only objects tagged Player on the owner's team.
        if (col.tag == "Player" && col.GetComponent<GameCharacter>().TeamId == gameCharacter.TeamId)
            Heal(col.GetComponent<GameCharacter>());
    }

    public override void OnDead(GameCharacter _killedByGameChar)
    {
        base.OnDead(_killedByGameChar);
        DestroyTotem();
    }

    void DestroyTotem()
    {
        Instantiate(deathEffect, transform.position, Quaternion.identity);
        // Stops any running collider window before the object goes away.
        StopAllCoroutines();
        Destroy(gameObject);
    }
}
