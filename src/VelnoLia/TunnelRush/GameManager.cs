/*
 * Runs the game's life cycle as a singleton MonoBehaviour, moving a GameState through menus, play,
 * pause and death and driving the flat or VR menu system to match. Persistent flags for purchases,
 * theme and skylight choice, credits and rating are loaded from DataManager in Start and written
 * back on pause, quit or a Pro purchase. Play starts through a screen fade whose callback runs
 * OnEnterStateGame, and a death runs GameOver and then, 1.5 seconds later, OnEnterStateDeath. Both
 * of those are wrapped by EnterGameVR or ExitGameVR so the VR mode switch finishes first. Credits,
 * record distance, ads, rate prompts and timed theme trials hang off those transitions.
 */
using VelnoLia.TunnelRush.Messages;
using VelnoLia.TunnelRush.SceneSetup;
using VelnoLia.TunnelRush.Theme;
using UnityEngine;
using UnityEngine.UI;
using VRTunnelRace.Data;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;
using UnityEngine.Advertisements;
using System;
using VelnoLia.SimpleTween;


namespace VelnoLia.TunnelRush
{
    public class GameManager : MonoBehaviour
    {
        public enum GameState { InMenus, Playing, Paused, Dead, }

        /// <summary>
        /// Only these methods change the state: OnEnterStateMenus, OnEnterStateGame,
        /// ContinueWithAdvert, ResumeGame, PauseGame and GameOver, which decide what the Update
        /// checks and the death screen do.
        /// </summary>
        private GameState state;
        private PlayerControl player;
        private LevelManager levelManager;

        public MenuSystemVR menuSystemVR;
        public MenuSystem menuSystem;
        public bool isVR;

        /// <summary>
        /// Counts deaths in this session. It is never saved, so the every-third-death ad and
        /// every-fifth-death rate prompt restart their count after each launch.
        /// </summary>
        private int deadCount;
        /// <summary>
        /// The record as it stood when the run began. It stays fixed during the run, so Update
        /// keeps overwriting RecordDistance once the player passes it.
        /// </summary>
        private float targetDistance;
        /// <summary>
        /// Set when a run starts with no record yet, so the first run ever shows no "NEW RECORD!"
        /// banner.
        /// </summary>
        private bool brokenRecord;
        /// <summary>
        /// Only blocks the Space key from pausing twice. ResumeGame clears it.
        /// </summary>
        private bool isPauseGame;

        /// <summary>
        /// Screen names handed to MenuSystem and MenuSystemVR ShowScreen and HideScreen calls. They
        /// must match the names those systems know.
        /// </summary>
        private string strMainMenu = "MainMenu";
        private string strPauseMenu = "PauseMenu";
        private string strRestartMenu = "RestartMenu";
        private string strStoreMenu = "StoreMenu";

        /// <summary>
        /// Set in Awake. The static accessors below read it, so they are only valid after this
        /// component has awoken.
        /// </summary>
        private static GameManager instance;

        public bool isPro;
        public bool isNoAds;
        public bool isUnlockTheme1;
        public bool isUnlockTheme2;
        public bool isUnlockTheme3;
        public bool isUnlockSkylight;

        /// <summary>
        /// How many trial uses the Sci-fi theme (index 1) and the Soccer theme (index 3) have left.
        /// Start zeroes both, so trials never carry over to the next launch.
        /// </summary>
        public int numberTrialTheme1;
        public int numberTrialTheme3;
        /// <summary>
        /// The rewarded-video placement used by the revive button, the death-screen readiness check
        /// and the trial-by-video button.
        /// </summary>
        private string zoneId = "rewardedVideo";

        public int IndexThemeTypeChooseGM;
        /// <summary>
        /// Per-theme status lists taken straight from the loaded Data and handed back to it on
        /// save. ThemeManager.SetThemeWithIndex receives the same list.
        /// </summary>
        public List<List<bool>> IndexThemeStatusGM;

        public int IndexSkylightGM;

        /// <summary>
        /// Running credit balance that is persisted. CurrentCredit holds only the credits from the
        /// current run and is zeroed when a run starts.
        /// </summary>
        public int CreditRewardsGM;
        public int CurrentCredit;
        public bool isRateGM;

        /// <summary>
        /// Element 0 must carry an Image and element 1 a Text. Their alpha is set to show whether a
        /// rewarded video can be played.
        /// </summary>
        public GameObject[] RewardButtons;
        private bool isReady;

        public bool isShowingUnityAds;

        public GameObject UpgradeProWhenGOV;
        public GameObject RewardUnityAdsGOV;

        public Text CreditTextUI;
        public Text CreditTextUIVRLeft;
        public Text CreditTextUIVRRight;

        public GameObject VrOnButton;
        public GameObject VrOffButton;

        private string zondeIDVideo = "video";

        public StoreMenu2 Store;

        /// <summary>
        /// Trial uses granted per share or watched video. For example, ActiveTrialSoccerTheme
        /// raises numberTrialTheme3 from 0 to 5.
        /// </summary>
        private int timeTrial = 5;

        string sharecontent;
        char hashtagChar = '#';
        public Texture2D image;


        /// <summary>
        /// Limit each share-for-trial button to one reward per session. These fields are not saved.
        /// </summary>
        private bool isFbShare;
        private bool isTwitterShare;

        public FacebookController fbController;

        private string urlRateIOS = "https://itunes.apple.com/app/id0000000000";
        private string urlRateAndroid = "market://details?id=com.example.tunnelrace";

        static public GameManager Instance { get { return instance; } }
        /// <summary>
        /// Unity's overloaded bool check makes these return null while no GameManager exists.
        /// CurrentState has no such check and needs the instance to be set.
        /// </summary>
        static public PlayerControl Player { get { return instance ? instance.player : null; } }
        static public LevelManager LevelManager { get { return instance ? instance.levelManager : null; } }
        static public MenuSystem MenuSystem { get { return instance ? instance.menuSystem : null; } }

        static public GameState CurrentState { get { return instance.state; } }

        /// <summary>
        /// Stored in PlayerPrefs under "RecordDistance". It is written immediately on every set,
        /// separately from the DataManager save.
        /// </summary>
        static public float RecordDistance
        {
            get { return PlayerPrefs.GetFloat("RecordDistance", 0f); }
            set { PlayerPrefs.SetFloat("RecordDistance", value); }
        }

        public bool IsDead() { return state == GameState.Dead; }
        public bool IsInMenu() { return state == GameState.InMenus; }


        /// <summary>
        /// Awake runs before any Start, so other components can reach the instance and its player
        /// and level manager from their own Start.
        /// </summary>
        private void Awake()
        {
            instance = this;
            player = FindObjectOfType<PlayerControl>();
            levelManager = FindObjectOfType<LevelManager>();
        }

        /// <summary>
        /// LoadData must come first, because the VR buttons, theme, skylight and ad preload below
        /// all read the fields it fills. The interstitial ad is only preloaded when neither Pro nor
        /// No Ads was bought.
        /// </summary>
        void Start()
        {
            Application.targetFrameRate = 60;
            InAppPurchaseController.Instance();
            LoadData();
            CheckVRStatus();

            CheckThemeStatus();
            CheckSkylightStatus();

            UpdateSoundStatus();

            // Trials are reset here, after LoadData, so a Soccer or Sci-fi choice saved while on
            // trial was already dropped back to Classic by LoadData.
            numberTrialTheme1 = 0;
            numberTrialTheme3 = 0;

            if (!isPro && !isNoAds)
            {
                AdmobController.Instance().LoadFullAd(null, null);
            }

            deadCount = 0;

            // start status theme main menu
            indexStatusThemeMain = IndexThemeTypeChooseGM;
            LoadDataStatusTheme(indexStatusThemeMain);
            OnEnterStateMenus();

            LoadDataStatusTheme(IndexThemeTypeChooseGM);
        }

        /// <summary>
        /// Copies the persisted Data into the public fields. If Pro was bought, it calls
        /// ActiveUpgradePro, which sets every unlock, saves immediately and needs Store to be
        /// assigned. A saved choice of theme 1 or 3 that is not bought falls back to 0 (Classic),
        /// since trials are not persisted.
        /// </summary>
        public void LoadData()
        {
            Debug.Log("LoadData");
            Data data = DataManager.Instance().LoadData();

            isVR = data.isVRData;
            isPro = data.isBoughtPro;
            isNoAds = data.isBoughtNoAds;
            isUnlockTheme1 = data.isBoughtTheme1;
            isUnlockTheme2 = data.isBoughtTheme2;
            isUnlockTheme3 = data.isBoughtTheme3;

            IndexThemeTypeChooseGM = data.IndexThemeTypeChoose;
            IndexThemeStatusGM = data.IndexThemeStatus;

            isUnlockSkylight = data.isBoughtSkylight;
            IndexSkylightGM = data.IndexSkylight;

            CreditRewardsGM = data.CreditRewards;
            isRateGM = data.isRate;

            if (isPro)
            {
                ActiveUpgradePro();
            }

            if (!isUnlockTheme1 && IndexThemeTypeChooseGM == 1)
            {
                IndexThemeTypeChooseGM = 0;
            }

            if(!isUnlockTheme3 && IndexThemeTypeChooseGM == 3)
            {
                IndexThemeTypeChooseGM = 0;
            }
        }

        /// <summary>
        /// Builds a fresh Data from the current fields and hands it to DataManager. Any field not
        /// listed here is not saved, and unlocks earned in GameOver only reach disk when this runs.
        /// </summary>
        public void SaveData()
        {
            Debug.Log("SaveData");
			
            Data data = new Data()
            {
                isVRData = isVR,
                isBoughtPro = isPro,
                isBoughtNoAds = isNoAds,
                isBoughtTheme1 = isUnlockTheme1,
                isBoughtTheme2 = isUnlockTheme2,
                isBoughtTheme3 = isUnlockTheme3,

				
                isBoughtSkylight = isUnlockSkylight,

                IndexThemeTypeChoose = IndexThemeTypeChooseGM,
                IndexThemeStatus = IndexThemeStatusGM,

                IndexSkylight = IndexSkylightGM,

                CreditRewards = CreditRewardsGM,
                isRate = isRateGM
            };
            DataManager.Instance().SaveData(data);
        }

        protected void OnApplicationQuit()
        {
            Debug.Log("OnApplicationQuit");
            SaveData();
        }

        /// <summary>
        /// Saves only when the app goes to the background (pause true), not when it comes back.
        /// </summary>
        protected void OnApplicationPause(bool pause)
        {
            if (pause)
            {
                Debug.Log("OnApplicationPause: " + pause);
                SaveData();
            }
        }

        /// <summary>
        /// Syncs the two VR toggle buttons to the loaded isVR. Exactly one of them is active.
        /// </summary>
        public void CheckVRStatus()
        {
            if (isVR)
            {
                VrOnButton.SetActive(true);
                VrOffButton.SetActive(false);
            }
            else {
                VrOnButton.SetActive(false);
                VrOffButton.SetActive(true);
            }
        }

        public void CheckThemeStatus()
        {

            ThemeManager.instance.SetThemeWithIndex(IndexThemeTypeChooseGM, IndexThemeStatusGM);
        }

        public void CheckSkylightStatus()
        {
            SkylightManager.instance.SetSkylightWithIndex(IndexSkylightGM);
        }

        /// <summary>
        /// The menu setup runs inside ExitGameVR's callback, so the level reset, the InMenus state
        /// and the menu music happen only after the switch back to normal display completes.
        /// </summary>
        void OnEnterStateMenus()
        {
            ExitGameVR(() =>
            {
                menuSystem.ShowScreen(strMainMenu, 0.5f);

                Debug.Log("OnEnterStateMenus");
                levelManager.Reset();
                state = GameState.InMenus;
                SoundManager.PlayMusic("IntroLoop");
                menuSystem.ScreenFaderFadeOut(1f);
            });
        }


        /// <summary>
        /// Runs after EnterGameVR has switched the display, or at once when no switch is needed. It
        /// resets the player, takes a snapshot of the record into targetDistance, zeroes the run's
        /// credits and sets Playing. The flat HUD is only shown outside VR.
        /// </summary>
        void OnEnterStateGame()
        {
            EnterGameVR(() =>
            {
                if (!isVR)
                {
                    menuSystem.HUD.Show();
                }
                player.Reset();
                targetDistance = RecordDistance;
                brokenRecord = false;
                if (targetDistance == 0f) brokenRecord = true;
                CurrentCredit = 0;
                levelManager.StartGame();
                state = GameState.Playing;
                SoundManager.PlayMusic("GameLoop");

                if (isVR)
                {
                    menuSystemVR.ScreenFaderFadeOut(0.4f);
                    ShowInfo("VR Mode");
                }
                else {
                    menuSystem.ScreenFaderFadeOut(0.4f);
					ShowInfo("Normal Mode");
                }

                // Keeps the screen from dimming during play.
                Screen.sleepTimeout = SleepTimeout.NeverSleep;

            });
        }

        /// <summary>
        /// ResumeGame restores Time.timeScale to 1 and sets Playing before the restart. Because the
        /// state is then not InMenus, OnStartGamePressed takes its VR or flat branch instead of the
        /// menu branch.
        /// </summary>
        public void RestartGame()
        {
            ResumeGame();
            OnStartGamePressed();
        }


        #region Unity Ads
        /// <summary>
        /// Completion handler for the revive video. It only revives if the player is still Dead
        /// when the video finishes.
        /// </summary>
        private void OnFinishedVideoStore()
        {
            isShowingUnityAds = false;
            if (CurrentState == GameState.Dead)
            {
                ContinueWithAdvert();
            }
        }

        /// <summary>
        /// Revives in place without going through OnEnterStateGame. CurrentCredit and
        /// targetDistance keep their values, which lets GameOver pay only the difference on the
        /// next death. Music paused by GameOver resumes here.
        /// </summary>
        public void ContinueWithAdvert()
        {
            player.Revive();
            if (isVR)
            {
                menuSystemVR.ExitAll(0.5f);
            }
            else
            {
                menuSystem.ExitAll(0.5f);
                menuSystem.HUD.Show();
            }
            SoundManager.UnpauseMusic();
            state = GameState.Playing;
        }


        public void ContinueWithVideoAdsButtonClick()
        {
            UnityAdsHelper.ShowAd(zoneId, OnFinishedVideoStore);
            isShowingUnityAds = true;
        }

        #endregion


        /// <summary>
        /// Runs 1.5 seconds after GameOver through Invoke. It returns at once if the player has
        /// already gone back to the menus. On the flat screen, Pro players always get the
        /// rewarded-video panel, dimmed to alpha 0.3 when no video is ready. Other players get the
        /// upgrade panel on a coin flip, or when no video is ready.
        /// </summary>
        void OnEnterStateDeath()
        {
            if (state == GameState.InMenus) return;
            if (!isVR)
            {
                if (isPro)
                {
                    UpgradeProWhenGOV.SetActive(false);
                    RewardUnityAdsGOV.SetActive(true);
                    if (UnityAdsHelper.IsReady(zoneId))
                    {
                        Color tempColor = RewardButtons[0].GetComponent<Image>().color;
                        tempColor.a = 1f;
                        RewardButtons[0].GetComponent<Image>().color = tempColor;
                        RewardButtons[1].GetComponent<Text>().color = tempColor;
                    }
                    else
                    {
                        Color tempColor = RewardButtons[0].GetComponent<Image>().color;
                        tempColor.a = 0.3f;
                        RewardButtons[0].GetComponent<Image>().color = tempColor;
                        RewardButtons[1].GetComponent<Text>().color = tempColor;
                    }
                }
                else if (!isPro)
                {
                    // 50% pro when, 50% ads reward
                    if (UnityEngine.Random.value < 0.5f)
                    {
                        UpgradeProWhenGOV.SetActive(true);
                        RewardUnityAdsGOV.SetActive(false);
                    }
                    else
                    {
                        if (UnityAdsHelper.IsReady(zoneId))
                        {
                            UpgradeProWhenGOV.SetActive(false);
                            RewardUnityAdsGOV.SetActive(true);

                            Color tempColor = RewardButtons[0].GetComponent<Image>().color;
                            tempColor.a = 1f;
                            RewardButtons[0].GetComponent<Image>().color = tempColor;
                            RewardButtons[1].GetComponent<Text>().color = tempColor;
                        }
                        else
                        {
                            UpgradeProWhenGOV.SetActive(true);
                            RewardUnityAdsGOV.SetActive(false);
                        }
                    }
                }
                else
                {
                    if (UnityAdsHelper.IsReady(zoneId))
                    {
                        UpgradeProWhenGOV.SetActive(false);
                        RewardUnityAdsGOV.SetActive(true);

                        Color tempColor = RewardButtons[0].GetComponent<Image>().color;
                        tempColor.a = 1f;
                        RewardButtons[0].GetComponent<Image>().color = tempColor;
                        RewardButtons[1].GetComponent<Text>().color = tempColor;
                    }
                    else
                    {
                        Color tempColor = RewardButtons[0].GetComponent<Image>().color;
                        tempColor.a = 0.3f;
                        RewardButtons[0].GetComponent<Image>().color = tempColor;
                        RewardButtons[1].GetComponent<Text>().color = tempColor;
                    }
                }
            }

            // Ads and rate prompts are only shown on the flat screen. For example, on death 15 a
            // full-screen ad is requested and, if the game is not yet rated, the rate popup opens
            // too.
            deadCount++;

            if (isVR)
            {
                menuSystemVR.ShowScreen(strRestartMenu);
            }
            else {
                menuSystem.ShowScreen(strRestartMenu);
                if (deadCount % 3 == 0)
                {
                    ShowFullAds();
                }

                if (deadCount % 5 == 0 && !isRateGM)
                {
                    ShowRatePopup();
                }
            }
        }

        /// <summary>
        /// Leaving from pause calls ResumeGame first, so time runs again and the pause screen is
        /// hidden. The state stays Playing until the fade callback runs OnEnterStateMenus.
        /// </summary>
        public void OnShowMainMenu()
        {
            if (state == GameState.Paused)
            {
                ResumeGame();

                if (isVR)
                {
                    menuSystemVR.HideHUD();
                }
                else
                {
                    menuSystem.HUD.Hide();
                }
            }

            SoundManager.PlaySfx("ButtonPress");
            if (isVR)
            {
                menuSystemVR.ExitAll(0.5f);
                menuSystemVR.ScreenFaderFadeIn(0.8f, () => { OnEnterStateMenus(); });
            }
            else
            {
                menuSystem.ExitAll(0.5f);
                menuSystem.ScreenFaderFadeIn(0.8f, () => { OnEnterStateMenus(); });
            }


            // check trial
            CheckDone1timeTrial();
            LoadDataStatusTheme(IndexThemeTypeChooseGM, false);
        }

        /// <summary>
        /// From the menus, the flat menu system always runs the fade, because the VR switch happens
        /// later inside EnterGameVR. After a death or pause, the fade goes through the system for
        /// the current mode.
        /// </summary>
        public void OnStartGamePressed()
        {
            SoundManager.PlaySfx("ButtonPress");
            
            if (IsInMenu())
            {
                menuSystem.ExitAll(0.5f);
                menuSystem.ScreenFaderFadeIn(0.8f, () => { OnEnterStateGame(); });
            }
            else if (isVR)
            {
                Debug.Log("menuSystemVR startGame");
                menuSystemVR.ExitAll(0.5f);
                menuSystemVR.ScreenFaderFadeIn(0.8f, () => { OnEnterStateGame(); });
            }
            else
            {
                Debug.Log("menuSystem startGame");
                menuSystem.ExitAll(0.5f);
                menuSystem.ScreenFaderFadeIn(0.8f, () => { OnEnterStateGame(); });
            }
        }

        /// <summary>
        /// The record is raised here as well as in Update, so the last frame's distance is kept.
        /// The death screen is delayed 1.5 seconds by Invoke, and BackFromVR cancels that with
        /// CancelInvoke.
        /// </summary>
        public void GameOver()
        {
            if (levelManager.TotalDistance > RecordDistance)
            {
                RecordDistance = levelManager.TotalDistance;
            }

            state = GameState.Dead;
            if (isVR)
            {
                menuSystemVR.HideHUD();
            }
            else
            {
                menuSystem.HUD.Hide();
            }
            SoundManager.PauseMusic(0.2f);

            Invoke("OnEnterStateDeath", 1.5f);

            // check trial
            CheckDone1timeTrial();

            // The credits earned this run are shown, and the part that a game over before a revive
            // has not already paid is added to the running total that SaveData persists.
            int paidThisRun = CurrentCredit;
            CurrentCredit = GetCreditRewardWhenGameOver();
            Debug.Log("CurrentCredit: " + CurrentCredit);

            CreditRewardsGM += CurrentCredit - paidThisRun;

            if (isVR)
            {
                CreditTextUIVRLeft.text = "+" + CurrentCredit;
                CreditTextUIVRRight.text = "+" + CurrentCredit;
            }
            else
            {
                CreditTextUI.text = "+" + CurrentCredit;
            }

            // Reaching the record thresholds unlocks the skylight past 5500 and the Sci-fi theme
            // past 6500. Each message is shown once, because the unlock flag blocks repeats. The
            // flags are only persisted at the next SaveData.
            if (RecordDistance > 5500 && !isUnlockSkylight)
            {
                ActiveBuySkylight();
                if (!isVR)
                {
                    new MobileNativeMessage("Unlocked", "Congratulations, Skylight Unlocked.");
                }
            }

            if (RecordDistance > 6500 && !isUnlockTheme1)
            {
                ActiveBuyTheme1();
                if (!isVR)
                {
                    new MobileNativeMessage("Unlocked", "Congratulations, Sci-Fi Unlocked.");
                }
            }
        }

        /// <summary>
        /// When ExitAll
        /// </summary>
        public void ShowAdsWhenExit()
        {
            ShowFullAds();
        }

        /// <summary>
        /// Each full 2000-unit segment i pays (i+1)·50, and the partial segment pays the next rate
        /// in proportion. For example, 5000 gives 50 + 100 for two segments plus 3·50·(1000/2000) =
        /// 75, so 225. Any distance under 2000 pays at most 50·d/2000, and 0 pays 0.
        /// </summary>
        private int GetCreditRewardWhenGameOver()
        {
            int distance = (int)levelManager.TotalDistance;
            int creditStepPerKM = 50;
            int kmStep = 2000;
            int totalCredit = 0;
            int numberOfChestPart = distance / kmStep;
            int numberOfRemainPart = distance % kmStep;
            if (numberOfChestPart > 0)
            {
                for (int i = 0; i < numberOfChestPart; i++)
                {
                    totalCredit += (i + 1) * creditStepPerKM;
                }
            }

            float percentRemain = (float)numberOfRemainPart / kmStep;
            totalCredit += (int)((numberOfChestPart + 1) * creditStepPerKM * percentRemain);

            return totalCredit;
        }

        /// <summary>
        /// Only pauses from Playing, which also makes repeated Escape presses harmless. A timeScale
        /// of 0 freezes time-scaled movement until ResumeGame sets it back to 1.
        /// </summary>
        public void PauseGame()
        {
            if (state != GameState.Playing) return;

            Time.timeScale = 0f;
            state = GameState.Paused;
            SoundManager.PlaySfx("Pause");
            SoundManager.PauseMusic(0.5f);
            if (isVR)
            {
                menuSystemVR.ShowScreenSimple(strPauseMenu, 0.3f);
            }
            else {
                menuSystem.ShowScreenSimple(strPauseMenu, 0.3f);
            }
        }

        /// <summary>
        /// Sets Playing and timeScale 1 without checking the current state, and is also called on
        /// the way out of pause to menus and to restart.
        /// </summary>
        public void ResumeGame()
        {
            Time.timeScale = 1f;
            state = GameState.Playing;
            SoundManager.PlaySfx("Pause");
            SoundManager.UnpauseMusic();

            isPauseGame = false;

            if (isVR)
            {
                menuSystemVR.HideScreenSimple(strPauseMenu, 0.3f);
            }
            else
            {
                menuSystem.HideScreenSimple(strPauseMenu, 0.3f);
            }
        }

        /// <summary>
        /// The static entry points use the instance without a null check, so they must only be
        /// called while a GameManager exists. They send the call to the VR or flat menu system
        /// according to isVR.
        /// </summary>
        static public void OnGameOver()
        {
            instance.GameOver();
        }

        static public void ShowInfo(string msg)
        {
            if (instance.isVR)
            {
                instance.menuSystemVR.ShowMessage(msg);
            }
            else
            {
                instance.menuSystem.ShowMessage(msg);
            }
        }

        static public void FlashScreen(float fadeTime = 0.5f)
        {
            if (instance.isVR)
            {
                instance.menuSystemVR.FlashScreen(fadeTime);
            }
            else
            {
                instance.menuSystem.FlashScreen(fadeTime);
            }
        }

        /// <summary>
        /// Checks the record and the pause keys only while Playing. Once distance passes
        /// targetDistance, RecordDistance is written to PlayerPrefs every frame, while the banner
        /// and HUD effect fire only once per run.
        /// </summary>
        void Update()
        {
            if (state == GameState.Playing)
            {
                // check high score
                if (levelManager.TotalDistance > targetDistance)
                {
                    if (!brokenRecord)
                    {
                        ShowInfo("NEW RECORD!");
                        if (isVR)
                        {
                            menuSystemVR.OnNewRecordHUD();
                        }
                        else
                        {
                            menuSystem.HUD.OnNewRecord();
                        }
                        brokenRecord = true;
                    }
                    RecordDistance = levelManager.TotalDistance;
                }

                // key pause game
                if (Input.GetKeyUp(KeyCode.Space))
                {
                    if (!isPauseGame)
                    {
                        isPauseGame = true;
                        PauseGame();
                    }
                }

                if (Input.GetKeyUp(KeyCode.Escape))
                {
                    isPauseGame = true;
                    PauseGame();
                }
            }
        }

        /// <summary>
        /// Only a start from the menus with VR on switches the display to VR, and it makes the
        /// player vulnerable before switching. A restart or any start with VR off runs the callback
        /// immediately.
        /// </summary>
        public void EnterGameVR(SetToModeVR.NormalDelegate callback)
        {
            if (state != GameState.InMenus)
            {
                callback();
                return;
            }

            if (!isVR)
            {
                callback();
                return;
            }

            player.isInvincible = false;

            SetToModeVR.Instance().SwitchToVR(callback);
        }

        /// <summary>
        /// Always asks for the normal display, even when VR is off, and runs the callback once
        /// SetToModeVR finishes.
        /// </summary>
        public void ExitGameVR(SetToModeVR.NormalDelegate callback)
        {
            SetToModeVR.Instance().SwitchToNormal(callback);
        }

        /// <summary>
        /// Makes the player invincible, turns off every AutoClickButton in the scene and cancels a
        /// pending delayed OnEnterStateDeath before going back to the menu.
        /// </summary>
        public void BackFromVR()
        {
            player.isInvincible = true;

            var autoClickButtons = FindObjectsOfType<AutoClickButton>();
            for (int i = 0; i < autoClickButtons.Length; i++)
            {
                autoClickButtons[i].DeActive();
            }

            CancelInvoke();
            OnShowMainMenu();
        }

        /// <summary>
        /// Flips the mode flag and the two buttons together. The new mode is only persisted at the
        /// next SaveData and takes effect at the next EnterGameVR.
        /// </summary>
        public void VRToogleButtonClick()
        {
            if (isVR)
            {
                isVR = false;

                VrOnButton.SetActive(false);
                VrOffButton.SetActive(true);
            }
            else
            {
                isVR = true;

                VrOnButton.SetActive(true);
                VrOffButton.SetActive(false);
            }
        }

        /// <summary>
        /// The VR store screen is used only after a death in VR. Every other case opens the flat
        /// store screen.
        /// </summary>
        public void GoStore()
        {
            Debug.Log("Go Store");
            SoundManager.PlaySfx("ButtonPress");
            if (isVR && state == GameState.Dead)
            {
                menuSystemVR.ShowScreen(strStoreMenu);
            }
            else
            {
                menuSystem.ShowScreen(strStoreMenu);
            }
        }

        #region iap
        public void UpgradeProButtonClick()
        {
            InAppPurchaseController.Instance().BuyGoProButtonClick();
        }

        public void NoAdsButtonClick()
        {
            InAppPurchaseController.Instance().BuyNoAdsButtonClick();
        }

        public void BuySkylightButtonClick()
        {
            InAppPurchaseController.Instance().BuySkylightButtonClick();
        }

        public void BuyTheme1ButtonClick()
        {
            InAppPurchaseController.Instance().BuyTheme1ButtonClick();
        }

        public void BuyTheme2ButtonClick()
        {
            InAppPurchaseController.Instance().BuyTheme2ButtonClick();
        }

        /// <summary>
        /// Pro grants No Ads, the skylight and all three themes, then saves at once. Each Active
        /// call below also reloads Store, so Store must be assigned before any of them runs.
        /// </summary>
        public void ActiveUpgradePro()
        {
            Debug.Log("ActiveUpgradePro");

            isPro = true;

            ActiveNoads();
            ActiveBuySkylight();
            ActiveBuyTheme1();
            ActiveBuyTheme2();
            ActiveBuyTheme3();
            SaveData();

            Store.ReloadData();
        }

        public void ActiveNoads()
        {
            Debug.Log("ActiveNoads");
            isNoAds = true;
            Store.ReloadData();
        }

        public void ActiveBuySkylight()
        {
            Debug.Log("ActiveBuySkylight");
            isUnlockSkylight = true;
            Store.ReloadData();
        }

        public void ActiveBuyTheme1()
        {
            Debug.Log("ActiveBuyTheme1");
            isUnlockTheme1 = true;
            Store.ReloadData();
        }

        public void ActiveBuyTheme2()
        {
            Debug.Log("ActiveBuyTheme2");
            isUnlockTheme2 = true;
            Store.ReloadData();
        }

        public void ActiveBuyTheme3()
        {
            Debug.Log("ActiveBuyTheme3");
            isUnlockTheme3 = true;
            Store.ReloadData();
        }
        #endregion

        #region Trial Theme
        /// <summary>
        /// The theme trial is granted when the share button is pressed, before any share result is
        /// known, and only once per session.
        /// </summary>
        public void FacebookShareTrialButtonClick()
        {
            if (!isFbShare)
            {
                isFbShare = true;
                fbController.FBShareButtonClick();
                numberTrialTheme1 += timeTrial;
                ChooseTheme1Trial();
            }
        }

        public void TwitterShareTrialButtonClick()
        {
            if (!isTwitterShare)
            {
                isTwitterShare = true;

                sharecontent = "Feeling hypnotized with this VR game, so extraordinary theme. Great! " + hashtagChar + "VR " + hashtagChar + "VRGames " + hashtagChar + "VRTunnelRace";
                UM_ShareUtility.TwitterShare(sharecontent, image);

                numberTrialTheme1 += timeTrial;
                ChooseTheme1Trial();
            }
        }

        /// <summary>
        /// Does nothing when no rewarded video is ready. Trial uses are added only in the
        /// completion handler.
        /// </summary>
        public void WatchVideoAdsTrialButtonClick()
        {
            if (UnityAdsHelper.IsReady(zoneId))
            {
                UnityAdsHelper.ShowAd(zoneId, OnFinishVideoAdsTrial);
            }
        }

        private void OnFinishVideoAdsTrial()
        {
            numberTrialTheme1 += timeTrial;
            ChooseTheme1Trial();
        }

        /// <summary>
        /// These three each pick a theme in ThemeManager, read its index back from the toggles and
        /// save ThemeManager's data. They do not touch IndexThemeTypeChooseGM.
        /// </summary>
        public void ChooseTheme1Trial() {
            ThemeManager.instance.ChooseTheme1();
            ThemeManager.instance.GetIndexFromToogle();
            ThemeManager.instance.SaveData();
        }

        public void ChooseTheme3Trial()
        {
            ThemeManager.instance.ChooseTheme3();
            ThemeManager.instance.GetIndexFromToogle();
            ThemeManager.instance.SaveData();
        }

        public void ChooseThemeDefaultWhenExpiredTrial()
        {
            ThemeManager.instance.ChooseThemeDefault();
            ThemeManager.instance.GetIndexFromToogle();
            ThemeManager.instance.SaveData();
        }

        /// <summary>
        /// Counts down one Soccer trial use while the held choice is theme 3 and it is not bought.
        /// When the count drops from 1 to 0, the theme reverts to default and an expiry message
        /// shows. A count already at 0 is left alone.
        /// </summary>
        public void CheckDone1timeTrial()
        {
            Debug.Log("CheckDone1timeTrial");
            if(IndexThemeTypeChooseGM == 3 && !isUnlockTheme3)
            {

                if (numberTrialTheme3 > 0)
                {
                    numberTrialTheme3--;
                    if(numberTrialTheme3 == 0)
                    {
                        ChooseThemeDefaultWhenExpiredTrial();
                        new MobileNativeMessage("Expired", "Soccer theme expired, watch video to extend.");
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// The single gate for interstitial ads. Buying Pro or No Ads stops them here.
        /// </summary>
        public void ShowFullAds()
        {
            if (!isPro && !isNoAds)
            {
                AdmobController.Instance().ShowFullAd();
            }
        }

        public void GoSettingMenu()
        {
            SoundManager.PlaySfx("ButtonPress");
            menuSystem.ShowScreen("SettingMenu");
        }

        public Image SoundGO;
        public Sprite SoundOnImg;
        public Sprite SoundOffImg;

        /// <summary>
        /// Sets the icon from SoundManager's mute state. SoundButtonClick flips that state and the
        /// icon together.
        /// </summary>
        public void UpdateSoundStatus()
        {
            if (SoundManager.CheckisMute())
            {
                SoundGO.sprite = SoundOffImg;
            }
            else
            {
                SoundGO.sprite = SoundOnImg;
            }
        }

        public void SoundButtonClick()
        {
            if (SoundManager.CheckisMute())
            {
                SoundManager.SetUnMute();
                SoundGO.sprite = SoundOnImg;
            }
            else
            {
                SoundManager.SetMute();
                SoundGO.sprite = SoundOffImg;
            }
        }

        public void RestoreButtonClick()
        {
            InAppPurchaseController.Instance().RestoreButtonOnClick();
        }

        #region Rate
        /// <summary>
        /// Always opens the Android store address, whichever platform is running.
        /// </summary>
        public void RateButtonClick()
        {
            Application.OpenURL(urlRateAndroid);
        }
        #endregion

        #region Status
        private int indexStatusThemeMain;
        public Text statusThemeMainText;
        public Text statusThemeMainText2;

        private string classicSTR = "Classic";
        private string scifiSTR = "Sci-fi";
        private string matrixSTR = "Matrix";
        private string soccerSTR = "Soccer";
        private string lockSTR = "Locked";
        private string trialSTR = "Trial";

        /// <summary>
        /// Adds five Soccer uses, switches ThemeManager to theme 3 and refreshes the status labels
        /// for the held choice.
        /// </summary>
        public void ActiveTrialSoccerTheme()
        {
            numberTrialTheme3 += timeTrial;
            ChooseTheme3Trial();
            LoadDataStatusTheme(IndexThemeTypeChooseGM);
        }

        /// <summary>
        /// Sets the theme name and clears the second label, then marks the theme Locked or Trial
        /// when it applies. A theme is applied in ThemeManager only when it is usable and
        /// isRefreshTheme is true, so false just redraws the labels. An index outside 0–3 only
        /// clears the second label.
        /// </summary>
        public void LoadDataStatusTheme(int index, bool isRefreshTheme = true)
        {
            statusThemeMainText2.text = string.Empty;
            switch (index)
            {
                case 0:
                    statusThemeMainText.text = classicSTR;
                    if (isRefreshTheme)
                    {
                        ThemeManager.instance.ChooseThemeDefault();
                        ThemeManager.instance.GetIndexFromToogle();
                        ThemeManager.instance.SaveData();
                    } 
                    break;
                case 1:
                    statusThemeMainText.text = scifiSTR;
                    if (isUnlockTheme1)
                    {
                        if (isRefreshTheme)
                        {
                            ThemeManager.instance.ChooseTheme1();
                            ThemeManager.instance.GetIndexFromToogle();
                            ThemeManager.instance.SaveData();
                        } 
                    }
                    else
                    {
                        statusThemeMainText2.text = lockSTR;
                    }
                    break;
                case 2:
                    statusThemeMainText.text = matrixSTR;
                    if (isUnlockTheme2)
                    {
                        if (isRefreshTheme)
                        {
                            ThemeManager.instance.ChooseTheme2();
                            ThemeManager.instance.GetIndexFromToogle();
                            ThemeManager.instance.SaveData();
                        } 
                    }
                    else
                    {
                        statusThemeMainText2.text = lockSTR;
                    }
                    break;
                case 3:
                    statusThemeMainText.text = soccerSTR;

                    if (isUnlockTheme3)
                    {
                        if (isRefreshTheme)
                        {
                            ThemeManager.instance.ChooseTheme3();
                            ThemeManager.instance.GetIndexFromToogle();
                            ThemeManager.instance.SaveData();
                        } 
                    }
                    else
                    {
                        // An unbought Soccer theme stays usable while trial uses remain.
                        if(numberTrialTheme3 > 0)
                        {
                            statusThemeMainText2.text = trialSTR;
                            if (isRefreshTheme)
                            {
                                ThemeManager.instance.ChooseTheme3();
                                ThemeManager.instance.GetIndexFromToogle();
                                ThemeManager.instance.SaveData();
                            }
                        }
                        else
                        {
                            statusThemeMainText2.text = lockSTR;
                        }
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Cycles the browsed index through 0–3, wrapping 3 to 0 here and 0 to 3 on the left. Every
        /// step re-applies a usable theme.
        /// </summary>
        public void RightButtonStatusClick()
        {
            indexStatusThemeMain++;
            if (indexStatusThemeMain > 3)
            {
                indexStatusThemeMain = 0;
            }
            LoadDataStatusTheme(indexStatusThemeMain);
        }

        public void LeftButtonStatusClick()
        {
            indexStatusThemeMain--;
            if (indexStatusThemeMain < 0)
            {
                indexStatusThemeMain = 3;
            }
            LoadDataStatusTheme(indexStatusThemeMain);
        }

        #endregion

        #region Rate
        /// <summary>
        /// Shown from OnEnterStateDeath on every fifth flat-screen death until the player rates.
        /// </summary>
        private void ShowRatePopup()
        {
            MobileNativeRateUs rate = new MobileNativeRateUs("Like this game?", "Please rate to support future updates!");
            rate.SetAppleId(urlRateIOS);
            rate.SetAndroidAppUrl(urlRateAndroid);
            rate.OnComplete += OnRatePopUpClose;
            rate.Start();
        }

        /// <summary>
        /// Only RATED stops later prompts. REMIND and DECLINED leave isRateGM false, and the flag
        /// is persisted at the next SaveData.
        /// </summary>
        void OnRatePopUpClose(MNDialogResult result)
        {
            switch (result)
            {
                case MNDialogResult.RATED:
                    isRateGM = true;
                    break;
                case MNDialogResult.REMIND:
                    break;
                case MNDialogResult.DECLINED:
                    break;
            }
        }
        #endregion
    }
}
