/*
 * Plays frame-by-frame sprite animations for a character built from separate body, arm and glow
 * renderers, picking each frame from per-direction sprite arrays. SetAnimation resolves an action
 * to an AnimationSprites set. Along the way it rotates attack requests through the enabled
 * attacks, ignores abilities whose flag is off, and resets or syncs the body and arm frame
 * counters. Update then advances those counters through GetFrameIndex and writes the sprites, with
 * the glow following the body frame. Body and arm can run different actions when a Body or Arm
 * type is requested, and an optional callback fires once when the governing part reaches its last
 * frame.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class GameCharacterAnimator  : MonoBehaviour 
{
  
	/// <summary>
	/// Null is the enum's default, so both action fields start as Null and Awake's Idle request
	/// differs from both, setting each part whose renderer exists; GetSprites maps Null to the idle
	/// set.
	/// </summary>
	public enum AnimationAction { Null, Idle, Walk, Death, Attack1, Attack2, Attack3, Attack4, Ability1, Ability2, Ability3, Ability4 }
    /// <summary>
    /// Whole drives body and arm together; Body or Arm drives only that part and leaves the other
    /// part's action and frame untouched.
    /// </summary>
    public enum AnimationType   { Whole, Body, Arm }

	/// <summary>
	/// Each true attack flag adds that attack to the rotation built in HandleAttackAnimationCycle;
	/// an attack whose flag is false is never chosen.
	/// </summary>
	public bool hasAttack1Anim   = false;
    public bool hasAttack2Anim   = false;
    public bool hasAttack3Anim   = false;
    public bool hasAttack4Anim   = false;

	/// <summary>
	/// When an ability's flag is false, SetAnimation returns before touching any state, so the
	/// current animation and callback stay as they were.
	/// </summary>
	public bool hasAbility1Anim  = false;
    public bool hasAbility2Anim  = false;
	public bool hasAbility3Anim  = false;
    public bool hasAbility4Anim  = false;
    
    //  Characters 
    public SpriteRenderer   bodyRenderer;
	public SpriteRenderer   armRenderer;
	public SpriteRenderer   glowRenderer;

    public Texture2D        bodySpriteSheet;  
    public Texture2D        armSpriteSheet;  
    public Texture2D        glowSpriteSheet;  

    public Material         bodyMaterial;
    public Material         armMaterial;
    public Material         glowMaterial;

    public DynamicSprite    bodyDynamicSprite;
    public DynamicSprite    armDynamicSprite;
       
    //  Animations
    public AnimationSprites idleAnimation         = new AnimationSprites();
    /// <summary>
    /// Each action's sprite set, chosen by GetSprites; a set supplies direction-based body, arm and
    /// glow frames, a loop flag and a duration through GetCurrentAnimationTime.
    /// </summary>
    public AnimationSprites walkAnimation         = new AnimationSprites();
    public AnimationSprites deathAnimation        = new AnimationSprites();
    public AnimationSprites attack1Animation      = new AnimationSprites();
    public AnimationSprites attack2Animation      = new AnimationSprites();
    public AnimationSprites attack3Animation      = new AnimationSprites();
    public AnimationSprites attack4Animation      = new AnimationSprites();
    public AnimationSprites abillity1Animation    = new AnimationSprites();
    public AnimationSprites abillity2Animation    = new AnimationSprites();
    public AnimationSprites abillity3Animation    = new AnimationSprites();
    public AnimationSprites abillity4Animation    = new AnimationSprites();

    /// <summary>
    /// Sets currently played by body and arm; each stays null until SetAnimation assigns it, and
    /// UpdateAnimation skips a part whose set is null.
    /// </summary>
    private AnimationSprites curBodyAnimation;
    private AnimationSprites curArmAnimation;

    [HideInInspector]
    public AnimationAction  bodyAnimationAction;
    [HideInInspector]
    public AnimationAction  armAnimationAction;

    /// <summary>
    /// Position in the list of enabled attacks, not an attack number; with only Attack1 and Attack3
    /// enabled, position 1 means Attack3.
    /// </summary>
    private int             curAttackAnimation;
  	
    /// <summary>
    /// Also indexes the glow sprites and, on a Whole switch, is copied into the arm counters so
    /// both parts start on the same frame.
    /// </summary>
    [HideInInspector]
    public int              bodyFrameIndex;
    private float           bodyFrameTimer;
    
    private int             armFrameIndex;
    private float           armFrameTimer;

    /// <summary>
    /// Changing this picks another sprite array on the next Update and, on a change, swaps the body
    /// and arm layer mods.
    /// </summary>
    [HideInInspector]
    public Direction        animationDirection   = Direction.South;
    /// <summary>
    /// Multiplies Time.deltaTime before it is added to both frame timers, so 2 plays twice as fast
    /// and 0 freezes the frame.
    /// </summary>
    [HideInInspector]
    public float            playBackSpeed        = 1;

    /// <summary>
    /// Decides which part's last frame fires animationCompleteAction: the body for Whole or Body,
    /// the arm for Arm.
    /// </summary>
    private AnimationType   curAnimationType;
    
    /// <summary>
    /// One-shot callback replaced on every SetAnimation that gets past the ability check, even when
    /// neither part changes, and cleared after it runs.
    /// </summary>
    private Action          animationCompleteAction;

    /// <summary>
    /// Last direction applied to the layer mods, so SetLayerMod is called only when
    /// animationDirection changes.
    /// </summary>
    private Direction       prevAnimationDirection;
    
  	// Use this for initialization
  	void Awake () 
  	{
        // Runs before Start, so both parts already hold the idle set when the first Update
        // arrives, provided the renderers are assigned.
        SetAnimation(AnimationAction.Idle);
	}
	
    void Start()
    {
        // Assigns the configured materials to the body and arm renderers once, after every Awake
        // has run.
        if (bodyMaterial != null)
            bodyRenderer.material = bodyMaterial;

        if (armRenderer != null)
            armRenderer.material    = armMaterial;
    }

  	// Update is called once per frame
  	void Update()
    {
        UpdateAnimation();
	}

	/// <summary>
	/// Resolves the action (attack rotation, ability gate), finds its sprite set, applies any
	/// forced type, then updates body before arm. Because the body branch runs first, a Whole
	/// switch from Walk to Idle resets the body to frame 0, and the arm then sees the body already
	/// on Idle and copies that frame 0 and timer 0, keeping both parts in step. A part already
	/// playing the requested action keeps its frame and timer, so repeated calls never restart it.
	/// </summary>
	public void SetAnimation(AnimationAction anim,  AnimationType animType = AnimationType.Whole, Action action = null)
	{
        if (IsAttackAction(anim))
        {
            // Replaces any attack request with the next attack in the rotation, or with the attack
            // already playing, so the attack number passed in only marks the request as an attack.
            HandleAttackAnimationCycle(ref anim);

        }

		if (IsAbilityAnimation(anim) == true && CannotPlayAbilityAnimation(anim) == true)
			return;
        
        // Null and any unmapped action fall back to the idle set here, while the action fields
        // still record the requested value.
        AnimationSprites newSprites = GetSprites(anim);

        // change animation action of entire character if needed
        if (newSprites.forceAnimationType != AnimationType.Whole)
            animType = (AnimationType)Enum.Parse(typeof(AnimationType), newSprites.forceAnimationType.ToString(), true);


        // play body animation if whole or body type animation
        if (animType == AnimationType.Whole || animType == AnimationType.Body)
        {
            if (bodyAnimationAction != anim && bodyRenderer != null)
            {
                bodyAnimationAction = anim;

                // When the arm is already on this action, the body joins it mid-animation at the
                // arm's frame and timer instead of restarting.
                if (animType == AnimationType.Whole && armAnimationAction == anim)
                {
                    bodyFrameIndex      = armFrameIndex;
                    bodyFrameTimer      = armFrameTimer;
                }
                else
                {
                    bodyFrameIndex      = 0;
                    bodyFrameTimer      = 0;
                }
                curBodyAnimation     = newSprites;
            }
        }
        // play arm animation if whole or arm type animation
        if (animType == AnimationType.Whole || animType == AnimationType.Arm)
        {
            if (armAnimationAction != anim && armRenderer != null)
            {
                armAnimationAction = anim;

                // True right after the body branch above set the same action on a Whole call, so
                // the arm copies the body's freshly reset or copied counters.
                if (animType == AnimationType.Whole && bodyAnimationAction == anim)
                {
                    armFrameIndex      = bodyFrameIndex;
                    armFrameTimer      = bodyFrameTimer;
                }
                else
                {
                    armFrameIndex      = 0;
                    armFrameTimer      = 0;
                }
                curArmAnimation     = newSprites;
            }
        }
        // Stored even when neither part changed, so a later call can move callback duty between
        // body and arm without restarting frames.
        curAnimationType = animType;

        animationCompleteAction = action;

        
    }

    /// <summary>
    /// Called from Update: the body block runs first, then the arm block, each advancing its own
    /// timer. For a looping body set with duration 1 and 8 frames, a timer of 0.4 gives frame 3;
    /// once the timer reaches 1 it resets to 0 and frame 0 shows.
    /// </summary>
    private void UpdateAnimation()
    {
        // UPDATE BODY ANIMATION
        if (bodyRenderer != null && curBodyAnimation != null)
        {
            // Set Correct Sprites Based on Camera Direction
            Sprite[] bodySprites = curBodyAnimation.bodySprites.GetSprites(animationDirection);

            // Layer mods are recomputed only on a direction change: North gives arm 0 and body 1,
            // every other direction gives arm 1 and body 0.
            if (prevAnimationDirection != animationDirection)
            {
                prevAnimationDirection = animationDirection;
          
                if (armDynamicSprite != null)
                    armDynamicSprite.SetLayerMod((animationDirection == Direction.North ? 0 : 1));

                if (bodyDynamicSprite != null)
                    bodyDynamicSprite.SetLayerMod((animationDirection == Direction.North ? 1 : 0));
            }

            // Calculate Frame Index
            bodyFrameTimer   +=  Time.deltaTime * playBackSpeed;
            // GetFrameIndex also writes back bodyFrameTimer, resetting it at the end of a looping
            // set.
            bodyFrameIndex    =  GetFrameIndex(ref bodyFrameTimer, curBodyAnimation.GetCurrentAnimationTime(), curBodyAnimation.loop, bodySprites.Length);

            // Update sprite renderer
            bodyRenderer.sprite = bodySprites[bodyFrameIndex];
          
            // Call complete action if last frame is animation
            if ((curAnimationType == AnimationType.Whole || curAnimationType == AnimationType.Body) && bodyFrameIndex == bodySprites.Length - 1 && animationCompleteAction != null)
            {
                // Cleared after the call so the callback runs once; a looping set that returns to
                // its last frame later fires nothing unless SetAnimation supplies a new callback.
                animationCompleteAction();
                animationCompleteAction = null;
            }


            // Update Glow Renderer
            if (glowRenderer != null)
            {
                Sprite[] glowSprites = curBodyAnimation.glowSprites.GetSprites(animationDirection);
                // Indexed by the body frame, so each glow array needs at least as many frames as
                // the matching body array.
                glowRenderer.sprite = glowSprites[bodyFrameIndex];
            }
        }
        
        if (armRenderer != null && curArmAnimation != null)
        {
            // Set Correct Sprites Based on Camera Direction
            Sprite[] spriteFrames = curArmAnimation.armSprites.GetSprites(animationDirection);
         
            // Calculate Frame Index
            armFrameTimer      +=  Time.deltaTime * playBackSpeed;
            // The arm keeps its own timer, so after a Body-only or Arm-only change the two parts
            // can drift apart until a Whole call syncs them.
            armFrameIndex       =  GetFrameIndex(ref armFrameTimer, curArmAnimation.GetCurrentAnimationTime(), curArmAnimation.loop, spriteFrames.Length);

            // Update sprite renderer
            armRenderer.sprite  =  spriteFrames[armFrameIndex];

            // Call complete action if last frame is animation
            if (curAnimationType == AnimationType.Arm && armFrameIndex == spriteFrames.Length - 1 && animationCompleteAction != null)
            {
                // Only an Arm-type animation hands the callback to the arm; for Whole and Body the
                // callback waits on the body block above.
                animationCompleteAction();
                animationCompleteAction = null;
            }

        }
        
    }
    
    /// <summary>
    /// Turns an elapsed timer into a frame index by dividing by the set's duration (negatives
    /// clamped to 0) and scaling by the frame count. Looping: at or past the end both the fraction
    /// and the timer reset to 0, discarding any overshoot, so timer 1.05 on duration 1 gives frame
    /// 0 and timer 0. Non-looping: from the end on it holds the last frame, index 5 for 6 frames,
    /// while the timer keeps growing.
    /// </summary>
    private int GetFrameIndex(ref float frameTimer, float animationTimer, bool loop, int frameIndexLength)
    {
        animationTimer          = (animationTimer < 0    ? 0 : animationTimer);
        float currentAnimTime   = frameTimer / animationTimer;
        
        if (loop)
        {
            currentAnimTime = (currentAnimTime >= 1 ? 0 : currentAnimTime);
            frameTimer      = (frameTimer >= animationTimer ? 0 : frameTimer);
            return Mathf.FloorToInt(frameIndexLength * currentAnimTime);
        }
        else
        {
            if (currentAnimTime >= 1)
                return frameIndexLength - 1;
            else
                return Mathf.FloorToInt(frameIndexLength * currentAnimTime);
        }

    }

    private AnimationSprites GetSprites(AnimationAction action)
    {
        switch (action)
        {
            case AnimationAction.Idle       : return idleAnimation;
            case AnimationAction.Walk       : return walkAnimation;
            case AnimationAction.Death      : return deathAnimation;

            case AnimationAction.Attack1    : return attack1Animation;
            case AnimationAction.Attack2    : return attack2Animation;
            case AnimationAction.Attack3    : return attack3Animation;
            case AnimationAction.Attack4    : return attack4Animation;

            case AnimationAction.Ability1   : return abillity1Animation;
            case AnimationAction.Ability2   : return abillity2Animation;
            case AnimationAction.Ability3   : return abillity3Animation;
            case AnimationAction.Ability4   : return abillity4Animation;
            default                         : return idleAnimation;

        }
    }

    /// <summary>
    /// Stores the percent on the matching set; any attack action sets all four attack sets at once,
    /// since the rotation may play any of them for the same request, and Null changes nothing.
    /// </summary>
    public void SetAnimationSpeed(AnimationAction anim, float percent)
    {
        switch (anim)
        {
            case AnimationAction.Ability1   : abillity1Animation.animationSpeedPercent = percent;break;
            case AnimationAction.Ability2   : abillity2Animation.animationSpeedPercent = percent;break;
            case AnimationAction.Ability3   : abillity3Animation.animationSpeedPercent = percent;break;
            case AnimationAction.Ability4   : abillity4Animation.animationSpeedPercent = percent;break;
            case AnimationAction.Attack1    :
            case AnimationAction.Attack2    :
            case AnimationAction.Attack3    :
            case AnimationAction.Attack4    : 
                attack1Animation.animationSpeedPercent      = percent;
                attack2Animation.animationSpeedPercent      = percent;
                attack3Animation.animationSpeedPercent      = percent;
                attack4Animation.animationSpeedPercent      = percent;
            break;
            case AnimationAction.Death      : deathAnimation.animationSpeedPercent = percent;break;
            case AnimationAction.Idle       : idleAnimation.animationSpeedPercent = percent;break;
            case AnimationAction.Walk       : walkAnimation.animationSpeedPercent = percent;break;
            case AnimationAction.Null       : break;
        }
    }

    private bool IsAttackAction(AnimationAction _animAction)
    {
        if (_animAction == AnimationAction.Attack1 || _animAction == AnimationAction.Attack2 || _animAction == AnimationAction.Attack3 || _animAction == AnimationAction.Attack4)
        {
            return true;
        }
        return false;
    }

    private bool IsAbilityAnimation(AnimationAction _animAction)
    {
        if (_animAction == AnimationAction.Ability1)
            return true;
        else if (_animAction == AnimationAction.Ability2)
            return true;
        else if (_animAction == AnimationAction.Ability3)
            return true;
        else if (_animAction == AnimationAction.Ability4)
            return true;

        return false;
    }

    /// <summary>
    /// Returns true for any non-ability action too; SetAnimation only asks after IsAbilityAnimation
    /// has confirmed an ability.
    /// </summary>
    private bool CannotPlayAbilityAnimation(AnimationAction _animAction)
    {
        if (_animAction == AnimationAction.Ability1)
            return hasAbility1Anim == false;
        else if (_animAction == AnimationAction.Ability2)
            return hasAbility2Anim == false;
        else if (_animAction == AnimationAction.Ability3)
            return hasAbility3Anim == false;
        else if (_animAction == AnimationAction.Ability4)
            return hasAbility4Anim == false;

        return true;
    }

    /// <summary>
    /// Starts a new attack only when neither part is in an attack: it lists the enabled attacks in
    /// order and advances curAttackAnimation round-robin. With Attack1 to Attack3 enabled and the
    /// counter at 0, the list is [1,2,3], the counter becomes 1 and Attack2 plays; the next calls
    /// give Attack3, then wrap to 0 and Attack1.
    /// </summary>
    private void HandleAttackAnimationCycle(ref AnimationAction anim)
    {
        
        // check if currently playing an attack cycle already
        if (IsAttackAction(bodyAnimationAction) == false && IsAttackAction(armAnimationAction) == false)
        {
            List<int> possibleAttacks = new List<int>();

            if (hasAttack1Anim)
                possibleAttacks.Add(1);
            if (hasAttack2Anim)
                possibleAttacks.Add(2);
            if (hasAttack3Anim)
                possibleAttacks.Add(3);
            if (hasAttack4Anim)
                possibleAttacks.Add(4);
        
            curAttackAnimation   =  (curAttackAnimation + 1 >= possibleAttacks.Count  ? 0 : curAttackAnimation + 1);
            
            int possibleSelection = possibleAttacks[curAttackAnimation];

            if (possibleSelection == 1)
                anim = AnimationAction.Attack1;
            else if (possibleSelection == 2)
                anim = AnimationAction.Attack2;
            else if (possibleSelection == 3)
                anim = AnimationAction.Attack3;
            else if (possibleSelection == 4)
                anim = AnimationAction.Attack4;
        }
        // has been called after an attack animation has been stopped/begun
        else
        {
            // During an attack the request is redirected to the attack already playing, with the
            // arm's taking precedence, so SetAnimation's unchanged-action check leaves the frames
            // running.
            if (IsAttackAction(bodyAnimationAction))
                anim = bodyAnimationAction;

            if (IsAttackAction(armAnimationAction))
                anim = armAnimationAction;
        }

    }
}
