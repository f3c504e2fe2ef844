/*
 * Displays one item-pickup popup. Initiate fills the hero portrait, item icon, name and
 * description and makes the popup fully visible. FadeOut then runs a coroutine that eases alpha
 * down, waits a second and destroys the object. ForceEnd stops that coroutine and destroys the
 * object at once.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class ItemNotification : MonoBehaviour 
{
    [System.Serializable]
    public class HeroPortrait
    {
        /// <summary>
        /// Portraits are looked up by team index first, then by hero type index.
        /// </summary>
        public Sprite[] heroSprites;
    }

    public Image panelImg;
    public Image playerImg;
    public Image itemImg;
    public Text titleText;
    public Text descText;
    public Color[] itemColours;
    public HeroPortrait[] heroPortraits;

    private float curFadeTime;
    private float fadeTime = 0.3f;

    private Coroutine fadeInRoutine;
    private Coroutine fadeOutRoutine;
    private bool gameEnded = true;

    public void Initiate(PlayerHero playerHero, Item item)
    {
        playerImg.sprite = GetHeroPortrait(playerHero.team, playerHero.heroType);
        itemImg.sprite = item.itemIcon;
        titleText.text = item.itemName;
        // The tier colour is set before SetNotificationAlpha, so that call keeps its RGB and only
        // replaces alpha.
        titleText.color = itemColours[(int)item.itemTier];
        descText.text = item.description;

        SetNotificationAlpha(1f);
    }
    private Sprite GetHeroPortrait(Team _team, HeroType _heroType)
    {
        return heroPortraits[(int)_team].heroSprites[(int)_heroType];
    }

    public void FadeOut()
    {
        fadeOutRoutine = StartCoroutine(FadeOutProcess());
    }

    public void ForceEnd()
    {
        StopCoroutine(fadeOutRoutine);
        Destroy(gameObject);
    }

    private IEnumerator FadeOutProcess()
    {
        curFadeTime = fadeTime;

        while(curFadeTime > 0)
        {
            curFadeTime -= Time.deltaTime;
            // Alpha comes from Ease.QuartEaseOut given the time left out of fadeTime, and it steps
            // once per physics update.
            SetNotificationAlpha(Ease.QuartEaseOut(curFadeTime, 0f, 1f, fadeTime));
            yield return new WaitForFixedUpdate();
        }

        yield return new WaitForSeconds(1f);

        Destroy(gameObject);
    }
    private void SetNotificationAlpha(float _alpha)
    {

        // Images are reset to white, which replaces any tint they had; the texts below keep their
        // colours and only change alpha.
        panelImg.color = new Color(1f,1f,1f, _alpha);
        playerImg.color = new Color(1f,1f,1f, _alpha);
        itemImg.color = new Color(1f,1f,1f, _alpha);

        Color titleCol = titleText.color;
        titleCol.a = _alpha;
        titleText.color = titleCol;

        Color descCol = descText.color;
        descCol.a = _alpha;
        descText.color = descCol;
    }
    
}
