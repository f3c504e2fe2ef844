using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Fades the Image on this object in, then out, then destroys the object. With stayVisible the
/// image stays after fading in until FadeOut is called.
/// </summary>
public class FadeInOutImage : MonoBehaviour
{
    private Image image;
    private float fadeTime;
    private bool stayVisible;
    private bool fadingOut;
    private float alpha;

    public void Initiate(float _fadeTime, bool _stayVisible)
    {
        image = GetComponent<Image>();
        fadeTime = _fadeTime;
        stayVisible = _stayVisible;
        fadingOut = false;
        alpha = 0f;
        SetAlpha(alpha);
    }

    public void FadeOut()
    {
        fadingOut = true;
    }

    void Update()
    {
        if (fadingOut)
        {
            alpha -= Time.deltaTime / fadeTime;

            if (alpha <= 0f)
            {
                SetAlpha(0f);
                Destroy(gameObject);
                return;
            }
        }
        else if (alpha < 1f)
        {
            alpha += Time.deltaTime / fadeTime;

            if (alpha >= 1f)
            {
                alpha = 1f;

                if (!stayVisible)
                    fadingOut = true;
            }
        }

        SetAlpha(alpha);
    }

    private void SetAlpha(float _alpha)
    {
        Color colour = image.color;
        colour.a = _alpha;
        image.color = colour;
    }
}
