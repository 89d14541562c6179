using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Every bottle the shop sells, with its group and model prefab.
/// </summary>
public class BottlesSettings : ScriptableObject {
	public List<BottleData> bottleList = new List<BottleData>();
	public List<BottleData> premiumBottleList = new List<BottleData>();

	public BottleData GetBottleData(EBottleType bottleType) {
		BottleData data = bottleList.Find(x => x.bottleType == bottleType);
		if (data == null) {
			data = premiumBottleList.Find(x => x.bottleType == bottleType);
		}
		return data;
	}

	/// <summary>
	/// Instagram bottles are left out: they unlock for free, never for gems.
	/// </summary>
	public bool IsAllBottleForMoneyUnlocked() {
		return bottleList.TrueForAll(x => x.groupType != EBottleGroupType.ForCurrency || x.isInstagram || GameData.Instance.IsBottleUnlocked(x.bottleType));
	}
}

/// <summary>
/// One bottle of the shop.
/// </summary>
[Serializable]
public class BottleData {
	public EBottleType bottleType;
	public EBottleGroupType groupType;
	public GameObject bottlePrefab;
	public bool isInstagram;
}

public enum EBottleType {
	None,
	BottleDefault,
	Bottle1,
	Bottle2,
	Bottle3,
	Bottle4,
	Bottle5,
	Bottle6,
	Bottle7,
	Bottle8,
	Bottle9,
	Bottle10,
	Bottle11,
	Bottle12,
	Bottle13,
	Bottle14,
	Bottle15,
	Bottle16,
	Bottle17
}

public enum EBottleGroupType {
	ForCurrency,
	ForAds,
	Premium
}
