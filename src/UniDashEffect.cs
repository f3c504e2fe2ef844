using UnityEngine;

/// <summary>
/// The trail left by a UniDash. The object sits at the middle of the trail, turned so the trail
/// runs along its local y axis; it fades out and then destroys itself.
/// </summary>
public class UniDashEffect : MonoBehaviour
{
    /// <summary>
    /// Stretched along its local y axis to the trail's length.
    /// </summary>
    public SpriteRenderer trailRenderer;
    public float fadeTime = 0.5f;

    private SpriteRenderer[] renderers;
    private float curFadeTime;

    /// <summary>
    /// length is half the trail's length, measured from the middle to each end.
    /// </summary>
    public void InitUnidash(float length)
    {
        Vector3 scale = trailRenderer.transform.localScale;
        scale.y = (length * 2f) / trailRenderer.sprite.bounds.size.y;
        trailRenderer.transform.localScale = scale;

        renderers = GetComponentsInChildren<SpriteRenderer>();
        curFadeTime = fadeTime;
    }

    void Update()
    {
        curFadeTime -= Time.deltaTime;

        if (curFadeTime <= 0f)
        {
            Destroy(gameObject);
            return;
        }

        for (int i = 0; i < renderers.Length; i++)
        {
            Color colour = renderers[i].color;
            colour.a = curFadeTime / fadeTime;
            renderers[i].color = colour;
        }
    }
}
