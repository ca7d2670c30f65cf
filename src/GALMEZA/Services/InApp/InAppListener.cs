/*
 * Listens for finished store purchases while the component is enabled. For each successful
 * purchase it adds the amount InAppHelper derives to the wallet and logs a "Buy" event; failed
 * results are ignored.
 */
using Core;
using GALMEZA.Services.Analytics;
using System.Collections.Generic;

namespace GALMEZA.Services.InApp
{
	public class InAppListener : SingletonMonoBehaviour<InAppListener>
	{
		/// <summary>
		/// Subscribing in OnEnable and unsubscribing in OnDisable keeps the handler attached only
		/// while the component is active.
		/// </summary>
		private void OnEnable()
		{
			UM_InAppPurchaseManager.Client.OnPurchaseFinished += OnPurchaseFinishedHandler;
		}

		private void OnDisable()
		{
			UM_InAppPurchaseManager.Client.OnPurchaseFinished -= OnPurchaseFinishedHandler;
		}

		private void OnPurchaseFinishedHandler(UM_PurchaseResult result)
		{
			if (!result.isSuccess)
			{
				return;
			}

			UM_InAppProduct product = result.product;
			int value = InAppHelper.GetValue(product);

			Wallet.AddGold(value);

			SendAnalytic(result);
		}

		private void SendAnalytic(UM_PurchaseResult result)
		{
			UM_InAppProduct product = result.product;

			Dictionary<string, string> analyticParameters = new Dictionary<string, string>();

			int value = InAppHelper.GetValue(product);
			analyticParameters.Add("action", "Coins");
			// The amount is computed again the same way, so the label matches the gold granted,
			// for example "BuyCoins 500 Pack coins_500".
			analyticParameters.Add("label", string.Format("BuyCoins {0} Pack {1}", value, product.id));

			AnalyticsController.Instance.LogEvent("Buy", analyticParameters);
		}
	}
}
