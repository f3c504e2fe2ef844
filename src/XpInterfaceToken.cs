/*
 * Fills one XP token row: an icon, a title, the XP amount with an xp suffix and the count prefixed
 * by x, so 30 and 2 show 30xp and x2.
 */
using UnityEngine;
using UnityEngine.UI;

public class XpInterfaceToken : MonoBehaviour
{
    public Image tokenIconImage;
    public Text tokenTitleText;
    public Text tokenXpAmountText;
    public Text tokenQuantityText;

    public void SetUpToken(Sprite icon, string title, int xpAmount, int quantity)
    {
        tokenIconImage.sprite = icon;
        tokenTitleText.text = title;
        tokenXpAmountText.text = xpAmount + "xp";
        tokenQuantityText.text = "x" + quantity;
    }
}
