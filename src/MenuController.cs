/*
 * Drives the main menu scene. Start spawns the environment prefab, resets time scale to 1, fills
 * profile fields from PlayerPrefs and consumes flags left on GameManager by the game scene. Update
 * then polls every frame to keep the levels panel, shop, coin and best-score texts and the terms
 * button in step. Mode buttons start coroutines that show banners and a loading screen, wait, show
 * an interstitial and load the mode scene, while the story button only opens the levels panel.
 * Profile, settings, quit, services and purchase buttons open and close panels and add or remove
 * banners to match.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// Unity keeps a GameController on the same GameObject as this component.
/// </summary>
[RequireComponent(typeof(GameController))]
public class MenuController : MonoBehaviour
{
    public GameObject panelSettings;
    public static MenuController data;
    public Slider sensivitySlider;

    float secretTimer = 0;
    int secretTaps = 0;

    public GameObject QuitScreen;
    public GameObject ProfileScreen;
    public Text Player_Name_Text;
    public InputField Plyer_Input;
    public Text Player_Best_Distance;
    public Text Player_Best_Score;
    public GameObject Btn_Save_Profile;
    public GameObject Btn_Back_Profile;
    public Text Total_Coins;
    public Dropdown Country_Flag_DragDrop;
    public GameObject Panel_Bonus;   //for bonus coins
    public GameObject Panel_Levels;   //for showing level coins
    public GameObject Panel_Shop;
    public GameObject PanelServices;
    public GameObject Daily_Reward_Panel;
    public GameObject Loading_Screen;
    public bool isLevels;
    public GameObject main_env; 
    public Transform Env_Point;
    public GameObject TermsPanel;
    public Toggle TermsToggle;
    public Button Agreed_Button;
    public GameObject Tutorial_Panel;
    public GameObject Tutorial_Skip_Button;
    public Button RemoveAdsButton;
    public Text RemoveAdsButtonText;
    public GameObject AdsPurchasePanel;
    public GameObject SuccessAdsPanel;
    public GameObject FailAdsPanel;

    /// <summary>
    /// OnEnable runs before Start, so a RemoveAds value above 0 saved in an earlier session
    /// disables the button before the menu shows.
    /// </summary>
    private void OnEnable()   //in case of remove ads that user had purchased previously
    {
        if (PlayerPrefs.GetInt("RemoveAds") > 0)
        {
            RemoveAdsButtonText.text = "Ads Removed";
            RemoveAdsButton.interactable = false;
        }
    }

    void Start()
    {
        Instantiate(main_env, Env_Point.position, Env_Point.rotation);
        // The game scene may leave time at 1.5, or at 0 when left from its pause panel, and the
        // menu needs normal speed.
        Time.timeScale = 1;
        // Assigned in Start rather than Awake, so until this Start runs the static field does not
        // refer to this menu.
        data = this;
        panelSettings.SetActive(false);
        sensivitySlider.value = IO.data.sensivity;
        // Only Save_Profile_Btn sets Name to 1; until then the name is reset to Player on each
        // menu load.
        if (PlayerPrefs.GetInt("Name") != 1)   //in case of user has not saved any names yet
        {
            Player_Name_Text.text = "Player";
            PlayerPrefs.SetString("PlayerName", "Player");
        }
        else   //When player save preferance of his name and flag
        {
            Player_Name_Text.text = PlayerPrefs.GetString("PlayerName");
        }
        Plyer_Input.text = PlayerPrefs.GetString("PlayerName");
        // GetInt gives 0 for a missing key, so the first dropdown option is chosen until a profile
        // is saved.
        Country_Flag_DragDrop.value = PlayerPrefs.GetInt("CountryFlag");
        // Set by GameController.NextLevel and consumed once, so later menu loads open on the main
        // screen.
        if (GameManager.Instance.NextLevel)
        {
            isLevels = true;
            GameManager.Instance.NextLevel = false;
        }
        // A missing Tutorial key reads 0, so the tutorial shows on first launch only: the key is
        // set to 1 at once and the skip button is hidden 15 seconds later.
        if (PlayerPrefs.GetInt("Tutorial") == 0)
        {
            PlayerPrefs.SetInt("Tutorial",1);
            Tutorial_Panel.SetActive(true);
            Tutorial_Skip_Button.SetActive(true);
            GameManager.Instance.Tutorial_Play = 1;
            // Invoke finds the method by its name string, so renaming HideSkipOnComplete means
            // changing this string too.
            Invoke("HideSkipOnComplete",15f);
        }
        else if(PlayerPrefs.GetInt("Tutorial") > 0)
        {
            Tutorial_Panel.SetActive(false);
            Tutorial_Skip_Button.SetActive(false);
        }
        //For banner ad
        if (AdmobAds.IsAdmobe)
        {
            AdmobAds.Ads.RemoveBottomCentreBanner();     //custom ads method
        }
    }
    void HideSkipOnComplete()
    {
        Tutorial_Skip_Button.SetActive(false);
    }
    public void UpdateSensivitySlider()
    {
        IO.data.sensivity = sensivitySlider.value;
        IO.data.Save();
    }

    void Update()
    {       
        // The levels panel is forced to match isLevels every frame, so it must be opened or closed
        // through isLevels; setting the panel directly is undone on the next frame.
        if(isLevels)
        {
            Panel_Levels.SetActive(true);
        }
        else
        {
            Panel_Levels.SetActive(false);
        }
        // One-shot flag from GameController.Load_Shop or Load_Shop2, cleared once the shop is
        // shown.
        if(GameManager.Instance.isShop)
        {
            Panel_Shop.SetActive(true);
            GameManager.Instance.isShop = false;
        }

        if (Input.GetKeyDown("escape"))
        {
            Application.Quit();
        }
        
        // Read from PlayerPrefs every frame, so coin and best-score changes show without a
        // refresh; missing keys show 0.
        Total_Coins.text = PlayerPrefs.GetInt("TotalCoins").ToString();
        Player_Best_Distance.text = PlayerPrefs.GetFloat("BestDistance").ToString();
        Player_Best_Score.text = PlayerPrefs.GetInt("BestScore").ToString();
        // The agree button can be used only while the terms toggle is on.
        if (TermsToggle.isOn)
        {
            Agreed_Button.interactable = true;
        }
        else
        {
            Agreed_Button.interactable = false;
        }
    }

    public void LoadScene(int scene_id)
    {
        // The loading screen is shown before the asynchronous load by build index starts.
        Loading_Screen.SetActive(true);
        SceneManager.LoadSceneAsync(scene_id);
    }

    public void switchSettings()
    {
        panelSettings.SetActive(!panelSettings.activeInHierarchy);
        //for banner ad
        if (AdmobAds.IsAdmobe)
        {
            AdmobAds.Ads.ShowBottomCentreBanner();     //custom ads method
        }
    }
    
    public void OpenUrl(string url)
    {
        Application.OpenURL(url);
    }

    public void RateGame()
    {
        // Opens the store page for this app's own identifier.
        Application.OpenURL("market://details?id=" + Application.identifier);
    }

    public void QuitApplication()
    {
        QuitScreen.SetActive(true);
        if (AdmobAds.IsAdmobe)
        {
            AdmobAds.Ads.ShowBottomCentreBanner();
            AdmobAds.Ads.ShowTopCentreBanner();
        }

    }

    public void Yes_Quit()
    {
        Application.Quit();
        AdmobAds.Ads.RemoveBottomCentreBanner();
        AdmobAds.Ads.RemoveTopCentreBanner();
    }

    public void No_Quit()
    {
        QuitScreen.SetActive(false);
        AdmobAds.Ads.RemoveTopCentreBanner();
        AdmobAds.Ads.RemoveBottomCentreBanner();
    }

    public void Profile_Btn()
    {
        ProfileScreen.SetActive(true);
        Plyer_Input.text = PlayerPrefs.GetString("PlayerName");  //for changing name
        //for banner ad
        if (AdmobAds.IsAdmobe)
        {
            AdmobAds.Ads.ShowTopCentreBanner();     //custom ads method
        }
    }

    public void Save_Profile_Btn()
    {
        // Saving writes the name and flag and sets Name to 1, so Start uses the saved name from
        // the next menu load on.
        PlayerPrefs.SetString("PlayerName", Plyer_Input.text);
        PlayerPrefs.SetInt("CountryFlag",Country_Flag_DragDrop.value);
        Player_Name_Text.text = PlayerPrefs.GetString("PlayerName");
        ProfileScreen.SetActive(false);
        PlayerPrefs.SetInt("Name", 1);   //Save that user has set his name
        AdmobAds.Ads.RemoveTopCentreBanner();
    }

    public void OK_Settings_Btn()
    {
        panelSettings.SetActive(false);
        //for banner ad
        if (AdmobAds.IsAdmobe)
        {
            AdmobAds.Ads.RemoveBottomCentreBanner();     //custom ads method
        }
    }

    public void BonusCoins_Btn()
    {
        Panel_Bonus.SetActive(true);
        AdmobAds.Ads.ShowBottomCentreBanner();     //custom ads method
    }

    public void BackCoins_Btn()
    {
        Panel_Bonus.SetActive(false);
        AdmobAds.Ads.RemoveBottomCentreBanner();     //custom ads method

    }
    //Story Mode
    public void Story_Mode_Btn()
    {
        StartCoroutine(WaitForStoryLoading());
    }
    //Distance Mode
    public void Distance_Mode_Btn()
    {
        StartCoroutine(WaitForDistanceLoading());
    }
    //Time Mode
    public void Time_Mode_Btn()
    {
        StartCoroutine(WaitForTimeLoading());
    }
    //1VS1 Mode
    public void Companion_Mode_Btn()
    {
        StartCoroutine(WaitFor1V1Loading());
    }
    //Back from story mode levels
    public void Back_Story_Mode_Btn()
    {
        isLevels = false;
    }
    //Open Shop
    public void Open_Shop()
    {
        Panel_Shop.SetActive(true);
        GameManager.Instance.isShop = false;
    }
    //Close Shop
    public void Close_Shop()
    {
        // When the shop was opened from gameplay through Load_Shop2, closing it relaunches the
        // mode picked by gameplayint: 1 loads the arcade scene at level 1, and 2 to 4 run the mode
        // coroutines. Any other value clears the flag but leaves the shop open.
        if(GameManager.Instance.gameplayshop == 1)
        {
            GameManager.Instance.gameplayshop = 0;
            if(GameManager.Instance.gameplayint == 1)
            {
                GameManager.Instance.Selected_Level = 1;                     
                SceneManager.LoadScene("My_Arcade_Mode");
                // LoadScene completes after this frame, so the loading screen still shows for that
                // frame.
                Loading_Screen.SetActive(true);
            }
            else if(GameManager.Instance.gameplayint == 2)
            {
                Distance_Mode_Btn();
            }
            else if (GameManager.Instance.gameplayint == 3)
            {
                Time_Mode_Btn();
            }
            else if (GameManager.Instance.gameplayint == 4)
            {
                Companion_Mode_Btn();
            }
        }
        else
        {
            Panel_Shop.SetActive(false);
        }
        
    }
    //For Ads
    IEnumerator WaitForDistanceLoading()
    {
		if (AdmobAds.IsAdmobe)
		{
        AdmobAds.Ads.ShowTopCentreBanner();
        AdmobAds.Ads.ShowBottomLargeBannerPortrait();
		}
        Loading_Screen.SetActive(true);
        yield return new WaitForSeconds(1.0f);
		if (AdmobAds.IsAdmobe)
		{
        AdmobAds.Ads.ShowInterstitial();
		}
        yield return new WaitForSeconds(1.0f);
        AdmobAds.Ads.RemoveTopCentreBanner();
        AdmobAds.Ads.RemoveBottomLargeBannerPortrait();
        SceneManager.LoadScene("My_Distance_Mode");
    }
    //For Ads
    IEnumerator WaitForTimeLoading()
    {
		if (AdmobAds.IsAdmobe)
		{
        AdmobAds.Ads.ShowTopCentreBanner();
        AdmobAds.Ads.ShowBottomLargeBannerPortrait();
		}
        Loading_Screen.SetActive(true);
        yield return new WaitForSeconds(1.0f);
		if (AdmobAds.IsAdmobe)
		{
        AdmobAds.Ads.ShowInterstitial();
		}
        yield return new WaitForSeconds(1.0f);
        AdmobAds.Ads.RemoveTopCentreBanner();
        AdmobAds.Ads.RemoveBottomLargeBannerPortrait();
        SceneManager.LoadScene("My_Time_Mode");

    }
    //For Ads
    IEnumerator WaitForStoryLoading()
    {
        Loading_Screen.SetActive(true);
		if (AdmobAds.IsAdmobe)
		{
        	AdmobAds.Ads.ShowTopCentreBanner();
        	AdmobAds.Ads.ShowBottomLargeBannerPortrait();
		}
        yield return new WaitForSeconds(2.0f);
        Loading_Screen.SetActive(false);
        AdmobAds.Ads.RemoveTopCentreBanner();
        AdmobAds.Ads.RemoveBottomLargeBannerPortrait();
        isLevels = true;
        print("levels_screen");
    }

    /// <summary>
    /// Same timing as WaitForDistanceLoading, ending in the 1V1 mode scene.
    /// </summary>
    IEnumerator WaitFor1V1Loading()
    {
        AdmobAds.Ads.ShowTopCentreBanner();
        AdmobAds.Ads.ShowBottomLargeBannerPortrait();
        Loading_Screen.SetActive(true);
        yield return new WaitForSeconds(1.0f);
        AdmobAds.Ads.ShowInterstitial();
        yield return new WaitForSeconds(1.0f);
        AdmobAds.Ads.RemoveTopCentreBanner();
        AdmobAds.Ads.RemoveBottomLargeBannerPortrait();
        SceneManager.LoadScene("My_1V1_Mode");
    }
    //Terms and policy links open btn
    public void terms_and_policy_btn(string policy_link)
    {
        Application.OpenURL(policy_link);
    }

    public void Terms_Agreed_Yes()
    {
        TermsPanel.SetActive(false);
        // PrivacyTerms is recorded as 1, and the tutorial panel opens right after agreement.
        PlayerPrefs.SetInt("PrivacyTerms", 1);
        Tutorial_Panel.SetActive(true);
        GameManager.Instance.Tutorial_Play = 1;
    }

    //Purchase Remove Ads
    public void Buy_Remove_Ads()
    {
        AdsPurchasePanel.SetActive(true);
    }
    public void YesAds()
    {
        // The purchase result is not awaited; CheckAdsPurchase reads the RemoveAds key one second
        // later.
        IAPManager.Instance.BuyRemoveAds();
        Invoke("CheckAdsPurchase",1.0f);
    }
    public void No_OR_Ok_Ads()
    {
        // Closes the confirm, success and fail panels together with both banners, so one button
        // serves all three panels.
        AdsPurchasePanel.SetActive(false);
        SuccessAdsPanel.SetActive(false);
        FailAdsPanel.SetActive(false);
        AdmobAds.Ads.RemoveTopCentreBanner();   //custom ads method
        AdmobAds.Ads.RemoveBottomCentreBanner();     //custom ads method
    }

    void CheckAdsPurchase()
    {
        // The key is read once here, and a later change is picked up only by OnEnable on a later
        // menu enable. Either outcome shows its panel, plus both banners when ads are on.
        if (PlayerPrefs.GetInt("RemoveAds") > 0)
        {
            SuccessAdsPanel.SetActive(true);
            RemoveAdsButtonText.text = "Ads Removed";
            RemoveAdsButton.interactable = false;
            if (AdmobAds.IsAdmobe)
            {
                AdmobAds.Ads.ShowBottomCentreBanner();     //custom ads method
                AdmobAds.Ads.ShowTopCentreBanner();     //custom ads method
            }
        }
        else
        {
            FailAdsPanel.SetActive(true);
            if (AdmobAds.IsAdmobe)
            {
                AdmobAds.Ads.ShowBottomCentreBanner();
                AdmobAds.Ads.ShowTopCentreBanner();
            }
        }
    }
    //Tutorial Skip Btn
    public void Skip_Tutorial()
    {
        Tutorial_Panel.SetActive(false);
        Tutorial_Skip_Button.SetActive(false);
    }

    //For Services
    public void ServicesBtn()
    {
        PanelServices.SetActive(true);
        //for banner ad
        AdmobAds.Ads.ShowTopCentreBanner();     //custom ads method
        AdmobAds.Ads.ShowBottomCentreBanner();     //custom ads method
    }
    public void BackServicesBtn()
    {
        PanelServices.SetActive(false);
        AdmobAds.Ads.RemoveTopCentreBanner();     //custom ads method
        AdmobAds.Ads.RemoveBottomCentreBanner();     //custom ads method
    }

    public void Privacy_Policy_Link(string privacy_link)
    {
        Application.OpenURL(privacy_link);
    }

    public void MoreGamesLink(string More_Link)
    {
        Application.OpenURL(More_Link);
    }
}
