/*
 * Runs one level in the game scene, and other scripts reach it through the static data field.
 * Start opens the tutorial start panel for levels 1 to 3, turns on the game UI, marks the state
 * InGame and runs time at 1.5. Level_Complete, Level_Fail and Complete end a round: each shows a
 * panel, stops play and saves IO settings, and the first two also keep pass and fail streaks on
 * GameManager. Navigation methods set GameManager flags that MenuController reads in the menu
 * scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class GameController : MonoBehaviour
{
    public static GameController data;
    public GameObject GameUI;
    public GameObject PanelPause;
    public GameObject PanelComplete;
    public GameObject DebugButtonsPanel;
    public Shooter shooter;
    public bool isPlaying;
    public State gameState;
    public Slider sensivitySlider;
    public bool fpvMode;
    public RectTransform canvasRect;
    /// <summary>
    /// Stays 0 until the first Level_Complete of this scene load sets it to 1. Only a scene reload
    /// resets it, so coins and unlocks are granted at most once per load.
    /// </summary>
    int counter_c = 0;
    public Text Player_Name;
    public Text Good_Job_Text;
    public GameObject Panel_Success, Panel_Fail;
    public GameObject RatePanel;

    private void Awake()
    {
        data = this;
    }

    void Start()
    {
        gameState = State.StartUp;
        GameUI.SetActive(false);
        PanelPause.SetActive(false);
        PanelComplete.SetActive(false);
        // Only levels 1, 2 and 3 get the tutorial start panel, sent as a message to this object
        // and its children, plus a top banner when ads are on.
        if (GameManager.Instance.Selected_Level == 1|| GameManager.Instance.Selected_Level == 2|| GameManager.Instance.Selected_Level == 3)
        {
            BroadcastMessage("ShowPanelStart");  //for tutorial guide only first 3 levels
			if (AdmobAds.IsAdmobe)
			{
            AdmobAds.Ads.ShowTopCentreBanner();
			}
        }
        GameUI.SetActive(true);
        isPlaying = true;
        // Whichever branch ran, play starts here, so by the end of Start the state is InGame
        // rather than StartUp.
        gameState = State.InGame;
        // 1.5 is the third-person speed; SwitchViewMode and TogglePause use 1 for first-person
        // view.
        Time.timeScale = 1.5f;
        sensivitySlider.value = IO.data.sensivity;
        Player_Name.text = PlayerPrefs.GetString("PlayerName");   //player name displaying in game
    }

    void Update()
    {
        if (Input.GetKeyDown("escape"))
        {
            TogglePause();
        }

        if (Input.GetKey(KeyCode.R))
        {
            SceneManager.LoadScene(SceneManager.GetActiveScene().name);
        }
    }

    public void StartPlay()
    {
        GameUI.SetActive(true);
        isPlaying = true;
        gameState = State.InGame;
		if (AdmobAds.IsAdmobe)
		{
        AdmobAds.Ads.RemoveTopCentreBanner();
        AdmobAds.Ads.ShowBottomCentreBanner();   //for banner ad
		}
        
    }

    public void Complete()
    {
        //Game complete menu
        PanelComplete.SetActive(true);
        isPlaying = false;
        gameState = State.Complete;
        SoundController.data.PlayGameOver();
        IO.data.Save();
		if (AdmobAds.IsAdmobe)
		{
			AdmobAds.Ads.ShowTopCentreBanner();
        	AdmobAds.Ads.ShowBottomCentreBanner();
		}
    }

    public void Level_Complete()
    {
        if (counter_c == 0)   //This is to run only once
        {
            Panel_Success.SetActive(true);
            Good_Job_Text.text = "Good Job " + PlayerPrefs.GetString("PlayerName");   //Success complete with player name
            isPlaying = false;
            gameState = State.Complete;
            SoundController.data.PlayWonApplauseSound();
            IO.data.Save();
            // GetInt returns 0 for a missing key, so the first reward leaves TotalCoins at 100.
            PlayerPrefs.SetInt("TotalCoins", PlayerPrefs.GetInt("TotalCoins") + 100);   //add 100 coins to the total
            // Example: unlocklevel 4 with Selected_Level 2 stays 4, while Selected_Level 5 raises
            // it to 5.
            if(PlayerPrefs.GetInt("unlocklevel") < GameManager.Instance.Selected_Level)
            {
                PlayerPrefs.SetInt("unlocklevel", GameManager.Instance.Selected_Level);  //only raise the unlocked level, never lower it
            }
            counter_c = 1;
        }
		if (AdmobAds.IsAdmobe)
		{
        AdmobAds.Ads.ShowTopCentreBanner();
        AdmobAds.Ads.ShowBottomCentreBanner();
		}
        AdmobAds.Ads.LevelCompleteOrPauseAdsCall();

        // A pass clears the fail streak and the fail ad counter. Example: three passes in a row
        // take Continous_Pass to 1, 2 and 3, which opens the rate panel and sets it back to 0.
        GameManager.Instance.Continous_Fail = 0;
        GameManager.Instance.Continous_Pass += 1;
        GameManager.Instance.Fail_Ad = 0;
        GameManager.Instance.Complete_Ad += 1;
        if(GameManager.Instance.Continous_Pass == 3)
        {
            print("3 baar paas hua ha");
            RatePanel.SetActive(true);
            GameManager.Instance.Continous_Pass = 0;
        }
        // Complete_Ad reaches 2 on every second pass in a row, since a fail resets it; that makes
        // a further ad call and restarts the count.
        if (GameManager.Instance.Complete_Ad == 2)
        {
            AdmobAds.Ads.LevelCompleteOrPauseAdsCall();
            print("Show_Admob_INT");
            GameManager.Instance.Complete_Ad = 0;
        }
    }
    public void Level_Fail()
    {
        Panel_Fail.SetActive(true);
        isPlaying = false;
        gameState = State.Complete;
        SoundController.data.PlayGameOver();
        IO.data.Save();
		if (AdmobAds.IsAdmobe)
		{
        AdmobAds.Ads.ShowTopCentreBanner();
        AdmobAds.Ads.ShowBottomCentreBanner();
		}
        AdmobAds.Ads.LevelFailedAdsCall();

        // Mirrors Level_Complete: a fail clears the pass counters, three fails in a row open the
        // rate panel, and every second fail in a row makes a further ad call.
        GameManager.Instance.Continous_Pass = 0;
        GameManager.Instance.Continous_Fail += 1;
        GameManager.Instance.Complete_Ad = 0;
        GameManager.Instance.Fail_Ad += 1;
        if(GameManager.Instance.Continous_Fail == 3)
        {
            print("3 baar fail hua ha");
            RatePanel.SetActive(true);
            GameManager.Instance.Continous_Fail = 0;
        }
        if (GameManager.Instance.Fail_Ad == 2)
        {
            AdmobAds.Ads.LevelFailedAdsCall();
            print("Show_Admob_INT");
            GameManager.Instance.Fail_Ad = 0;
        }
    }

    public void RateGameBtn(string bundle_ID)
    {
        Application.OpenURL("https://play.google.com/store/apps/details?id="+bundle_ID);
        RatePanel.SetActive(false);
    }

    public void RateLaterBtn()
    {
        RatePanel.SetActive(false);
    }

    public void Restart()
    {
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
        AdmobAds.Ads.RemoveAllBanners();
    }

    public void NextLevel()
    {
        SceneManager.LoadScene("0_Menu");   //main menu load
        // MenuController.Start reads this flag in the menu scene to open the levels panel
        // directly, then clears it.
        GameManager.Instance.NextLevel = true;
        AdmobAds.Ads.RemoveAllBanners();
    }

    public void SwitchViewMode()
    {
        // Branches on fpvMode as it stands when called; this method does not change the flag, so
        // the camera and time scale follow its current value.
        if (fpvMode)
        {
            AdaptiveCamera.instance.GotoTPV();
        }
        else
        {
            AdaptiveCamera.instance.GotoFPV();
        }
        Time.timeScale = fpvMode ? 1f : 1.5f;
        shooter.UpdateAim();
    }

    public void TogglePause()
    {
        // Pausing works only from InGame or Paused. Example: InGame with fpvMode false gives
        // isPlaying false, the pause panel, time scale 0 and Paused; a second call restores 1.5
        // and InGame.
        if (gameState == State.StartUp || gameState == State.Complete)
            return;
        isPlaying = !isPlaying;
        PanelPause.SetActive(!isPlaying);
        Time.timeScale = isPlaying ? (fpvMode ? 1f : 1.5f) : 0f;
        gameState = isPlaying ? State.InGame : State.Paused;
    }

    public void UpdateSensivitySlider()
    {
        IO.data.sensivity = sensivitySlider.value;
        IO.data.Save();
    }

    public void LoadMenu()
    {
        SceneManager.LoadScene(1);
        AdmobAds.Ads.RemoveAllBanners();   //custom ads method
    }

    public void Load_Shop()
    {
        SceneManager.LoadScene(1);
        // MenuController.Update opens the shop when it sees this flag and then clears it.
        GameManager.Instance.isShop = true;
        AdmobAds.Ads.RemoveTopCentreBanner();
    }

    public void Load_Shop2()
    {
        SceneManager.LoadScene(1);
        GameManager.Instance.isShop = true;
        AdmobAds.Ads.RemoveTopCentreBanner();
        // With gameplayshop set to 1, MenuController.Close_Shop relaunches a game mode picked by
        // gameplayint instead of only closing the shop.
        GameManager.Instance.gameplayshop = 1;
    }
    
    public void ToggleDebugPanel()
    {
        DebugButtonsPanel.SetActive(!DebugButtonsPanel.activeInHierarchy);
    }

    public void ClearData()
    {
        IO.data.Clear();
        // Wipes every PlayerPrefs key, including coins, unlocked level, player name and tutorial
        // flag, after IO has rewritten its file with defaults.
        PlayerPrefs.DeleteAll();
    }
    
    /// <summary>
    /// Maps a world point to coordinates on canvasRect by scaling viewport values (0 to 1) to the
    /// canvas size and shifting by the pivot. Example: a 1920 by 1080 canvas with pivot 0.5 maps
    /// the screen centre to (960, 540) minus (960, 540), which is (0, 0).
    /// </summary>
    public Vector2 WorldToCanvasPosition(Vector3 position)
    {
        Vector2 temp = Camera.main.WorldToViewportPoint(position);
        temp.x *= canvasRect.sizeDelta.x;
        temp.y *= canvasRect.sizeDelta.y;
        temp.x -= canvasRect.sizeDelta.x * canvasRect.pivot.x;
        temp.y -= canvasRect.sizeDelta.y * canvasRect.pivot.y;
        return temp;
    }
    
    public void RemoveBanner()
    {
        AdmobAds.Ads.RemoveAllBanners();
		if (AdmobAds.IsAdmobe)
		{
        AdmobAds.Ads.ShowBottomCentreBanner();
		}
    }

    public void ShowPauseBanner()
    {
		if (AdmobAds.IsAdmobe)
		{
        AdmobAds.Ads.ShowTopCentreBanner();
        AdmobAds.Ads.ShowBottomCentreBanner();
		}
        AdmobAds.Ads.LevelCompleteOrPauseAdsCall();
    }

    public enum State
    {
        InGame = 0,
        Paused = 1,
        Complete = 2,
        StartUp = 3
    }
}
