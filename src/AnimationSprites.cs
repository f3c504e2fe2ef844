using UnityEngine;
using System;

/// <summary>
/// One animation of a character: frames per direction for each layer, its length and whether it
/// loops.
/// </summary>
[Serializable]
public class AnimationSprites
{
    /// <summary>
    /// Anything other than Whole overrides the animation type requested in SetAnimation.
    /// </summary>
    public GameCharacterAnimator.AnimationType forceAnimationType = GameCharacterAnimator.AnimationType.Whole;

    public DirectionSprites bodySprites = new DirectionSprites();
    public DirectionSprites armSprites = new DirectionSprites();
    public DirectionSprites glowSprites = new DirectionSprites();

    /// <summary>
    /// Seconds for one play of the animation at normal speed.
    /// </summary>
    public float animationTime = 1f;
    public bool loop;

    /// <summary>
    /// Multiplies animationTime; 0.8 plays the animation in 80 percent of its time. Set at run time
    /// only.
    /// </summary>
    [NonSerialized]
    public float animationSpeedPercent = 1f;

    public float GetCurrentAnimationTime()
    {
        return animationTime * animationSpeedPercent;
    }
}
