using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;
using DarkTonic.MasterAudio;

/// <summary>
/// The player's saved state, kept as JSON in PlayerPrefs under "GameData".
/// </summary>
[JsonObject(MemberSerialization.OptIn)]
public class GameData {
	private const string PrefsKey = "GameData";

	private static GameData instance;

	public static GameData Instance {
		get {
			if (instance == null) {
				Load();
			}
			return instance;
		}
	}

	public event Action<int> OnAddGems;
	public event Action<int> OnDeductGems;
	public event Action<int> OnChangeGems;
	public event Action OnCurrentBottleChanged;
	public event Action OnDisableAds;
	public event Action<bool> OnChangeVip;

	[JsonProperty] private int gems;
	[JsonProperty] private EBottleType currentBottle = EBottleType.BottleDefault;
	[JsonProperty] private List<BottleStateData> bottleStates = new List<BottleStateData>();
	[JsonProperty] private bool soundIsOn = true;
	[JsonProperty] public bool vibroIsOn = true;

	[JsonProperty] public int CurrentLevel { get; set; }
	[JsonProperty] public int GamesPlayed { get; set; }
	[JsonProperty] public bool IsVip { get; set; }
	[JsonProperty] public bool NoAds { get; set; }
	[JsonProperty] public bool VipModeEnabled { get; set; }
	[JsonProperty] public bool IsNeedShowShopVip { get; set; }
	[JsonProperty] public bool AnalyticsConsent { get; set; }
	[JsonProperty] public bool AdvertisingConsent { get; set; }
	[JsonProperty] public bool ConsentDialogShown { get; set; }

	public int Gems {
		get { return gems; }
	}

	public EBottleType CurrentBottle {
		get { return currentBottle; }
		set {
			if (currentBottle != value) {
				currentBottle = value;
				if (OnCurrentBottleChanged != null) {
					OnCurrentBottleChanged();
				}
			}
		}
	}

	public bool SoundIsOn {
		get { return soundIsOn; }
		set {
			soundIsOn = value;
			MasterAudio.MixerMuted = !value;
		}
	}

	public static GameData Load() {
		if (PlayerPrefs.HasKey(PrefsKey)) {
			instance = JsonConvert.DeserializeObject<GameData>(PlayerPrefs.GetString(PrefsKey));
		} else {
			instance = new GameData();
			instance.SetIsUnlockedBottle(EBottleType.BottleDefault, true);
		}
		MasterAudio.MixerMuted = !instance.soundIsOn;
		return instance;
	}

	public void Save() {
		PlayerPrefs.SetString(PrefsKey, JsonConvert.SerializeObject(this));
		PlayerPrefs.Save();
	}

	public void AddGems(int amount) {
		gems += amount;
		if (OnAddGems != null) {
			OnAddGems(amount);
		}
		if (OnChangeGems != null) {
			OnChangeGems(gems);
		}
	}

	public void DeductGems(int amount) {
		gems -= amount;
		if (OnDeductGems != null) {
			OnDeductGems(amount);
		}
		if (OnChangeGems != null) {
			OnChangeGems(gems);
		}
	}

	public BottleStateData GetBottleStateData(EBottleType bottleType) {
		BottleStateData data = bottleStates.Find(x => x.bottleType == bottleType);
		if (data == null) {
			data = new BottleStateData();
			data.bottleType = bottleType;
			bottleStates.Add(data);
		}
		return data;
	}

	public bool IsBottleUnlocked(EBottleType bottleType) {
		return GetBottleStateData(bottleType).isUnlocked;
	}

	public void SetIsUnlockedBottle(EBottleType bottleType, bool isUnlocked) {
		GetBottleStateData(bottleType).isUnlocked = isUnlocked;
	}

	public int IncreaseShowedAdsBottle(EBottleType bottleType) {
		BottleStateData data = GetBottleStateData(bottleType);
		data.adsShowed += 1;
		return data.adsShowed;
	}
}

/// <summary>
/// Saved state of one bottle: unlocked or not, and how many ads were watched for it.
/// </summary>
[Serializable]
public class BottleStateData {
	public EBottleType bottleType;
	public bool isUnlocked;
	public int adsShowed;
}
