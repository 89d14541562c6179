// Stand-in for the game's platform services: IAPManager (billing), AdsController (ads) and AppAnalytics.
using System;
using UnityEngine;

public class IAPManager
{
    public static IAPManager Instance { get; } = new IAPManager();

    public void BuyProduct(BuyItemData item, Action<bool> callback)
    {
        Debug.Log("[IAP] BuyProduct " + item?.productId + ": not paid");
        callback?.Invoke(false);
    }

    public void RestorePurchases()
    {
        Debug.Log("[IAP] RestorePurchases: nothing to restore");
    }
}

public class AdsController
{
    public static AdsController Instance { get; } = new AdsController();

    public bool IsRewardedLoaded => true;
    public event Action OnRewardedLoaded;
}

public static class AppAnalytics
{
    public static void LevelStart() { Debug.Log("[Analytics] LevelStart"); }
    public static void LevelFinish() { Debug.Log("[Analytics] LevelFinish"); }
    public static void LevelFailed() { Debug.Log("[Analytics] LevelFailed"); }
}
