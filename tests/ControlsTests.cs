/*
 * Drives level 1 through World's key, click, set, press and drag commands and checks the outcome
 * in GameController's panels, the time scale, the arrow's velocity, the loaded scene and the saved
 * data. Each test begins with Level1.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class ControlsTests
{
    /// <summary>
    /// Loads level 1 and waits half a second before handing back the game controller.
    /// </summary>
    static GameController Level1()
    {
        World.Start();
        World.Do("level 1", "wait 0.5");
        return GameController.data;
    }

    [Fact]
    public void Escape_pauses_and_the_button_resumes()
    {
        GameController g = Level1();
        World.Do("key escape");
        Assert.Equal(0f, Time.timeScale);
        Assert.True(g.PanelPause.activeSelf);
        // Resuming gives 1.5, the scale arcade play runs at, as the test after this one also
        // shows.
        World.Do("wait 2", "click GameController.TogglePause");
        Assert.Equal(1.5f, Time.timeScale);
        Assert.False(g.PanelPause.activeSelf);
        Assert.Equal(GameController.State.InGame, g.gameState);
    }

    [Fact]
    public void No_pause_after_the_level_ends()
    {
        GameController g = Level1();
        // Complete ends the level first, so Escape is expected to do nothing.
        World.Do("click GameController.Complete", "key escape");
        Assert.False(g.PanelPause.activeSelf);
        Assert.Equal(1.5f, Time.timeScale);
    }

    [Fact]
    public void First_person_view_draws_power_over_time_and_shoots_along_the_bow()
    {
        GameController g = Level1();
        World.Do("click GameController.SwitchViewMode");
        Assert.True(g.fpvMode);
        Assert.Equal(1f, Time.timeScale);
        Assert.True(g.shooter.FPV_CrossHair.activeSelf);
        Assert.Equal(g.shooter.Bow.transform, Camera.main.transform.parent);
        // The drag is small; the half-second hold is what draws the power here, and the speed
        // still reaches the cap of 45.
        World.Do("press 0.5 0.5", "drag 0.5 0.55", "wait 0.5", "release 0.5 0.55");
        Assert.Null(Camera.main.transform.parent);
        Rigidbody arrow = g.shooter.currentArrow.GetComponent<Rigidbody>();
        Assert.Equal(45f, arrow.velocity.magnitude, 1);
        // Negative x and positive y match the third-person shots, which also fly toward negative
        // x.
        Assert.True(arrow.velocity.x < 0f && arrow.velocity.y > 0f);
        World.Do("wait 2.5", "click GameController.SwitchViewMode");
        Assert.False(g.fpvMode);
        // Leaving first person restores the 1.5 time scale.
        Assert.Equal(1.5f, Time.timeScale);
    }

    [Fact]
    public void Sensitivity_slider_is_saved_and_sets_the_next_drag()
    {
        GameController g = Level1();
        World.Do("set GameController.sensivitySlider 1");
        // The trailing comma pins the value, so 1.5 or 10 would not match.
        Assert.Contains("\"sensivity\":1,", World.SaveFile);
        World.Do("press 0.5 0.5", "drag 0.6 0.45", "release 0.6 0.45");
        Vector3 v = g.shooter.currentArrow.GetComponent<Rigidbody>().velocity;
        // At sensitivity 1 a drag of 0.1 right and 0.05 down gives (-10, 3); the arcade test's 0.2
        // and 0.05 at 2.5 gives (-50, 7.5), so both parts scale with drag and sensitivity. A
        // length of 10.4 is below the 45 cap, so nothing is clamped here.
        Assert.Equal(-10f, v.x, 3);
        Assert.Equal(3f, v.y, 3);
    }

    [Fact]
    public void Restart_by_button_or_R_reloads_the_level()
    {
        Level1();
        World.Shoot("0.7", "0.6");
        int loads = Engine.loads;
        World.Do("click GameController.Restart");
        // Three arrows again, though one was spent before, shows that the level restarted.
        Assert.Equal("3", World.Find<ControllerArcade>().arrowsCountTxt.text);
        World.Do("key r");
        // Each reload counts once, so the button and R together add 2.
        Assert.Equal(loads + 2, Engine.loads);
        Assert.Equal("My_Arcade_Mode", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void Next_level_opens_the_level_list_and_menu_goes_home()
    {
        Level1();
        World.Do("click GameController.NextLevel");
        // NextLevel goes back to the menu with the level list open, while LoadMenu leaves it
        // closed.
        Assert.Equal("0_Menu", SceneManager.GetActiveScene().name);
        Assert.True(MenuController.data.Panel_Levels.activeSelf);
        World.Do("level 1", "click GameController.LoadMenu");
        Assert.Equal("0_Menu", SceneManager.GetActiveScene().name);
        Assert.False(MenuController.data.Panel_Levels.activeSelf);
    }

    [Fact]
    public void Shop_from_the_game_closes_back_into_arcade_level_one()
    {
        Level1();
        // Selected_Level 7 is set to show that closing this shop reloads arcade level 1, not level
        // 7.
        GameManager.Instance.Selected_Level = 7;
        World.Do("click GameController.Load_Shop2");
        Assert.True(MenuController.data.Panel_Shop.activeSelf);
        World.Do("click MenuController.Close_Shop");
        Assert.Equal("My_Arcade_Mode", SceneManager.GetActiveScene().name);
        Assert.Equal(1, GameManager.Instance.Selected_Level);
        Assert.Equal(0, GameManager.Instance.gameplayshop);
    }

    [Fact]
    public void Debug_panel_and_switches()
    {
        GameController g = Level1();
        ControllerArcade a = World.Find<ControllerArcade>();
        World.Do("click GameController.ToggleDebugPanel");
        Assert.True(g.DebugButtonsPanel.activeSelf);
        World.Do("click ControllerArcade.D_SwitchTargetUI");
        // The switch shows the panel that holds hitPointUI.
        Assert.True(a.hitPointUI.transform.parent.gameObject.activeSelf);
        World.Do("click ControllerArcade.D_SwitchAimBonus");
        Assert.True(g.shooter.isAimExtended);
        World.Do("click ControllerArcade.D_SwitchAimBonus");
        Assert.False(g.shooter.isAimExtended);
        World.Do("click ControllerArcade.D_SwitchTargetBonus");
        Assert.Contains("plays bonus_open", World.Out.ToString());
        World.Do("click GameController.Complete");
        Assert.True(g.PanelComplete.activeSelf);
        Assert.Contains("show TopCentre", World.Out.ToString());
    }

    [Fact]
    public void Clear_data_empties_the_save_and_no_show_again_skips_the_help()
    {
        Level1();
        World.Do("set GameController.sensivitySlider 4", "click ControllerArcade.ToggleNoShowAgain");
        Assert.Equal(1, PlayerPrefs.GetInt("ArcadeSkipHelp"));
        World.Do("click GameController.Restart");
        Assert.False(World.Find<ControllerArcade>().PanelStart.activeSelf);
        World.Do("click GameController.ClearData");
        // ClearData puts sensitivity back to 2.5 from the 4 set above.
        Assert.Contains("\"sensivity\":2.5,", World.SaveFile);
        Assert.Equal(0, PlayerPrefs.GetInt("ArcadeSkipHelp"));
    }

    [Fact]
    public void Rate_and_banner_buttons()
    {
        GameController g = Level1();
        g.RatePanel.SetActive(true);
        // The argument gives the id in the store link printed below.
        World.Do("click GameController.RateGameBtn com.example.archery");
        Assert.Contains("[OpenURL] https://play.google.com/store/apps/details?id=com.example.archery", World.Out.ToString());
        Assert.False(g.RatePanel.activeSelf);
        g.RatePanel.SetActive(true);
        World.Do("click GameController.RateLaterBtn", "click GameController.ShowPauseBanner");
        Assert.False(g.RatePanel.activeSelf);
        Assert.Contains("TopCentre", AdmobAds.Ads.banners);
        World.Do("click GameController.RemoveBanner");
        // Removing the top banner leaves the bottom one.
        Assert.DoesNotContain("TopCentre", AdmobAds.Ads.banners);
        Assert.Contains("BottomCentre", AdmobAds.Ads.banners);
    }
}
