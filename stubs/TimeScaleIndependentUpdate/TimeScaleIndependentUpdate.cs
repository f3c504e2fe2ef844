// Stand-in for the TimeScaleIndependentUpdate helper (outside script, not rebuilt): see README.md.
using System.Collections;
using UnityEngine;

/// <summary>
/// Frame time and waits that ignore Time.timeScale, so they keep running while the game is paused.
/// </summary>
public class TimeScaleIndependentUpdate : MonoBehaviour
{
    /// <summary>Unscaled length of the last frame, refreshed in Update.</summary>
    public float deltaTime;

    void Update()
    {
        deltaTime = Time.unscaledDeltaTime;
    }

    /// <summary>A coroutine that ends once the given number of unscaled seconds has passed.</summary>
    public IEnumerator IndependentWaitForSeconds(float seconds)
    {
        float endTime = Time.unscaledTime + seconds;
        while (Time.unscaledTime < endTime)
        {
            yield return null;
        }
    }
}
