/*
 * Swaps a hero's animation set at runtime. It picks a prefab by hero type and a team or variant
 * index, instantiates it as a child, and wires this object's renderers and dynamic sprites into
 * the new GameCharacterAnimator. The other two methods act through the animations field, so a set
 * must be loaded before SetPlayerAttackAnimDuration is called.
 */
using UnityEngine;

public class PlayerCharacterAnimator : MonoBehaviour {

	/// <summary>
	/// Each array is indexed by the value passed to SetAlternativeAnimations, so it needs an entry
	/// at every index used.
	/// </summary>
	public GameObject[] albertAnimationsPrefab;
	public GameObject[] cosmosAnimationsPrefab;
	public GameObject[] drakeAnimationsPrefab;
	public GameObject[] freyaAnimationsPrefab;
	public GameObject[] gasketAnimationsPrefab;
	public GameObject[] lunaAnimationsPrefab;
	public GameObject[] reginaldAnimationsPrefab;
	public GameObject[] helgaAnimationsPrefab;

	/// <summary>
	/// Holds the currently instantiated animation set; null until SetAlternativeAnimations first
	/// runs, and replaced on each later call.
	/// </summary>
	[HideInInspector]
	public GameCharacterAnimator animations;
	public SpriteRenderer bodyRenderer;
	public SpriteRenderer armRenderer;
	public SpriteRenderer glowRenderer;
	public SpriteRenderer shadowRenderer;

	public DynamicSprite bodyDynamicSprite;
	public DynamicSprite armDynamicSprite;
	
	public void SetPlayerAnimations(HeroType heroType, Team team) {
		// The Team value, cast to int, serves as the prefab array index.
		SetAlternativeAnimations(heroType, (int) team);
	}

	public void SetPlayerAttackAnimDuration(float duration) {
		animations.attack1Animation.animationTime = duration;
		animations.attack2Animation.animationTime = duration;
		animations.attack3Animation.animationTime = duration;
		animations.attack4Animation.animationTime = duration;
	}

	public void SetAlternativeAnimations(HeroType heroType, int index) {

		if (animations != null) {
			// The old set is destroyed before the field is overwritten, so repeated swaps leave
			// one child animation set.
			Destroy(animations.gameObject);			
		}

		GameObject clone = null;
		switch (heroType) {
			case HeroType.Albert: clone = Instantiate(albertAnimationsPrefab[index]); break;
			case HeroType.Cosmos: clone = Instantiate(cosmosAnimationsPrefab[index]); break;
			case HeroType.Drake: clone = Instantiate(drakeAnimationsPrefab[index]); break;
			case HeroType.Freya: clone = Instantiate(freyaAnimationsPrefab[index]); break;
			case HeroType.Gasket: clone = Instantiate(gasketAnimationsPrefab[index]); break;
			case HeroType.Luna: clone = Instantiate(lunaAnimationsPrefab[index]); break;
			case HeroType.Reginald: clone = Instantiate(reginaldAnimationsPrefab[index]); break;
			case HeroType.Helga: clone = Instantiate(helgaAnimationsPrefab[index]); break;
		}
		
		clone.transform.parent = transform;
		animations = clone.GetComponent<GameCharacterAnimator>();

		// The renderers and sprites belong to this object and outlive each swap, so every new
		// clone is handed the same ones.
		animations.bodyRenderer = bodyRenderer;
		animations.armRenderer = armRenderer;
		animations.glowRenderer = glowRenderer;

		animations.bodyDynamicSprite = bodyDynamicSprite;
		animations.armDynamicSprite = armDynamicSprite;
	}
}
