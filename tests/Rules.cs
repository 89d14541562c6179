/*
 * Checks single rules through the live scene objects and GameData rather than whole play-throughs.
 * These cover reward tiers, revive conditions, level bounds, ad and VIP flags, and the screen
 * stack. They also cover kicks, landings and crashes, shop and consent branches, data events and
 * saving. Tests that change the static GameSettings instance restore it in a finally block,
 * because the tests run one after another in one process and later tests expect the defaults.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The rules, branches and error paths the features rest on, through the scene's own objects.</summary>
public class Rules : Play
{
	static GameManager Manager { get { return GameManager.Instance; } }

	/// <summary>The bottle's clockwise tilt in degrees, 0 to 360.</summary>
	static float Tilt { get { return (360f - Bottle.transform.rotation.eulerAngles.z) % 360f; } }

	[Fact]
	public void GemsRewardTiersAndTheVipTriple()
	{
		Launch();
		// The reward tiers are keyed by CurrentLevel, with both sides of each boundary tested.
		// Levels 0–4 give 25, 5–29 give 50, 30–59 give 75, and 60 and above give 100.
		var expected = new Dictionary<int, int> { { 0, 25 }, { 4, 25 }, { 5, 50 }, { 29, 50 }, { 30, 75 }, { 59, 75 }, { 60, 100 } };
		foreach (var tier in expected)
		{
			GameData.Instance.CurrentLevel = tier.Key;
			Assert.Equal(tier.Value, Manager.GemsReward);
		}
		GameData.Instance.IsVip = true;
		GameData.Instance.CurrentLevel = 10;
		// A VIP gets triple: level 10 is in the 50 tier, and 50 × 3 = 150.
		Assert.Equal(150, Manager.GemsReward);
	}

	[Fact]
	public void SecondChanceNeedsTheSettingFiveLandingsAndNoEarlierRevive()
	{
		Launch();
		Tap("TapToPlay");
		Settle();
		while (Bottle.TotalLanded < 4) Flip();
		Assert.False(Manager.NeedRevive);
		Flip();
		// Four landings are not enough for a revive, and the fifth makes one available.
		Assert.True(Manager.NeedRevive);
		GameSettings.Instance.ReviveEnabled = false;
		try
		{
			Assert.False(Manager.NeedRevive);
		}
		finally
		{
			GameSettings.Instance.ReviveEnabled = true;
		}
		Crash();
		Tap("Continue");
		Tap("TapArea");
		Settle();
		while (Bottle.TotalLanded < 5 && !Shown("Header")) Flip();
		// After one Continue, NeedRevive stays false even with five more landings. The loop also
		// stops if the level is won first.
		Assert.False(Manager.NeedRevive);
		Crash();
		Assert.False(Shown("Continue"));
		// A second crash in the same level goes straight to the game-over header, with no Continue
		// offered.
		Assert.True(Shown("Header"));
	}

	[Fact]
	public void LevelStopsAtTheLastRandomLevelAndAtZero()
	{
		Launch();
		int last = WorldControl.Instance.RandomLevelsCount - 1;
		GameData.Instance.CurrentLevel = last - 1;
		Manager.IncreaseLevel();
		Assert.Equal(last, GameData.Instance.CurrentLevel);
		Manager.IncreaseLevel();
		// IncreaseLevel stops at RandomLevelsCount − 1. A second call at that value leaves it
		// unchanged.
		Assert.Equal(last, GameData.Instance.CurrentLevel);
		GameData.Instance.CurrentLevel = 1;
		Manager.DecreaseLevel();
		Manager.DecreaseLevel();
		// From 1, two decreases give 0, not −1.
		Assert.Equal(0, GameData.Instance.CurrentLevel);
	}

	[Fact]
	public void NoAdsByAnyFlagAndVipModeOnlyByAllThree()
	{
		Launch();
		Assert.False(Manager.NoAds);
		GameData.Instance.NoAds = true;
		Assert.True(Manager.NoAds);
		GameData.Instance.NoAds = false;
		GameData.Instance.IsVip = true;
		// NoAds holds if either the bought NoAds flag or IsVip is set.
		Assert.True(Manager.NoAds);
		GameData.Instance.VipModeEnabled = true;
		Assert.False(Manager.VipModeEnabled);
		GameSettings.Instance.VipModeEnabled = true;
		try
		{
			Assert.True(Manager.VipModeEnabled);
			GameData.Instance.IsVip = false;
			// VIP mode needs all three at once: the saved flag, the settings flag and IsVip.
			// Clearing IsVip alone turns it off.
			Assert.False(Manager.VipModeEnabled);
		}
		finally
		{
			GameSettings.Instance.VipModeEnabled = false;
		}
	}

	[Fact]
	public void ScreenStackShowsTheTopAndGoesBack()
	{
		Launch();
		Assert.Equal(EScreenType.MainMenuScreen, UIManager.Instance.TopScreen.ScreenType);
		UIManager.ShowScreen(EScreenType.ShopScreen);
		Assert.False(Shown("TapToPlay"));
		Assert.True(Shown("UnlockRandom"));
		UIManager.ShowScreen(EScreenType.GdprScreen);
		Assert.False(Shown("UnlockRandom"));
		UIManager.GoBack();
		Assert.Equal(EScreenType.ShopScreen, UIManager.Instance.TopScreen.ScreenType);
		Assert.True(Shown("UnlockRandom"));
		UIManager.ShowWaitingScreen();
		// The waiting screen overlays the shop, with "PLEASE WAIT" as Title, while the shop stays
		// shown and stays on top of the stack.
		Assert.True(Text("Title") == "PLEASE WAIT" && Shown("UnlockRandom"));
		Assert.Equal(EScreenType.ShopScreen, UIManager.Instance.TopScreen.ScreenType);
		UIManager.HideWaitingScreen();
		Assert.NotEqual("PLEASE WAIT", Text("Title"));
		UIManager.HideScreen(EScreenType.ShopScreen);
		Assert.False(Shown("UnlockRandom") || Shown("TapToPlay"));
		// After the shop is hidden, the main menu is top of the stack again but is expected to
		// stay hidden.
		Assert.Equal(EScreenType.MainMenuScreen, UIManager.Instance.TopScreen.ScreenType);
		UIManager.HideAllScreens();
		Assert.Null(UIManager.Instance.TopScreen);
		Assert.False(Shown("TapToPlay"));
		UIManager.ShowScreen(EScreenType.MainMenuScreen);
		UIManager.ShowScreen(EScreenType.ShopScreen);
		UIManager.ShowScreen(EScreenType.MainMenuScreen);
		UIManager.GoBack();
		// Showing MainMenu, then Shop, then MainMenu again and going back lands on Shop, with the
		// menu hidden.
		Assert.Equal(EScreenType.ShopScreen, UIManager.Instance.TopScreen.ScreenType);
		Assert.False(Shown("TapToPlay"));
	}

	[Fact]
	public void KickStopsAfterDeathAndAMidAirKickAddsAFullTurn()
	{
		Launch();
		Tap("TapToPlay");
		EngineHost.Run(0.1f);
		float groundTurn = Tilt;
		EngineHost.Run(0.15f);
		float before = Tilt;
		Tap("TapArea");
		EngineHost.Run(0.1f);
		// The turn since `before` is wrapped into 0–360. For example, going from 350 to 20 gives
		// (20 − 350 + 360) % 360 = 30.
		float airTurn = (Tilt - before + 360f) % 360f;
		// A kick while airborne must turn the bottle, within 0.1 s, more than 1.3 times the ground
		// kick's first 0.1 s.
		Assert.True(airTurn > groundTurn * 1.3f, airTurn + " after " + groundTurn);
		EngineHost.Run(2f);
		Assert.True(Shown("Header"));
		int jumps = Count(Output, "[Sound] bottle_jump");
		Bottle.Kick();
		EngineHost.Press(KeyCode.Space);
		// After game over, neither a direct Kick nor the Space key plays a jump sound.
		Assert.Equal(jumps, Count(Output, "[Sound] bottle_jump"));
	}

	[Fact]
	public void ContactsInOneFrameCountOneLanding()
	{
		Saved(data => data.CurrentLevel = 1);
		Launch();
		var twin = new GameObject("Twin", typeof(BoxCollider));
		// A second collider is placed beside the next table, so one landing may bring two
		// contacts.
		twin.transform.position = new Vector3(1.5f + Pitch, 0.5f);
		Tap("TapToPlay");
		Settle();
		Assert.Equal(1, Bottle.TotalLanded);
		// The two contacts count once, and the bottle rests one Pitch on.
		Assert.Equal(1f + Pitch, Bottle.transform.position.x, 1);
	}

	[Fact]
	public void OnlyTheGroundLayerIsACrash()
	{
		Launch();
		foreach (GameObject table in EngineHost.Objects.Where(g => g.name.StartsWith("Table")))
			table.layer = LayerMask.NameToLayer("Platform");
		Tap("TapToPlay");
		Settle();
		Assert.Equal(1, Bottle.TotalLanded);
		Assert.False(Shown("Header"));
	}

	[Fact]
	public void FallingBelowTheFloorIsACrash()
	{
		Launch();
		foreach (GameObject floor in EngineHost.Objects.Where(g => g.name == "Floor").ToList())
			UnityEngine.Object.Destroy(floor);
		CrashAtStart();
		// With the floors destroyed, the bottle falls below y = −1 and game over still shows.
		Assert.True(Bottle.transform.position.y < -1f);
		Assert.True(Shown("Header"));
	}

	[Fact]
	public void ShopRandomUnlockNeedsGemsAndALockedBottle()
	{
		Saved(data => data.AddGems(999));
		Launch();
		Tap("Shop");
		Tap("UnlockRandom");
		// 999 gems are one short of the 1000 a random unlock costs, so nothing is taken.
		Assert.Equal(999, GameData.Instance.Gems);
		Tap("Item2");
		Assert.Equal(EBottleType.BottleDefault, GameData.Instance.CurrentBottle);
		// Item2 shows a locked bottle: tapping it neither selects nor unlocks it.
		Assert.False(GameData.Instance.IsBottleUnlocked(EBottleType.Bottle1));

		Saved(data => {
			data.AddGems(1);
			for (int i = 2; i <= 9; i++) data.SetIsUnlockedBottle((EBottleType)i, true);
		});
		Relaunch();
		Tap("Shop");
		Assert.False(EngineHost.Find("UnlockRandom").GetComponent<Button>().interactable);
		EngineHost.Find("ShopScreen").GetComponent<ShopScreen>().OnUnlockRandomBtnClick();
		// With bottles 2–9 all unlocked, even a direct call to the handler takes no gems.
		Assert.Equal(1000, GameData.Instance.Gems);
		EngineHost.Scroll(1);
		// After a page scroll, the same button is expected to be enabled again.
		Assert.True(EngineHost.Find("UnlockRandom").GetComponent<Button>().interactable);
	}

	[Fact]
	public void AShopOpenedForVipStaysOnItsPages()
	{
		Saved(data => {
			data.IsNeedShowShopVip = true;
			data.AddGems(900);
		});
		Launch();
		Tap("Shop");
		EngineHost.Run(0.1f);
		Tap("GiftAds");
		Assert.Equal("1000", Text("Gems"));
		// Opened with the VIP shop flag, the gift video adds 100 (900 to 1000) and its button
		// disappears. No error may be logged on these pages.
		Assert.False(Shown("GiftAds"));
		Assert.DoesNotContain("ERROR", Output);
	}

	[Fact]
	public void ConsentFromAFreshStartHidesTheBannerForGood()
	{
		Launch();
		Tap("GdprBanner");
		Assert.False(Shown("GdprBanner") || Shown("TapToPlay"));
		Assert.True(Shown("Welcome"));
		Tap("LearnMore");
		Assert.False(Shown("Welcome"));
		Tap("PrivacyPolicy");
		Assert.Contains("[OpenURL] " + Constants.PRIVACY_POLICY_URL, Output);
		Tap("Next");
		Tap("Analytics");
		Tap("Advertising");
		Tap("Apply");
		Assert.False(Shown("Select"));
		Assert.True(Shown("TapToPlay"));
		Relaunch();
		Assert.False(Shown("GdprBanner"));
		// Accepting both consents saves them and the shown flag, so the banner stays gone after a
		// relaunch.
		Assert.True(GameData.Instance.AnalyticsConsent && GameData.Instance.AdvertisingConsent && GameData.Instance.ConsentDialogShown);
	}

	[Fact]
	public void ARefusalWarnsAndALaterStartOpensAtSelect()
	{
		Launch();
		Tap("GdprBanner");
		Tap("Next");
		Tap("Analytics");
		Tap("Apply");
		// Applying with advertising off brings up the warning instead of closing the dialog.
		Assert.True(Shown("Warning"));
		Tap("Back");
		Assert.True(Shown("Select") && !Shown("Warning"));
		Tap("Apply");
		Tap("Ignore");
		Assert.True(Shown("TapToPlay"));
		Relaunch();
		Assert.True(Shown("GdprBanner"));
		Tap("GdprBanner");
		Assert.True(Shown("Select") && !Shown("Welcome"));
		Assert.True(EngineHost.Find("Analytics").GetComponent<Toggle>().isOn);
		// After Ignore the banner returns on the next start and opens at Select, with the saved
		// toggle states restored.
		Assert.False(EngineHost.Find("Advertising").GetComponent<Toggle>().isOn);
	}

	[Fact]
	public void GemsAndBottleChangesRaiseTheirEvents()
	{
		GameData data = GameData.Load();
		var heard = new List<string>();
		data.OnAddGems += amount => heard.Add("add " + amount);
		data.OnDeductGems += amount => heard.Add("deduct " + amount);
		data.OnChangeGems += gems => heard.Add("gems " + gems);
		data.OnCurrentBottleChanged += () => heard.Add("bottle");
		data.AddGems(30);
		data.DeductGems(10);
		data.CurrentBottle = EBottleType.BottleDefault;
		data.CurrentBottle = EBottleType.Bottle3;
		// Each gem change raises its own event before the new total. Setting the current bottle to
		// BottleDefault raises nothing, and only the switch to Bottle3 is heard.
		Assert.Equal(new[] { "add 30", "gems 30", "deduct 10", "gems 20", "bottle" }, heard);
	}

	[Fact]
	public void GameDataComesBackAfterSaveAndLoad()
	{
		Saved(data => {
			data.AddGems(70);
			data.CurrentLevel = 3;
			data.SetIsUnlockedBottle(EBottleType.Bottle5, true);
			data.CurrentBottle = EBottleType.Bottle5;
			data.SoundIsOn = false;
			data.vibroIsOn = false;
		});
		GameData loaded = GameData.Load();
		Assert.Equal(70, loaded.Gems);
		Assert.Equal(3, loaded.CurrentLevel);
		Assert.True(loaded.IsBottleUnlocked(EBottleType.Bottle5) && loaded.IsBottleUnlocked(EBottleType.BottleDefault));
		Assert.False(loaded.IsBottleUnlocked(EBottleType.Bottle6));
		Assert.Equal(EBottleType.Bottle5, loaded.CurrentBottle);
		Assert.False(loaded.SoundIsOn || loaded.vibroIsOn);
		// Saving with sound off also leaves MasterAudio's mixer muted.
		Assert.True(DarkTonic.MasterAudio.MasterAudio.MixerMuted);
	}
}
