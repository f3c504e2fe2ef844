using UnityEngine;

/// <summary>
/// Destroys its GameObject once timer seconds have passed. Disabling the component stops the
/// countdown, so the object stays.
/// </summary>
public class SelfDestroy : MonoBehaviour
{
    public float timer = 5f;

    void Update()
    {
        timer -= Time.deltaTime;

        if (timer <= 0f)
        {
            Destroy(gameObject);
        }
    }
}
