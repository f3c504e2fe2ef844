using UnityEngine;
using UnityEngine.UI;

// Manages each individual player tag. That goes above there characters head
public class PlayerTag : MonoBehaviour {

	/// Each Team has a colour and panels associated with there team. Assigned in Inspector 
	public Color[] teamColours;
	public Sprite[] teamPanels;
	public Sprite[] teamSegments;

	/// Used to fad status/ability icons in and out
	private float fadeTime = 0.7f;
	private float curFadeTime;
	private float abilityFadeTime = 1.0f;
	private float curAbilityFadeTime;
	private float fadeDelay;

	///////

	// Playher Information - for player tag
	private PlayerHero playerHero;





	/// Player Info

	public Text levelText;								
	public Image tagPanel;					// The Player tag bg panel
	
	public Image healthSegmentPanel;		// The Panel that shows over the player healthbar, hiding the actual hp and showing segments
	public RectTransform healthBarRectT;	// The player hp



	/// Hp Bar

	public Image healthBarImg;				// The actual bar img
	public Sprite[] healthBarColours;		// Differnet states for the hp - Green, Yellow, Red



	/// Race Flags

	private bool raceModeActive;
	public Image curRaceFlag;
	public Text flagText;
	public Sprite[] flagSprites;


	/// Status & Fixed Icons spawned when players have specific play mode impacting - Silenced, On Cooldown, etc


	/// Status
	public enum StatusNotification {
		Cooldown,
		Silence,
		Locked,
		Unavailable
	}
	private Image curStatusImg;
	public Transform statusSpawn;
	public Sprite[] statusIcons;


	private Image curFixedStatusImg;
	private Image curAbilityImg;



	/// Ability Icon 

	private Image curAbilityBoarderImg;
	public Transform abilitySpawn;
	public Sprite boarderSprite;



	/// Link to the Canvas the player tags are spawned in
	private RectTransform canvasRect;
	private RectTransform rect;



	/// When the player enters into rage, different rage nodules are displayed above the player tag
	public GameObject[] rageIcons;

	/// Spawn indicator to draw the player attention to where they spawned on the map
	public PlayerSpawnArrow spawnArrow;

	// Update is called once per frame
	void Update () {
		PositionPlayerTag();
	}

	/// <summary>
	/// Until this runs playerHero is null, so PositionPlayerTag in Update does nothing.
	/// </summary>
	public void Initiate(PlayerHero _playerHero) {
		playerHero = _playerHero;

		// Set Team Colours for the player
		tagPanel.sprite = teamPanels[(int)playerHero.team];
		// Both sprite arrays are indexed by the team's enum value, so they need one entry per team
		// in that order.
		healthSegmentPanel.sprite = teamSegments[(int)playerHero.team];

		levelText.text = playerHero.level.ToString();

		// Reparent into the canvas before positioning, because anchoredPosition is relative to the
		// parent.
		GameCanvasManager.instance.SetTransformParent(GameCanvasManager.Type.PlayerTag, this.transform);
		canvasRect = CanvasMain.instance.GetComponent<RectTransform>();
		rect = this.GetComponent<RectTransform>();
		spawnArrow.InitArrow(playerHero.playerId, (int)playerHero.team);
		PositionPlayerTag();
	}

	// Display Status above the player - cooldown, locked, silenced
	public void SetStatus(StatusNotification statusEffect) {
		// Only show when no status is already being shown
		if (curStatusImg == null) {

			// Create a new game object with an image
			GameObject _statusOBJ = new GameObject();
			_statusOBJ.transform.SetParent(this.transform);
			_statusOBJ.transform.position = statusSpawn.position;
			_statusOBJ.transform.localScale = Vector3.one * 0.2f;
			curStatusImg = _statusOBJ.AddComponent<Image>();
			// statusIcons must follow the StatusNotification order: Cooldown, Silence, Locked,
			// Unavailable.
			curStatusImg.sprite = statusIcons[(int)statusEffect];
			
			FadeInOutImage fade = _statusOBJ.AddComponent<FadeInOutImage>();
			// Passes false. Fixed statuses pass true and are later removed through FadeOut.
			fade.Initiate(fadeTime, false);
			curFadeTime = fadeTime;
		}
	}

	// Set status in a fixed position. Used in competitve practice games to display player statuses
	public void SetFixedStatus(StatusNotification statusEffect, bool active) {
		// Turning a fixed status on removes any transient status icon first, so the two never
		// stack at statusSpawn.
		if (active) {
			if (curStatusImg != null) 
				GameObject.Destroy(curStatusImg.gameObject);


			// Create a new game object with an image
			GameObject _statusOBJ = new GameObject();
			_statusOBJ.transform.SetParent(this.transform);
			_statusOBJ.transform.position = statusSpawn.position;
			_statusOBJ.transform.localScale = Vector3.one * 0.2f;
			curFixedStatusImg = _statusOBJ.AddComponent<Image>();
			curFixedStatusImg.sprite = statusIcons[(int)statusEffect];

			FadeInOutImage fade = _statusOBJ.AddComponent<FadeInOutImage>();
			fade.Initiate(fadeTime, true);
		} else {
			if (curFixedStatusImg != null) {
				// Fades the icon out instead of destroying it. Clearing the reference lets the
				// next activation create a fresh one.
				curFixedStatusImg.gameObject.GetComponent<FadeInOutImage>().FadeOut();
				curFixedStatusImg = null;
			}
		}
	}

	/// <summary>
	/// Hides the tag and removes transient status and ability icons, so none are left over when the
	/// hero respawns.
	/// </summary>
	public void PlayerDead() {
		UpdateHealthBar();				
		this.gameObject.SetActive(false);
		curFadeTime = 0;
		if (curStatusImg != null) {
			GameObject.Destroy(curStatusImg.gameObject);
			curStatusImg = null;
		}
		curAbilityFadeTime = 0;
		if (curAbilityImg != null) {
			GameObject.Destroy(curAbilityImg.gameObject);
			// The border is always created together with the ability icon, so it exists whenever
			// curAbilityImg does.
			GameObject.Destroy(curAbilityBoarderImg.gameObject);
			curAbilityImg = null;
		}
	}

	/// <summary>
	/// Repositions at once so the tag is not drawn at the death location for a frame.
	/// </summary>
	public void PlayerAlive() {
        UpdateHealthBar();	
		PositionPlayerTag();
		spawnArrow.AnimateArrow();
	}


	// Display the spawn location of the player. Called on player spawn
	private void DisplaySpawnArrow() {
	}


	// Notification used in Debugging
	public void AbilityNotification(Sprite abilitySprite) {

		// Only one ability notification at a time. Icon and border share position and scale, so
		// the border sits over the icon.
		if (curAbilityImg == null) {

			// Create a new game object with an image
			GameObject _abilityOBJ = new GameObject();
			_abilityOBJ.transform.SetParent(this.transform);
			_abilityOBJ.transform.position = abilitySpawn.position;
			_abilityOBJ.transform.localScale = Vector3.one * 0.15f;
			curAbilityImg = _abilityOBJ.AddComponent<Image>();
			curAbilityImg.sprite = abilitySprite;
			
			FadeInOutImage fade = _abilityOBJ.AddComponent<FadeInOutImage>();
			fade.Initiate(abilityFadeTime, false);

			// Create boarder
			GameObject _boarderOBJ = new GameObject();
			_boarderOBJ.transform.SetParent(this.transform);
			_boarderOBJ.transform.position = abilitySpawn.position;
			_boarderOBJ.transform.localScale = Vector3.one * 0.15f;
			curAbilityBoarderImg = _boarderOBJ.AddComponent<Image>();
			curAbilityBoarderImg.sprite = boarderSprite;


			fade = _boarderOBJ.AddComponent<FadeInOutImage>();
			fade.Initiate(abilityFadeTime, false);
			curAbilityFadeTime = abilityFadeTime;
		}
	}

	// Update the health bar of the player tag
	public void UpdateHealthBar() {
		float _curHp = playerHero.Health;
		float _maxHp = playerHero.MaxHealth;
		// For example, 30 of 90 hp gives 33.3 percent.
		float percent = (100.0f / _maxHp) * _curHp;

		
		// At or below 33 uses index 2, up to 66 uses index 1, and above that index 0, so
		// healthBarColours needs three entries.
		if (percent <= 33.0f) {
			healthBarImg.sprite = healthBarColours[2];
		}else if (percent <= 66.0f) {
			healthBarImg.sprite = healthBarColours[1];
		}else {
			healthBarImg.sprite = healthBarColours[0];
		}

		// A full bar is 17 units wide. 30 of 90 hp gives 17*0.333 = 5.67.
		healthBarRectT.sizeDelta = new Vector2(17*(_curHp / _maxHp), healthBarRectT.rect.height);
	}


	// Position the player tag above the character sprite
	private void PositionPlayerTag() {
		/// Convert the world space to a screen space to know where to show the player tag
		if (playerHero != null) {
			// Samples 28 world units above the hero's pivot, so the tag sits over the head.
			Vector3 sampleOffset = new Vector3(0, 28, 0);

	        // Viewport coordinates run 0..1. Subtracting half the canvas size gives an offset from
	        // the canvas centre, e.g. x 0.75 on an 800-wide canvas gives 200.
	        Vector2 screenPos = Camera.main.WorldToViewportPoint(playerHero.transform.position + sampleOffset);
	        Vector2 newPos = new Vector2(screenPos.x * canvasRect.sizeDelta.x - canvasRect.sizeDelta.x * .5f, screenPos.y * canvasRect.sizeDelta.y - canvasRect.sizeDelta.y * .5f);
			rect.anchoredPosition = newPos;
		}
	}


	// Race mode is active, so enable the player race flag
	public void EnableRaceFlag() {
		this.curRaceFlag.gameObject.SetActive(true);
		// Races start at flag 1, which UpdateRaceFlag maps to sprite 0.
		this.flagText.text = "1";
		this.curRaceFlag.sprite = flagSprites[0];
	}

	public void DisabelRaceFlag() {
		this.curRaceFlag.gameObject.SetActive(false);
	}

	// Update the flag text and flag sprite, according to player progress
	public void UpdateRaceFlag(int flagId) {
		flagText.text = flagId.ToString();
		// flagId is 1-based, so flagSprites needs as many entries as the highest flag id.
		curRaceFlag.sprite = flagSprites[(flagId - 1)];		//spr array starts at 0 so we remove 1 to get correct sprite
	}
	

	// When entering rage mode, render rage icons to show progress
	public void UpdateRageIcons(int curRage) {
		// Go through all the icons
		for (int i = 0; i < 4; i ++) {
			// Always walks four icons. A curRage of 4 or more shows all of them and 0 or less
			// hides all, so rageIcons needs at least four entries.
			if (i < curRage)
				rageIcons[i].SetActive(true);
			else 
				rageIcons[i].SetActive(false);
		}
	}
}
