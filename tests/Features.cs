using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>One test a feature of the game, played through the scene as a player would.</summary>
public class Features : Play
{
	[Fact]
	public void BootShowsTheMainMenu()
	{
		Launch();
		Assert.True(Shown("TapToPlay") && Shown("Shop") && Shown("Settings"));
		Assert.Equal("0", Text("Gems"));
		Assert.False(Shown("TapArea"));
		// The bottle rests at x = 1 on the first table. Later tests compare against this value to
		// tell that a restart happened.
		Assert.Equal(1f, Bottle.transform.position.x, 2);
	}

	[Fact]
	public void TapToPlayShowsTheHudWithLevelsOneAndTwo()
	{
		Launch();
		Tap("TapToPlay");
		Assert.False(Shown("TapToPlay"));
		Assert.Equal("1", Text("LevelA"));
		Assert.Equal("2", Text("LevelB"));
		Assert.Contains("[Analytics] LevelStart", Output);
		// One frame after the first tap the bottle is expected to be airborne already, so the play
		// button also kicks it.
		Assert.True(Bottle.IsInAir);
	}

	[Fact]
	public void FlipsLandOnTheNextTablesAndFillTheProgressBar()
	{
		Launch();
		Tap("TapToPlay");
		Settle();
		float fill = EngineHost.Find("Fill").GetComponent<Image>().fillAmount;
		int landed = Bottle.TotalLanded;
		Assert.True(fill > 0f && landed >= 1);
		float x = Bottle.transform.position.x;
		Flip();
		// A single flip moves the bottle exactly one Pitch, 2.32, to the right, within one
		// decimal.
		Assert.Equal(x + Pitch, Bottle.transform.position.x, 1);
		Assert.Equal(landed + 1, Bottle.TotalLanded);
		Assert.True(EngineHost.Find("Fill").GetComponent<Image>().fillAmount > fill);

		int jumps = Count(Output, "[Sound] bottle_jump");
		Tap("TapArea");
		Tap("TapArea");
		Tap("TapArea");
		// Three taps, each followed by only one frame, are expected to add exactly two jump
		// sounds. Count matches the literal text, so both brackets are escaped.
		Assert.Equal(jumps + 2, Count(Output, "[Sound] bottle_jump"));
	}

	[Fact]
	public void CrashShowsGameOverWithThePercentDoneAndATapRestarts()
	{
		Launch();
		CrashAtStart();
		// The header must begin with the percent done, digits then "%", before its text. A failed
		// level shows no gem reward.
		Assert.Matches(@"^\d+% 完成度", Text("Header"));
		Assert.False(Shown("GemsReward"));
		Assert.Contains("[Analytics] LevelFailed", Output);
		Tap("Header");
		Assert.True(Shown("TapToPlay"));
		Assert.False(Shown("Header"));
		Assert.Equal(1f, Bottle.transform.position.x, 2);
	}

	[Fact]
	public void SecondChanceContinueRevivesAtTheLastCheckpoint()
	{
		Launch();
		ReachSecondChance();
		float crashedAt = Bottle.transform.position.x;
		Assert.False(Shown("Header"));
		Tap("Continue");
		Assert.False(Shown("Continue"));
		float x = Bottle.transform.position.x;
		Assert.True(x > 1f && x <= crashedAt);
		// Revival positions lie every fourth table from the start, at x = 1 + k × 9.28. For
		// example, k = 1 gives 10.28. x > 1 rules out the start itself, and x <= crashedAt rules
		// out a point beyond the crash.
		Assert.Equal(0f, (x - 1f) % (4 * Pitch), 2);
		Flip();
		Assert.True(Bottle.transform.position.x > x);
	}

	[Fact]
	public void SecondChanceNoThanksRestarts()
	{
		Launch();
		ReachSecondChance();
		Tap("NoThanks");
		Assert.True(Shown("TapToPlay"));
		Assert.Equal(1f, Bottle.transform.position.x, 2);
	}

	[Fact]
	public void WinGivesGemsAndATapStartsTheNextLevelSaved()
	{
		Launch();
		Tap("TapToPlay");
		Settle();
		// At most twenty flips are made, stopping early once the result header appears. The next
		// 0.6 seconds let the win screen fill in.
		for (int i = 0; i < 20 && !Shown("Header"); i++) Flip();
		EngineHost.Run(0.6f);
		Assert.StartsWith("过关啦", Text("Header"));
		Assert.Equal("+25", Text("GemsReward"));
		Assert.Equal("25", Text("Gems"));
		Tap("Header");
		Tap("TapToPlay");
		Assert.Equal("2", Text("LevelA"));
		Relaunch();
		Assert.Equal("25", Text("Gems"));
		// The HUD showed "2" for the next level while the saved CurrentLevel is 1, so the shown
		// number is the index plus one.
		Assert.Equal(1, GameData.Instance.CurrentLevel);
	}

	[Fact]
	public void RewardedVideoOnGameOverGivesAHundredGems()
	{
		Launch();
		CrashAtStart();
		Tap("BtnReward");
		Assert.Equal("100", Text("Gems"));
		Assert.Equal(100, GameData.Instance.Gems);
	}

	[Fact]
	public void ShopPagesDotsAndChoosingTheFreeInstagramBottle()
	{
		Launch();
		Tap("Shop");
		EngineHost.Run(0.1f);
		Assert.Equal("UNLOCK FOR GEMS", Text("Title"));
		Assert.Equal(1f, EngineHost.Find("Dot1").GetComponent<Image>().color.a);
		Assert.False(Shown("Dot3") || Shown("Dot4"));
		Assert.True(EngineHost.Scroll(1));
		Assert.Equal(1f, EngineHost.Find("Dot2").GetComponent<Image>().color.a);
		// The current page's dot is fully opaque, and the others drop to 0.35 alpha.
		Assert.Equal(0.35f, EngineHost.Find("Dot1").GetComponent<Image>().color.a, 3);
		Tap("Item9");
		Assert.True(GameData.Instance.IsBottleUnlocked(EBottleType.Bottle17));
		// The first tap on Item9 unlocks Bottle17 without choosing it. The second tap selects it.
		// Gems stay at 0, so this bottle costs nothing.
		Assert.Equal(EBottleType.BottleDefault, GameData.Instance.CurrentBottle);
		Tap("Item9");
		Assert.Equal(EBottleType.Bottle17, GameData.Instance.CurrentBottle);
		Assert.True(EngineHost.Find("Item9").transform.Cast<Transform>().First(t => t.name == "Border").gameObject.activeSelf);
		Assert.Equal("Bottle17(Clone)", EngineHost.Find("BottleRoot").transform.GetChild(0).name);
		// The chosen bottle's prefab is instantiated, hence the "(Clone)" suffix, under BottleRoot
		// and two levels below the bottle.
		Assert.Equal("Bottle17(Clone)", Bottle.transform.GetChild(0).GetChild(0).name);
		Assert.Equal(0, GameData.Instance.Gems);
	}

	[Fact]
	public void ShopRandomUnlockGiftVideoAndClose()
	{
		Saved(data => data.AddGems(1000));
		Launch();
		Tap("Shop");
		Assert.True(EngineHost.Find("UnlockRandom").GetComponent<Button>().interactable);
		Tap("UnlockRandom");
		Assert.Equal("0", Text("Gems"));
		// Bottle types 2 to 9 are the eight bottles the random unlock draws from. One unlock is
		// expected to take all 1000 gems and open exactly one of them.
		Assert.Equal(1, Enumerable.Range(2, 8).Count(i => GameData.Instance.IsBottleUnlocked((EBottleType)i)));
		Assert.False(EngineHost.Find("UnlockRandom").GetComponent<Button>().interactable);
		Tap("GiftAds");
		Assert.Equal("100", Text("Gems"));
		Tap("Close");
		Assert.True(Shown("TapToPlay"));
		Assert.Equal("100", Text("Gems"));
	}

	[Fact]
	public void SettingsPanelSoundVibrationAndRestore()
	{
		Launch();
		Assert.False(Shown("Sound"));
		Tap("Settings");
		Tap("Sound");
		Tap("Vibro");
		Assert.Equal("SoundOff", EngineHost.Find("Sound").GetComponent<Image>().sprite.name);
		Assert.Equal("VibroOff", EngineHost.Find("Vibro").GetComponent<Image>().sprite.name);
		Tap("Restore");
		Assert.Contains("RestorePurchases", Output);
		Tap("Settings");
		Assert.False(Shown("Sound"));
		string before = Output;
		Tap("TapToPlay");
		Settle();
		// Only the output written after the tap is searched, so menu sounds from before the
		// settings were changed do not count.
		string played = Output.Substring(before.Length);
		Assert.DoesNotContain("[Sound]", played);
		Assert.DoesNotContain("[Vibrate]", played);
		Assert.True(Bottle.TotalLanded > 0);
	}

	[Fact]
	public void ProgressIsKeptBetweenRuns()
	{
		Launch();
		Tap("Settings");
		Tap("Sound");
		Tap("Shop");
		EngineHost.Scroll(1);
		Tap("Item9");
		Tap("Item9");
		Relaunch();
		Tap("Settings");
		Assert.Equal("SoundOff", EngineHost.Find("Sound").GetComponent<Image>().sprite.name);
		Assert.Equal("Bottle17(Clone)", Bottle.transform.GetChild(0).GetChild(0).name);
	}

	[Fact]
	public void CheckpointsToastersSoundsAndLevelColours()
	{
		Saved(data => data.CurrentLevel = 1);
		Launch();
		Animator first = EngineHost.Objects.First(g => g.name == "Checkpoint(Clone)").GetComponent<Animator>();
		// At level 1 the first checkpoint's animator has received just the "Use" trigger by the
		// end of launch.
		Assert.Equal(new[] { "Use" }, first.Triggers);
		Assert.Equal(0.95f, EngineHost.Find("Wall").GetComponent<Renderer>().material.color.r, 3);
		Saved(data => data.CurrentLevel = 0);
		Relaunch();
		// The wall colour depends on the level: red channel 0.95 at level 1 and 0.55 at level 0.
		Assert.Equal(0.55f, EngineHost.Find("Wall").GetComponent<Renderer>().material.color.r, 3);
		Tap("TapToPlay");
		Settle();
		// At level 0 one tap carries the bottle two tables on, with two jump sounds. Settle waits
		// for the second kick before checking.
		Assert.Equal(1f + 2 * Pitch, Bottle.transform.position.x, 1);
		Assert.Equal(2, Count(Output, "[Sound] bottle_jump"));
		Assert.Contains("[Sound] table_hit", Output);
		Assert.Contains("[Sound] air_whoosh", Output);
	}

	[Fact]
	public void BackKeyQuitsAndLeftShiftSlowsTime()
	{
		Launch();
		Tap("TapToPlay");
		float x = Bottle.transform.position.x;
		EngineHost.Press(KeyCode.LeftShift, 1f);
		// Holding LeftShift for a second slows time enough that the bottle moves less than 0.1.
		// timeScale must be back to 1 once the key is released.
		Assert.True(Bottle.transform.position.x - x < 0.1f);
		Assert.Equal(1f, Time.timeScale);
		Assert.False(EngineHost.QuitRequested);
		EngineHost.Press(KeyCode.Escape);
		Assert.True(EngineHost.QuitRequested);
	}
}
