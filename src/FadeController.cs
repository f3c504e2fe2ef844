/*
 * Drives a full-screen black RawImage overlay. A fade-out lowers its alpha from 1 to 0 over a set
 * time, and a fade-in raises it from 0 to 1; when given a scene name, the fade-in loads that scene
 * once it finishes. Starting either fade zeroes the other's timer, so only one runs at a time, and
 * Update advances both each frame.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class FadeController : MonoBehaviour
{
    public static FadeController instance;

    RawImage img;

    public float fadeOutTime;
    /// <summary>
    /// Total duration of the current fade-out, kept as the divisor for alpha. With 2 seconds, after
    /// 0.5 seconds alpha is 1.5 / 2 = 0.75.
    /// </summary>
    float curFadeOutTimeSet;
    float curFadeOutTime;

    public float fadeInTime;
    float curFadeInTimeSet;
    float curFadeInTime;

    string sceneName;

    public bool fadeOutOnEnable = true;

    private void Awake()
    {
        instance = this;
        img = GetComponent<RawImage>();
    }

	void OnEnable ()
    {
        // Every time the object is enabled, the screen fades in from black.
        StartFadeOut();
	}

    private void Update()
    {
        FadeOutUpdate();
        FadeInUpdate();
    }

    public void StartFadeOut()
    {
        curFadeInTime = 0;
        curFadeOutTimeSet = fadeOutTime;
        curFadeOutTime = fadeOutTime;
    }

    public void StartFadeOut(float time)
    {
        curFadeInTime = 0;
        curFadeOutTimeSet = time;
        curFadeOutTime = time;
    }

    void FadeOutUpdate()
    {
        if (curFadeOutTime > 0 )
        {
            curFadeOutTime -= Time.deltaTime;
            img.color = new Color(0, 0, 0, curFadeOutTime / curFadeOutTimeSet);
        }
    }

    public void StartFadeIn(string sceneToLoad)
    {
        curFadeOutTime = 0;
        curFadeInTimeSet = fadeInTime;
        curFadeInTime = fadeInTime;
        sceneName = sceneToLoad;
    }

    public void StartFadeIn(float timeFadeIn)
    {
        curFadeOutTime = 0;
        curFadeInTimeSet = timeFadeIn;
        curFadeInTime = timeFadeIn;
        // An empty name makes FadeInUpdate stop at full black without loading a scene.
        sceneName = string.Empty;
    }

    void FadeInUpdate()
    {
        if (curFadeInTime > 0)
        {
            curFadeInTime -= Time.deltaTime;
            img.color = new Color(0, 0, 0, 1 - curFadeInTime / curFadeInTimeSet);
            if (curFadeInTime <= 0 && sceneName.Length > 0)
            {
                SceneManager.LoadScene(sceneName);
            }
        }
    }
    
    
}
