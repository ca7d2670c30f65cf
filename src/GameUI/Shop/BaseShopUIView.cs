/*
 * Shows one in-app product, looked up by _inappID in UM_InAppPurchaseManager's list, and starts
 * its purchase on click. The lookup reruns on every enable, and subclasses extend SetupVisual to
 * fill extra labels.
 */
using GALMEZA.Services.InApp;
using UnityEngine;
using UnityEngine.UI;

namespace GameUI.Shop
{
    public class BaseShopUIView : MonoBehaviour
    {
        [SerializeField]
        Text _labelName;
        [SerializeField]
        Text _labelPrice;
        [SerializeField]
        Image _imageItem;

        protected UM_InAppProduct _product;

        [SerializeField]
        protected string _inappID = string.Empty;

        private void OnEnable()
        {
            InitProduct();
        }

        private void InitProduct()
        {
            // If no product has this id, an error is logged, the labels stay as they were and
            // BtnPurchase does nothing.
            _product = UM_InAppPurchaseManager.InAppProducts.Find(prod => prod.id == _inappID);

            if(_product == null)
            {
                Debug.LogErrorFormat("Can't init shop view with id:{0}", _inappID);
                return;
            }

            SetupVisual();
        }

        protected virtual void SetupVisual()
        {
            _labelName.text = _product.DisplayName;
            _labelPrice.text = _product.LocalizedPrice;

            // Without a texture, the image keeps its inspector sprite.
            if (_product.Texture != null)
            {
                _imageItem.sprite = _product.Texture.ToSprite();
            }
        }

        public void BtnPurchase()
        {
            if (!global::Shop.ShopController.Instance.IsConnected || _product == null)
                return;

            UM_InAppPurchaseManager.Client.Purchase(_product);
        }        
    }
}
