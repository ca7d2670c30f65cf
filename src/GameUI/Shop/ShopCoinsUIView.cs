/*
 * Coin-pack variant of the shop view that also shows how many coins the product gives, via
 * InAppHelper.
 */
using GALMEZA.Services.InApp;
using UnityEngine;
using UnityEngine.UI;

namespace GameUI.Shop
{
    public class ShopCoinsUIView : BaseShopUIView
    {
        [SerializeField]
        Text _labelCount;

        protected override void SetupVisual()
        {
            base.SetupVisual();
            _labelCount.text = InAppHelper.GetValue(_product).ToString();
        }
    }
}
