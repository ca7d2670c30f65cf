/*
 * Connects the in-app purchase client when the singleton wakes, and exposes the client's
 * connection state. The connection handler removes itself, so it runs only for the first
 * connection result.
 */
using UnityEngine;
using GALMEZA;

namespace Shop
{
    public class ShopController : SingletonMonoBehaviour<ShopController>
    {
        public bool IsConnected { get { return UM_InAppPurchaseManager.Client.IsConnected; } }

        protected override void OnAwake()
        {
            base.OnAwake();
            InitShop();
        }

        private void InitShop()
        {
            UM_InAppPurchaseManager.Client.OnServiceConnected += OnServiceConnectedHandler;
            UM_InAppPurchaseManager.Client.Connect();
        }

        private void OnServiceConnectedHandler(UM_BillingConnectionResult result)
        {
            UM_InAppPurchaseManager.Client.OnServiceConnected -= OnServiceConnectedHandler;
        }
    }
}
