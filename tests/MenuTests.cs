/*
 * Runs the main menu with World.Start, whose optional action presets PlayerPrefs for a returning
 * player, and checks MenuController's panels, labels and buttons after clicks, sets and waits.
 * Scene moves are read from the active scene name, ads from the banner list and console, and saves
 * from World.SaveFile and PlayerPrefs.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class MenuTests
{
    /// <summary>
    /// Starts a run without loading a level, so the menu is what is up.
    /// </summary>
    static MenuController Menu(System.Action before = null)
    {
        World.Start(before);
        return MenuController.data;
    }

    [Fact]
    public void First_run_places_the_environment_names_the_player_and_shows_the_tutorial()
    {
        MenuController m = Menu();
        GameObject env = World.Named("Environment(Clone)");
        // The environment takes Env_Point's z and a 30 degree turn about y.
        Assert.Equal(m.Env_Point.position.z, env.transform.position.z, 3);
        Assert.Equal(30f, env.transform.eulerAngles.y, 2);
        Assert.Equal("Player", m.Player_Name_Text.text);
        Assert.Equal(1f, Time.timeScale);
        Assert.True(m.Tutorial_Panel.activeSelf);
        // The skip button hides by fifteen seconds, but the panel waits for the click.
        World.Do("wait 15.1");
        Assert.False(m.Tutorial_Skip_Button.activeSelf);
        Assert.True(m.Tutorial_Panel.activeSelf);
        World.Do("click MenuController.Skip_Tutorial");
        Assert.False(m.Tutorial_Panel.activeSelf);
    }

    [Fact]
    public void Returning_player_keeps_name_flag_and_removed_ads()
    {
        // These prefs mark a returning player: Tutorial 1 hides the tutorial, and RemoveAds 1
        // locks the remove-ads button.
        MenuController m = Menu(() =>
        {
            PlayerPrefs.SetInt("Tutorial", 1);
            PlayerPrefs.SetInt("Name", 1);
            PlayerPrefs.SetString("PlayerName", "Robin");
            PlayerPrefs.SetInt("CountryFlag", 4);
            PlayerPrefs.SetInt("RemoveAds", 1);
        });
        Assert.Equal("Robin", m.Player_Name_Text.text);
        Assert.Equal(4, m.Country_Flag_DragDrop.value);
        Assert.False(m.Tutorial_Panel.activeSelf);
        Assert.Equal("Ads Removed", m.RemoveAdsButtonText.text);
        Assert.False(m.RemoveAdsButton.interactable);
    }

    [Fact]
    public void Saved_profile_name_and_flag_show_in_the_game()
    {
        MenuController m = Menu();
        World.Do("click MenuController.Profile_Btn");
        Assert.True(m.ProfileScreen.activeSelf);
        Assert.Equal("Player", m.Plyer_Input.text);
        // The test expects the whole "Robin Hood", space included, to reach the input field.
        World.Do("set MenuController.Plyer_Input Robin Hood", "set MenuController.Country_Flag_DragDrop 2", "click MenuController.Save_Profile_Btn");
        Assert.False(m.ProfileScreen.activeSelf);
        Assert.Equal("Robin Hood", m.Player_Name_Text.text);
        Assert.Equal(2, PlayerPrefs.GetInt("CountryFlag"));
        World.Do("level 1");
        // The saved name carries into the level's GameController.
        Assert.Equal("Robin Hood", GameController.data.Player_Name.text);
    }

    [Fact]
    public void Settings_open_close_and_save_sensitivity()
    {
        MenuController m = Menu();
        World.Do("click MenuController.switchSettings");
        Assert.True(m.panelSettings.activeSelf);
        World.Do("set MenuController.sensivitySlider 3.5");
        // The trailing comma keeps 3.5 from matching a longer number; the value is saved as soon
        // as the slider is set, before OK.
        Assert.Contains("\"sensivity\":3.5,", World.SaveFile);
        World.Do("click MenuController.OK_Settings_Btn");
        Assert.False(m.panelSettings.activeSelf);
    }

    [Fact]
    public void Story_mode_opens_the_level_list_after_two_seconds()
    {
        MenuController m = Menu();
        World.Do("click MenuController.Story_Mode_Btn");
        Assert.True(m.Loading_Screen.activeSelf);
        // The loading screen covers the first two seconds, then the level list replaces it.
        World.Do("wait 2.1");
        Assert.False(m.Loading_Screen.activeSelf);
        Assert.True(m.Panel_Levels.activeSelf);
        World.Do("click MenuController.Back_Story_Mode_Btn");
        Assert.False(m.Panel_Levels.activeSelf);
    }

    [Fact]
    public void Distance_mode_shows_ads_and_loading_then_loads_its_scene()
    {
        MenuController m = Menu();
        World.Do("click MenuController.Distance_Mode_Btn");
        Assert.True(m.Loading_Screen.activeSelf);
        Assert.Contains("BottomLargePortrait", AdmobAds.Ads.banners);
        // The interstitial is shown at one second and the scene loads after two, clearing every
        // banner.
        World.Do("wait 1");
        Assert.Contains("[ads] interstitial", World.Out.ToString());
        World.Do("wait 1.1");
        Assert.Equal("My_Distance_Mode", SceneManager.GetActiveScene().name);
        Assert.Empty(AdmobAds.Ads.banners);
    }

    [Fact]
    public void Load_scene_by_build_index()
    {
        Menu();
        // Build index 5 is the 1V1 mode's scene.
        World.Do("click MenuController.LoadScene 5");
        Assert.Equal("My_1V1_Mode", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void Shop_opens_and_closes_or_goes_back_into_its_mode()
    {
        MenuController m = Menu();
        World.Do("click MenuController.Open_Shop");
        Assert.True(m.Panel_Shop.activeSelf);
        World.Do("click MenuController.Close_Shop");
        Assert.False(m.Panel_Shop.activeSelf);
        // gameplayint 3 is expected to send Close_Shop to the time mode after a two-second load,
        // where plain menu use only closes the panel.
        GameManager.Instance.gameplayshop = 1;
        GameManager.Instance.gameplayint = 3;
        World.Do("click MenuController.Open_Shop", "click MenuController.Close_Shop", "wait 2.1");
        Assert.Equal("My_Time_Mode", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void Quit_dialog_no_hides_yes_quits()
    {
        MenuController m = Menu();
        World.Do("click MenuController.QuitApplication");
        Assert.True(m.QuitScreen.activeSelf);
        World.Do("click MenuController.No_Quit");
        Assert.False(m.QuitScreen.activeSelf);
        Assert.False(Engine.quit);
        World.Do("click MenuController.Yes_Quit");
        Assert.True(Engine.quit);
    }

    [Fact]
    public void Escape_quits_and_saves()
    {
        Menu();
        // The field is set straight on IO.data without a save, so the file shows 4 only if Escape
        // saves before quitting.
        IO.data.sensivity = 4f;
        World.Do("key escape");
        Assert.True(Engine.quit);
        Assert.Contains("\"sensivity\":4,", World.SaveFile);
    }

    [Fact]
    public void Terms_agree_only_with_the_toggle_then_the_tutorial()
    {
        // Tutorial 1 hides the tutorial at start, so its showing later comes from agreeing to the
        // terms.
        MenuController m = Menu(() => PlayerPrefs.SetInt("Tutorial", 1));
        Assert.False(m.Agreed_Button.interactable);
        World.Do("set MenuController.TermsToggle true");
        Assert.True(m.Agreed_Button.interactable);
        // The terms panel is opened by hand so the click has something to close.
        m.TermsPanel.SetActive(true);
        World.Do("click MenuController.Terms_Agreed_Yes");
        Assert.False(m.TermsPanel.activeSelf);
        Assert.True(m.Tutorial_Panel.activeSelf);
        Assert.Equal(1, PlayerPrefs.GetInt("PrivacyTerms"));
    }

    [Fact]
    public void Remove_ads_unpaid_fails_and_paid_succeeds()
    {
        MenuController m = Menu();
        World.Do("click MenuController.Buy_Remove_Ads", "click MenuController.YesAds", "wait 1");
        Assert.True(m.FailAdsPanel.activeSelf);
        Assert.Equal(0, PlayerPrefs.GetInt("RemoveAds"));
        World.Do("click MenuController.No_OR_Ok_Ads");
        Assert.False(m.FailAdsPanel.activeSelf || m.AdsPurchasePanel.activeSelf);
        World.Do("click MenuController.Buy_Remove_Ads", "click MenuController.YesAds");
        // The pref is set after YesAds but before the wait and counts as paid, so the outcome is
        // read once the second has passed.
        PlayerPrefs.SetInt("RemoveAds", 1);
        World.Do("wait 1");
        Assert.True(m.SuccessAdsPanel.activeSelf);
        Assert.Equal("Ads Removed", m.RemoveAdsButtonText.text);
    }

    [Fact]
    public void Bonus_and_services_panels_and_links()
    {
        MenuController m = Menu();
        World.Do("click MenuController.BonusCoins_Btn");
        Assert.True(m.Panel_Bonus.activeSelf);
        World.Do("click MenuController.BackCoins_Btn", "click MenuController.ServicesBtn");
        Assert.False(m.Panel_Bonus.activeSelf);
        Assert.True(m.PanelServices.activeSelf);
        World.Do("click MenuController.BackServicesBtn", "click MenuController.RateGame", "click MenuController.Privacy_Policy_Link https://example.com/privacy");
        Assert.False(m.PanelServices.activeSelf);
        // The menu's rate link uses the market scheme, while the in-game rate button opens the
        // https store page.
        Assert.Contains("[OpenURL] market://details?id=com.example.archery", World.Out.ToString());
        Assert.Contains("[OpenURL] https://example.com/privacy", World.Out.ToString());
    }

    [Fact]
    public void Labels_follow_the_saved_coins_and_bests()
    {
        MenuController m = Menu();
        PlayerPrefs.SetInt("TotalCoins", 350);
        PlayerPrefs.SetFloat("BestDistance", 41.5f);
        PlayerPrefs.SetInt("BestScore", 90);
        // The prefs change after the menu has started, so the labels must refresh within a tenth
        // of a second rather than only at start.
        World.Do("wait 0.1");
        Assert.Equal("350", m.Total_Coins.text);
        Assert.Equal("41.5", m.Player_Best_Distance.text);
        Assert.Equal("90", m.Player_Best_Score.text);
    }
}
