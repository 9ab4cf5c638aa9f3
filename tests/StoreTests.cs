using UnityEngine;
using Xunit;

public class StoreTests
{
    [Fact]
    public void RemoveAdsPurchaseAnswersUnpaid()
    {
        PlayerPrefs.path = System.IO.Path.GetTempFileName();
        var iap = new GameObject("Store").AddComponent<IAPManager>();
        iap.InitializePurchasing();
        iap.BuyRemoveAD();
        Assert.Equal(0, PlayerPrefs.GetInt("isAdDisabled"));
    }
}
