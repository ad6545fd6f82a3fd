/*
 * Writes the same price text and font into a main and a shadow Text child. Both are found by name
 * in Awake, so SetPrice needs Awake to have run.
 */
using UnityEngine;
using RGCommon;
using UnityEngine.UI;

public class BuyPriceTag : MonoBehaviour
{
    private Text PriceText;
    private Text PriceTextShadow;

    private void Awake()
    {
        PriceText = Find.ComponentOnChild<Text>(this, "TextPrice");
        PriceTextShadow = Find.ComponentOnChild<Text>(this, "TextPriceShadow");
    }

    public void SetPrice(string price, Font font)
    {
        PriceText.text = price;
        PriceText.font = font;

        PriceTextShadow.text = price;
        PriceTextShadow.font = font;
    }
}
