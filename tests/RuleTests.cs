/*
 * Checks the single rules beneath the jobs: credit and unlock thresholds, interstitial frequency,
 * section block order, theme toggle saving, lives and invincibility, and store restore and
 * transactions. Most tests set GameManager state or call game methods directly, then read flags,
 * names or Printed(). They rely on the Scene base for launching, typed lines and placing boxes.
 */
using System;
using System.Reflection;
using UnityEngine;
using VelnoLia.TunnelRush;
using Xunit;

// The rules that the jobs rest on
public class RuleTests : Scene {
	/// <summary>
	/// Each game over is followed by 1.6 s of frames, so anything a death shows is printed before
	/// Printed() reads it.
	/// </summary>
	void Deaths(int count) {
		for (int i = 0; i < count; i++) {
			GameManager.OnGameOver();
			Do("wait 1.6");
		}
	}

	[Fact]
	public void CreditsGrowByTwoThousandUnitSteps() {
		StartRun();
		GameManager.LevelManager.TotalDistance = 5000;
		GameManager.OnGameOver();
		// A run of 5000 must pay 225, both to CurrentCredit and CreditRewardsGM.
		Assert.Equal(225, Game.CurrentCredit);
		Assert.Equal(225, Game.CreditRewardsGM);
	}

	[Fact]
	public void TheRecordUnlocksTheSkylightPast5500AndScifiPast6500() {
		StartRun();
		// A record of 6000 must unlock the skylight but not Sci-fi, and 7000 must unlock Sci-fi.
		GameManager.RecordDistance = 6000;
		GameManager.OnGameOver();
		Assert.True(Game.isUnlockSkylight);
		Assert.False(Game.isUnlockTheme1);
		GameManager.RecordDistance = 7000;
		GameManager.OnGameOver();
		Assert.True(Game.isUnlockTheme1);
	}

	[Fact]
	public void EveryThirdFlatDeathShowsAnInterstitialButNotWithoutAds() {
		StartRun();
		Deaths(2);
		Assert.DoesNotContain("interstitial", Printed());
		Deaths(1);
		Assert.Contains("interstitial", Printed());
		// With isNoAds set, even three further deaths must show no interstitial.
		Game.isNoAds = true;
		Deaths(3);
		Assert.DoesNotContain("interstitial", Printed());
	}

	[Fact]
	public void ASectionStartsWithItsFirstBlockEndsWithItsLastAndCountsThem() {
		LevelSection section = ThemeManager.instance.levels[0];
		Assert.Equal(8, section.sectionLength);
		section.StartSection();
		for (int i = 0; i < 8; i++) {
			Assert.False(section.IsSectionCompleted());
			string name = section.GenerateBlock(0).gameObject.name;
			// Across the eight blocks, only the first is a StartBlock and only the eighth an
			// EndBlock. The section reports completion only after the eighth.
			Assert.Equal(i == 0, name.StartsWith("StartBlock"));
			Assert.Equal(i == 7, name.StartsWith("EndBlock"));
		}
		Assert.True(section.IsSectionCompleted());
	}

	[Fact]
	public void ThemeTogglesAllTurnOnWhenNoneAreAndOnlyTheChosenRowIsSaved() {
		Do("send GameManager GoSettingMenu", "toggle Classic0", "toggle Classic1", "toggle Classic2",
			"send SettingMenu TabTheme1Click", "toggle Scifi0", "send SettingMenu TabDefaultClick", "send SettingMenu ExitSetting");
		// Flipping all three Classic toggles off turns them all back on. The Sci-fi row stays all
		// on because only the chosen Classic row is saved.
		Assert.Equal(new[] { true, true, true }, Game.IndexThemeStatusGM[0]);
		Assert.True(Array.TrueForAll(ThemeManager.instance.toogleDefaults, t => t.isOn));
		Assert.Equal(new[] { true, true, true }, Game.IndexThemeStatusGM[1]);
		Assert.Equal(new[] { "Classic0", "Classic0", "Classic1" }, Array.ConvertAll(ThemeManager.instance.levels, l => l.overrrideTunnelTexture.name));
	}

	[Fact]
	public void ALockedScifiOrSoccerChoiceFallsBackToClassic() {
		// Index 1 is Sci-fi and 3 is Soccer, saved while still locked. Each Launch must put the
		// choice back to Classic.
		foreach (int theme in new[] { 1, 3 }) {
			Game.IndexThemeTypeChooseGM = theme;
			Game.SaveData();
			Launch();
			Assert.Equal(0, Game.IndexThemeTypeChooseGM);
			Assert.Equal("Classic", GameObject.Find("ThemeStatus").GetComponent<UnityEngine.UI.Text>().text);
		}
	}

	[Fact]
	public void ALifeAndTheInvincibilityAfterAHitDelayTheCrash() {
		StartRun();
		// numLives is private, so reflection sets it to 1. The first hit must be survived, and a
		// crash is expected within the next second.
		typeof(PlayerControl).GetField("numLives", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(Player, 1);
		PutAhead("Cube");
		Do("wait 1.5");
		Assert.Equal(GameManager.GameState.Playing, GameManager.CurrentState);
		Do("wait 1");
		Assert.Equal(GameManager.GameState.Dead, GameManager.CurrentState);
	}

	[Fact]
	public void AnInvinciblePlayerFliesThroughObstacles() {
		StartRun(invincible: true);
		PutAhead("Cube");
		Do("wait 1");
		Assert.Equal(GameManager.GameState.Playing, GameManager.CurrentState);
	}

	[Fact]
	public void RestoreGrantsEachOwnedProductAndNoOther() {
		UM_InAppPurchaseManager store = SA_Singleton<UM_InAppPurchaseManager>.instance;
		store.MarkPaid("No_Ads_VRTunnelRace");
		store.MarkPaid("Skylight_VRTunnelRace");
		Do("send GameManager NoAdsButtonClick", "send GameManager BuySkylightButtonClick");
		// The flags are cleared by hand so that only the restore can set them again.
		Game.isNoAds = Game.isUnlockSkylight = false;
		Do("send GameManager RestoreButtonClick");
		Assert.True(Game.isNoAds && Game.isUnlockSkylight);
		Assert.False(Game.isPro || Game.isUnlockTheme1 || Game.isUnlockTheme2);
		Assert.Contains("Purchases Restored", Printed());
	}

	[Fact]
	public void AnIOSTransactionPurchasedOrRestoredUnlocksItsProductAndFailedNothing() {
		IOSInAppPurchaseManager.RaiseTransaction(new IOSStoreKitResult { ProductIdentifier = "ThemePack2_VRTunnelRace", State = InAppPurchaseState.Purchased });
		Assert.True(Game.isUnlockTheme2);
		Launch();
		IOSInAppPurchaseManager.RaiseTransaction(new IOSStoreKitResult { ProductIdentifier = "No_Ads_VRTunnelRace", State = InAppPurchaseState.Restored });
		Assert.True(Game.isNoAds);
		Launch();
		// A failed transaction with an error must unlock nothing and print "Transaction Failed".
		IOSInAppPurchaseManager.RaiseTransaction(new IOSStoreKitResult {
			ProductIdentifier = "ThemePack1_VRTunnelRace", State = InAppPurchaseState.Failed, Error = new IOSStoreKitError { Code = 2, Description = "cancelled" } });
		Assert.False(Game.isUnlockTheme1);
		Assert.Contains("Transaction Failed", Printed());
	}
}
