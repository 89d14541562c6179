using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The store products the game sells.
/// </summary>
public class IAPSettings : ScriptableObject {
	public List<BuyItemData> buyItems = new List<BuyItemData>();

	public BuyItemData GetBuyItemData(EBuyItemType type) {
		return buyItems.Find(x => x.type == type);
	}
}

/// <summary>
/// One product and its store id.
/// </summary>
[Serializable]
public class BuyItemData {
	public EBuyItemType type;
	public string productId;
}

public enum EBuyItemType {
	RemoveAds
}
