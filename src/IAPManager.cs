/*
 * Registers one non-consumable product with Unity IAP and keeps the controller and extension
 * provider statically once OnInitialized fires. Buying, buying by id and restoring all need that
 * callback first, since the fields stay unset until then. A completed purchase of the ad-removal
 * product sets GameManager's flag, stores it in PlayerPrefs and redisplays the main menu.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Extension;

public class IAPManager : MonoBehaviour, IStoreListener
{
	private static IStoreController _storeController;
	private static IExtensionProvider _storeExtensionProvider;

	public static string disableAD = "mrknife.removead";

	void Start()
	{
		InitializePurchasing();
	}

	public void InitializePurchasing()
	{
		var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
		builder.AddProduct(disableAD, ProductType.NonConsumable);

		UnityPurchasing.Initialize(this, builder);
	}

	public void BuyRemoveAD()
	{
		Product product = _storeController.products.WithID(disableAD);
		_storeController.InitiatePurchase(product);
	}

	public void Buy(string productId)
	{
		Product product = _storeController.products.WithID(productId);
		_storeController.InitiatePurchase(product);
	}

	public void OnInitializeFailed(InitializationFailureReason error)
	{ }

	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs buyEvent)
	{
		// The id is compared ignoring case, and other products are acknowledged without any
		// effect.
		if (string.Equals(buyEvent.purchasedProduct.definition.id, disableAD, System.StringComparison.OrdinalIgnoreCase))
		{
			GameManager.instance.isAdDisabled = true;
			PlayerPrefs.SetInt("isAdDisabled", 1);
			GameManager.instance.UiManager.DisplayUi(UIManager.UI.MainMenu);
		}

		// Complete tells Unity IAP the purchase is finished, so it is not delivered again.
		return PurchaseProcessingResult.Complete;
	}

	public void OnPurchaseFailed(Product i, PurchaseFailureReason p)
	{ }

	public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
	{
		_storeController = controller;
		_storeExtensionProvider = extensions;
	}

    public void RestorePurchase()
    {
		// Uses the Apple extension. On success the main menu is redrawn with its current
		// background index, read back through a cast to MainMenuUI.
		_storeExtensionProvider.GetExtension<IAppleExtensions>().RestoreTransactions((result) => {
			if(result)
            {
				int levelBG = ((MainMenuUI)GameManager.instance.UiManager.GetUi(UIManager.UI.MainMenu)).currentBG;
				GameManager.instance.UiManager.DisplayUi(UIManager.UI.MainMenu, levelBG);
			}
		});
    }

}
