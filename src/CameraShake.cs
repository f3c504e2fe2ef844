using UnityEngine;

/// <summary>
/// Shakes the camera around its resting position. A new shake while one runs keeps the longer of
/// the two remaining times.
/// </summary>
public class CameraShake : MonoBehaviour
{
    public static CameraShake instance;

    public Transform camTransform;
    /// <summary>
    /// Largest offset from the resting position, in world units.
    /// </summary>
    public float shakeAmount = 2f;

    private bool shaking;
    private float shakeTime;
    private Vector3 restPosition;

    void Awake()
    {
        instance = this;

        if (camTransform == null)
            camTransform = transform;
    }

    void Update()
    {
        if (shaking)
        {
            shakeTime -= Time.deltaTime;

            if (shakeTime <= 0f)
            {
                EndShake();
            }
            else
            {
                camTransform.localPosition = restPosition + new Vector3(Random.Range(-shakeAmount, shakeAmount), Random.Range(-shakeAmount, shakeAmount), 0f);
            }
        }
    }

    public void ShakeCamera(float duration)
    {
        if (!shaking)
        {
            restPosition = camTransform.localPosition;
            shaking = true;
        }

        shakeTime = Mathf.Max(shakeTime, duration);
    }

    /// <summary>
    /// Stops any shake at once and puts the camera back at rest.
    /// </summary>
    public void EndShake()
    {
        if (shaking)
        {
            shaking = false;
            shakeTime = 0f;
            camTransform.localPosition = restPosition;
        }
    }
}
