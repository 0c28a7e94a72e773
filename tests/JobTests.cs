/*
 * Runs one end-to-end check for each player-facing job on the scene that Scene launches fresh for
 * every test. Most steps go through the same text lines that Program.Run accepts (send, wait, key,
 * steer, toggle, pause, quit). A few steps set GameManager fields or call its methods directly.
 * Each test then reads static game state, UI objects found by name, Screens() and Printed().
 * Launch and Relaunch rebuild the scene from the per-test data folder, so checks made after them
 * test what was saved.
 */
using System;
using UnityEngine;
using UnityEngine.XR;
using VelnoLia.TunnelRush;
using Xunit;

// One short test a job, driven as the example's typed lines drive it
public class JobTests : Scene {
	[Fact]
	public void LaunchBringsBackTheSavedThemeAndVRChoice() {
		Game.ActiveBuyTheme2();
		// From a fresh launch the browser cycle is Sci-fi, Matrix, Soccer, Classic, so two right
		// clicks land on Matrix before VR is toggled on.
		Do("send GameManager RightButtonStatusClick", "send GameManager RightButtonStatusClick", "send GameManager VRToogleButtonClick");
		Relaunch();
		Assert.Equal("Matrix", GameObject.Find("ThemeStatus").GetComponent<UnityEngine.UI.Text>().text);
		Assert.NotNull(GameObject.Find("VrOnButton"));
		Assert.Null(GameObject.Find("VrOffButton"));
		Assert.Equal("MainMenu", Screens());
	}

	[Fact]
	public void StartLeadsToARunWithTheDistanceOnTheHUD() {
		StartRun(invincible: true);
		Assert.Equal(GameManager.GameState.Playing, GameManager.CurrentState);
		float before = GameManager.LevelManager.TotalDistance;
		Do("wait 1");
		string shown = GameObject.Find("Distance").GetComponent<UnityEngine.UI.Text>().text;
		// After one second the HUD must show at least 20 m more than before. The upper bound of
		// the current total plus one allows the integer display to round up. For example, with
		// before at 12.3 and the total at 40.6, any shown value from 32.3 to 41.6 passes.
		Assert.InRange(int.Parse(shown.Replace(" m", "")), before + 20, GameManager.LevelManager.TotalDistance + 1);
		// An empty Screens() means no MenuScreen object exists while running.
		Assert.Equal("", Screens());
	}

	[Fact]
	public void SteeringTurnsThePlayerAPickupIsTakenAndAnObstacleEndsTheRun() {
		StartRun(invincible: true);
		Do("steer 1", "wait 0.5", "steer 0");
		// Holding steer at 1 for half a second must move the player more than 0.5 off the centre
		// line.
		Assert.True(Math.Abs(Player.transform.position.x) > 0.5f);

		// The Interactable layer plus the Interactable component make the box a pickup. After 0.1
		// s it must be deactivated while the run goes on.
		GameObject pickup = PutAhead("Pickup", LayerMask.NameToLayer("Interactable"));
		pickup.AddComponent<Interactable>();
		Do("wait 0.1");
		Assert.False(pickup.activeSelf);
		Assert.Equal(GameManager.GameState.Playing, GameManager.CurrentState);

		// Invincibility is dropped here so that the next cube ends the run.
		Player.isInvincible = false;
		PutAhead("Cube");
		Do("wait 0.1");
		Assert.Equal(GameManager.GameState.Dead, GameManager.CurrentState);
		Assert.Contains("Explosion", Printed());
	}

	[Fact]
	public void GameOverShowsTheRestartMenuWithTheRunsCredits() {
		StartRun();
		GameManager.LevelManager.TotalDistance = 3000;
		GameManager.OnGameOver();
		// The restart menu must not show after one second, only after the second one. The test
		// expects a run of 3000 to pay "+100".
		Do("wait 1");
		Assert.Equal("", Screens());
		Do("wait 1");
		Assert.Equal("RestartMenu", Screens());
		Assert.Equal("+100", GameObject.Find("CreditText").GetComponent<UnityEngine.UI.Text>().text);
	}

	[Fact]
	public void AVideoRevivesThePlayerAndTheRunGoesOn() {
		StartRun();
		GameManager.OnGameOver();
		// The two seconds let the restart menu appear first. The 3.5 s after the video must end
		// with the run playing again and distance still growing.
		Do("wait 2", "send GameManager ContinueWithVideoAdsButtonClick", "wait 3.5");
		Assert.Equal(GameManager.GameState.Playing, GameManager.CurrentState);
		Assert.Equal("", Screens());
		float before = GameManager.LevelManager.TotalDistance;
		Do("wait 0.2");
		Assert.True(GameManager.LevelManager.TotalDistance > before);
	}

	[Fact]
	public void SpacePausesResumeGoesOnAndTheMainMenuEndsTheRun() {
		StartRun(invincible: true);
		Do("key Space", "wait 1");
		Assert.Equal(GameManager.GameState.Paused, GameManager.CurrentState);
		Assert.Equal("PauseMenu", Screens());
		float distance = GameManager.LevelManager.TotalDistance;
		// A second Space while paused must not resume the run: the distance stays frozen across
		// that second.
		Do("key Space", "wait 1");
		Assert.Equal(distance, GameManager.LevelManager.TotalDistance);

		Do("send GameManager ResumeGame", "wait 1");
		Assert.Equal(GameManager.GameState.Playing, GameManager.CurrentState);
		Assert.Equal("", Screens());

		Do("key Space", "send GameManager OnShowMainMenu", "wait 2");
		Assert.Equal(GameManager.GameState.InMenus, GameManager.CurrentState);
		// Going to the main menu from pause must leave Time.timeScale back at 1 and remove the
		// HUD.
		Assert.Equal(1, Time.timeScale);
		Assert.Equal("MainMenu", Screens());
		Assert.Null(GameObject.Find("HUD"));
	}

	[Fact]
	public void AHeadsetRunUsesTheHeadsetMenusAndBackFromVRReturnsToTheFlatMenu() {
		Do("send GameManager VRToogleButtonClick");
		Assert.NotNull(GameObject.Find("VrOnButton"));
		// VR is switched on before the start, so the pause menu must appear under MenuSystemVR
		// with XR on and no NormalRig.
		Do("send GameManager OnStartGamePressed", "wait 1", "key Space", "wait 1");
		Assert.True(XRSettings.enabled);
		Assert.Null(GameObject.Find("NormalRig"));
		Assert.Equal("PauseMenu", Screens());
		Assert.NotNull(GameObject.Find("MenuSystemVR"));

		Do("send VRBackButton Active", "wait 3");
		Assert.False(XRSettings.enabled);
		Assert.Equal("MainMenu", Screens());
		Assert.True(Player.isInvincible);
	}

	[Fact]
	public void TheStoreAnswersUnpaidUnlessThePaymentGoesThrough() {
		// Unpaid, the upgrade must print "purchase Failed" and leave BuyPro in place. After
		// MarkPaid, the same click unlocks all six flags and removes the buy buttons, and a Launch
		// must still find them set.
		Do("send GameManager GoStore", "wait 1", "send GameManager UpgradeProButtonClick");
		Assert.Contains("purchase Failed", Printed());
		Assert.False(Game.isPro);
		Assert.NotNull(GameObject.Find("BuyPro"));

		SA_Singleton<UM_InAppPurchaseManager>.instance.MarkPaid("Upgrade_Pro_VRTunnelRace");
		Do("send GameManager UpgradeProButtonClick");
		Assert.True(Game.isPro && Game.isNoAds && Game.isUnlockSkylight && Game.isUnlockTheme1 && Game.isUnlockTheme2 && Game.isUnlockTheme3);
		Assert.Null(GameObject.Find("BuyPro"));
		Assert.Null(GameObject.Find("BuyMatrix"));

		Launch();
		Assert.True(Game.isPro && Game.isUnlockTheme2);
	}

	[Fact]
	public void ExitingSettingsAppliesTheTogglesToTheTunnelAndTheSkylight() {
		LevelSection[] sections = ThemeManager.instance.levels;
		// An obstacle material with no texture of its own is left as it is
		sections[0].blocks[1].transform.GetChild(1).GetComponent<Renderer>().sharedMaterial.mainTexture = null;
		// Starting from a row of all-on toggles, this flips Classic1 off and chooses Sky2 before
		// leaving settings.
		Do("send GameManager GoSettingMenu", "wait 1", "toggle Classic1",
			"send SettingMenu TabSkylightClick", "toggle Sky2", "send SettingMenu ExitSetting", "wait 1");
		Assert.Equal(new[] { "Classic0", "Classic0", "Classic2" }, Array.ConvertAll(sections, l => l.overrrideTunnelTexture.name));
		// The newest child of each section is its rebuilt pool, holding every block
		Assert.Equal(new[] { 4, 2, 2 }, Array.ConvertAll(sections, l => l.transform.GetChild(l.transform.childCount - 1).childCount));
		Assert.Equal("Sky2", RenderSettings.skybox.name);
		// Row 0 is the Classic row, with only entry 1 flipped off.
		Assert.Equal(new[] { true, false, true }, Game.IndexThemeStatusGM[0]);
		Assert.Equal("MainMenu", Screens());
	}

	[Fact]
	public void TheThemeBrowserCyclesTheFourLabels() {
		string Label() {
			return GameObject.Find("ThemeStatus").GetComponent<UnityEngine.UI.Text>().text + "/" + GameObject.Find("ThemeStatus2").GetComponent<UnityEngine.UI.Text>().text;
		}
		string[] seen = new string[4];
		for (int i = 0; i < 4; i++) {
			Do("send GameManager RightButtonStatusClick");
			seen[i] = Label();
		}
		// Locked themes show "Locked" in the second label, while Classic leaves it empty.
		Assert.Equal(new[] { "Sci-fi/Locked", "Matrix/Locked", "Soccer/Locked", "Classic/" }, seen);
		// After the Soccer trial starts, one left click from Classic wraps back to Soccer, which
		// now reads "Trial".
		Do("send GameManager ActiveTrialSoccerTheme", "send GameManager LeftButtonStatusClick");
		Assert.Equal("Soccer/Trial", Label());
	}

	[Fact]
	public void AShareGrantsTheScifiTrialAndTheSoccerTrialExpiresAfterItsRuns() {
		// Two share clicks must still leave 5 Sci-fi trial runs and switch the first section to
		// Scifi0.
		Do("send GameManager FacebookShareTrialButtonClick", "send GameManager FacebookShareTrialButtonClick");
		Assert.Equal(5, Game.numberTrialTheme1);
		Assert.Equal("Scifi0", ThemeManager.instance.levels[0].overrrideTunnelTexture.name);

		Do("send GameManager ActiveTrialSoccerTheme");
		Assert.Equal("Soccer0", ThemeManager.instance.levels[0].overrrideTunnelTexture.name);
		StartRun();
		// Five game overs use up the Soccer trial, so the choice falls back to Classic (index 0)
		// with a notice printed.
		for (int i = 0; i < 5; i++)
			GameManager.OnGameOver();
		Assert.Equal(0, Game.IndexThemeTypeChooseGM);
		Assert.Equal("Classic0", ThemeManager.instance.levels[0].overrrideTunnelTexture.name);
		Assert.Contains("Soccer theme expired", Printed());
	}

	[Fact]
	public void MuteSilencesTheGameAndSurvivesARelaunch() {
		Do("send GameManager SoundButtonClick");
		// Printed() empties the buffer here, so only the store visit's output is checked for
		// sound.
		Printed();
		Do("send GameManager GoStore");
		Assert.DoesNotContain("[sound]", Printed());
		Relaunch();
		Assert.DoesNotContain("[sound]", Printed());
		Assert.Equal("SoundOff", GameObject.Find("SoundButton").GetComponent<UnityEngine.UI.Image>().sprite.name);
	}

	[Fact]
	public void TheFifthDeathPromptsForARatingAndRatedStopsThePrompts() {
		// Answer is static and shared by all tests. The finally block puts back REMIND whatever
		// happens.
		MobileNativeRateUs.Answer = MNDialogResult.RATED;
		try {
			StartRun();
			for (int i = 0; i < 10; i++) {
				GameManager.OnGameOver();
				Do("wait 1.6");
				// Only the fifth death (i == 4) may prompt. The 1.6 s wait lets the popup print,
				// and RATED must stop every later prompt.
				Assert.Equal(i == 4, Printed().Contains("[rate popup]"));
			}
			Assert.True(Game.isRateGM);
		} finally {
			MobileNativeRateUs.Answer = MNDialogResult.REMIND;
		}
	}

	[Fact]
	public void ProgressSavedWhenTheAppIsPausedIsThereAtTheNextLaunch() {
		Do("send GameManager VRToogleButtonClick", "send GameManager BuySkylightButtonClick");
		Game.ActiveBuyTheme1();
		// Sci-fi is chosen with one right click. Then Scifi2 is flipped off in its row and Sky1 is
		// picked.
		Do("send GameManager RightButtonStatusClick", "send GameManager GoSettingMenu", "toggle Scifi2",
			"send SettingMenu TabSkylightClick", "toggle Sky1", "send SettingMenu ExitSetting");
		Game.ActiveBuySkylight();
		Game.CreditRewardsGM = 40;
		// The app-pause event is followed by Launch without a quit. So the values checked
		// afterwards must have been saved at the pause.
		Do("pause");
		Launch();
		Assert.True(Game.isVR && Game.isUnlockTheme1 && Game.isUnlockSkylight);
		Assert.Equal(1, Game.IndexThemeTypeChooseGM);
		Assert.Equal(new[] { true, true, false }, Game.IndexThemeStatusGM[1]);
		Assert.Equal(1, Game.IndexSkylightGM);
		Assert.Equal(40, Game.CreditRewardsGM);
		Assert.Equal("Sky1", RenderSettings.skybox.name);
	}
}
