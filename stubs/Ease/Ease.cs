// Stand-in for the Penner-style Ease helper (outside script, not rebuilt): see README.md.
using System;

/// <summary>
/// Easing curves in Robert Penner's form: t is the elapsed time, b the start value, c the change
/// in value and d the duration. Each returns b at t = 0 and b + c at t = d.
/// </summary>
public static class Ease
{
    public static float Linear(float t, float b, float c, float d)
    {
        return c * t / d + b;
    }

    public static float QuadEaseIn(float t, float b, float c, float d)
    {
        t /= d;
        return c * t * t + b;
    }

    public static float QuadEaseOut(float t, float b, float c, float d)
    {
        t /= d;
        return -c * t * (t - 2f) + b;
    }

    public static float QuadEaseInOut(float t, float b, float c, float d)
    {
        t /= d / 2f;
        if (t < 1f)
        {
            return c / 2f * t * t + b;
        }
        t -= 1f;
        return -c / 2f * (t * (t - 2f) - 1f) + b;
    }

    public static float QuartEaseOut(float t, float b, float c, float d)
    {
        t = t / d - 1f;
        return -c * (t * t * t * t - 1f) + b;
    }

    public static float CircEaseInOut(float t, float b, float c, float d)
    {
        t /= d / 2f;
        if (t < 1f)
        {
            return -c / 2f * ((float)Math.Sqrt(1f - t * t) - 1f) + b;
        }
        t -= 2f;
        return c / 2f * ((float)Math.Sqrt(1f - t * t) + 1f) + b;
    }
}
