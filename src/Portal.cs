/*
 * A timed spawner: after Initiate, each frame counts down a random timer, and when it expires the
 * portal asks AISpawnController to spawn an AI at its position, plays an effect and a sound, and
 * rolls a new timer. When spawnCount reaches zero, ClosePortal reports the portal's nodeIndex to
 * AISpawnController and destroys it. The break fields switch frames into a countdown of
 * spawnBreakTime, which resets the break count to zero when it ends.
 */
using UnityEngine;



public class Portal : MonoBehaviour

{

    public GameObject spawnEffectPrefab;

    public AudioClip fxPortalOpen;

    public AudioClip fxPortalClose;

    public AudioClip fxSpawn;



    private Vector2 spawnRange;

    private float spawnTimer;

    private int spawnCount;



    private int spawnId = -1;

    private int curSpawnBreakCount;

    private int spawnBreakCount = 7;

    private float spawnBreakTime;

    private Vector2 spawnBreakRange = new Vector2(10, 20);



    private Vector2 nodeIndex;



    public void Initiate(int _spawnCount, Vector2 _spawnTimerRange, Vector2 _nodeIndex, int _spawnId = -1)

    {

        // Clamping means a portal spawns at least twice: a count of 0 or 1 becomes 2. The float
        // Random.Range can return either end of the timer range.
        spawnCount = Mathf.Clamp(_spawnCount, 2, 9999);



        spawnRange = _spawnTimerRange;

        spawnTimer = Random.Range(spawnRange.x, spawnRange.y);

        spawnId = _spawnId;

        nodeIndex = _nodeIndex;



    }



    private void OnEnable()

    {

        AudioSourceManager.instance.PlayAudio(fxPortalOpen, AudioSourceManager.MixerType.FX);

    }



    private void Update()

    {

        Spawn();

    }



    private void Spawn()

    {

        if (curSpawnBreakCount < spawnBreakCount)

        {

            spawnTimer -= Time.deltaTime;



            if (spawnTimer <= 0)

            {

                // The count drops before spawning, so with a count of 2 the first spawn leaves 1
                // and rolls a new timer, and the second leaves 0 and closes the portal.
                spawnCount--;



                if (curSpawnBreakCount >= spawnBreakCount)

                {

                    spawnBreakTime = Random.Range(spawnBreakRange.x, spawnBreakRange.y);

                }



                //SPAWN ANIM

                if (AISpawnController.instance != null)

                {

                    // Gauntlet games use the Gauntlet spawn call; other modes, or no current game
                    // data, use the plain call.
                    if (ApplicationData.CurrentGameData != null && ApplicationData.CurrentGameData.CurrentGameMode == GameMode.ModeType.Gauntlet)

                    {

                        AISpawnController.instance.GauntletSpawnAI(transform.position, spawnId);

                    }

                    else

                    {

                        AISpawnController.instance.SpawnAI(transform.position, spawnId);

                    }

                }



                Instantiate(spawnEffectPrefab, transform.position, Quaternion.identity);



                AudioSourceManager.instance.PlayAudio(fxSpawn, AudioSourceManager.MixerType.FX);



                if (spawnCount > 0)

                {

                    spawnTimer = Random.Range(spawnRange.x, spawnRange.y);

                }

                else

                {

                    ClosePortal();

                }

            }

        }

        else

        {

            spawnBreakTime -= Time.deltaTime;



            if (spawnBreakTime <= 0)

            {

                curSpawnBreakCount = 0;

            }

        }

    }



    public void ClosePortal()

    {

        AISpawnController.instance.PortalClose(nodeIndex, this);

        AudioSourceManager.instance.PlayAudio(fxPortalClose, AudioSourceManager.MixerType.FX);

        Destroy(gameObject);

    }

}
