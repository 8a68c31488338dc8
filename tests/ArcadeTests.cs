/*
 * Plays arcade levels through World's script of commands (level, press, drag, release, wait,
 * click) and checks ControllerArcade's texts and panels, the Shooter, the arrow's velocity, the
 * saved data and the console lines. Every test begins in World.Start, whose optional action
 * presets PlayerPrefs, and each check follows the frames that the waits let pass.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ArcadeTests
{
    /// <summary>
    /// Starts a run, loads level n and lets half a second pass, so the asserts see the level after
    /// its first frames.
    /// </summary>
    static ControllerArcade Level(int n)
    {
        World.Start();
        World.Do("level " + n, "wait 0.5");
        return World.Find<ControllerArcade>();
    }

    [Fact]
    public void Level_sets_up_from_its_number_with_the_help_panel()
    {
        ControllerArcade a = Level(1);
        // Level 1 opens with three arrows, a goal of 25 and the board target rather than the pole.
        Assert.Equal("3", a.arrowsCountTxt.text);
        Assert.Equal("25", a.Required_Score_Text.text);
        Assert.Equal(34f, a.spawnCollider.transform.position.x);
        Assert.True(a.Target_Board.activeSelf);
        Assert.False(a.Target_Pole.activeSelf);
        Assert.True(a.PanelStart.activeSelf);
        Assert.Equal("Level 1 Objective", a.Objective_Title_Text.text);
        Assert.Contains("[Analytics] LevelStart Level=1", World.Out.ToString());
    }

    [Fact]
    public void Help_speaks_and_offers_play_when_a_bow_is_chosen()
    {
        // With UseBow set, level 3 shows the pole, and the Play button appears only after a delay.
        World.Start(() => PlayerPrefs.SetInt("UseBow", 1));
        World.Do("level 3", "wait 1");
        ControllerArcade a = World.Find<ControllerArcade>();
        Assert.Equal("4", a.arrowsCountTxt.text);
        Assert.Equal("32", a.Required_Score_Text.text);
        Assert.True(a.Target_Pole.activeSelf);
        Assert.False(a.Play_Button.activeSelf);
        Assert.Contains("[speech] English: " + a.Arcade_Starting_Text.text, World.Out.ToString());
        World.Do("wait 1.5");
        Assert.True(a.Play_Button.activeSelf);
        World.Do("click ControllerArcade.StartPlay");
        Assert.False(a.PanelStart.activeSelf);
    }

    [Fact]
    public void Skipped_help_starts_play_at_once()
    {
        World.Start(() => PlayerPrefs.SetInt("ArcadeSkipHelp", 1));
        World.Do("level 2");
        Assert.False(World.Find<ControllerArcade>().PanelStart.activeSelf);
        Assert.Contains("BottomCentre", AdmobAds.Ads.banners);
    }

    [Fact]
    public void Drawn_bow_aims_and_the_release_shoots_with_the_drag_force()
    {
        Level(1);
        Shooter s = Shooter.shooterr;
        World.Do("press 0.5 0.5", "drag 0.7 0.45");
        Assert.True(s.TPV_CrossHair.activeSelf);
        World.Do("release 0.7 0.45");
        Assert.False(s.TPV_CrossHair.activeSelf);
        // Sensitivity 2.5 gives (-50, 7.5), clamped to a length of 45.
        Vector3 v = s.currentArrow.GetComponent<Rigidbody>().velocity;
        // (-50, 7.5) has a length of about 50.56, so scaling by 45/50.56 ≈ 0.89 gives (-44.5,
        // 6.68); precision 1 compares to one decimal place.
        Assert.Equal(-44.5f, v.x, 1);
        Assert.Equal(6.68f, v.y, 1);
        // Resumed play runs at 1.5 (see ControlsTests), so 0.8 means the game is slowed after the
        // release.
        Assert.Equal(0.8f, Time.timeScale);
    }

    [Fact]
    public void Medium_draw_flies_past_the_spawn_point()
    {
        Level(7);
        World.Shoot("0.62", "0.47", "3");
        // Arrows fly toward negative x, as the velocity in the drag test shows, so this passes
        // only if the arrow kept going below x 20.
        Assert.True(Engine.objects.First(go => go.name == "Arrow(Clone)").transform.position.x < 20f);
    }

    [Fact]
    public void Drag_into_the_screen_edge_cancels_the_shot()
    {
        Level(1);
        // 0.99 is next to the right edge; the test expects that release to undo the draw instead
        // of shooting.
        World.Do("press 0.5 0.5", "drag 0.99 0.45", "release 0.99 0.45");
        Assert.True(Shooter.shooterr.currentArrow.GetComponent<Rigidbody>().isKinematic);
        Assert.False(Shooter.shooterr.TPV_CrossHair.activeSelf);
        Assert.Equal(110f, Camera.main.fieldOfView);
        Assert.Equal("Bow_Back_Clip", Shooter.shooterr.Bow.GetComponent<Animator>().state);
    }

    [Fact]
    public void Centre_hit_scores_ten_with_popup_marker_and_a_saved_best()
    {
        ControllerArcade a = Level(1);
        World.Do("press 0.5 0.5", "drag 0.7 0.45", "release 0.7 0.45", "wait 1.2");
        Assert.Equal("10", a.scoreTxt.text);
        Assert.Equal("2", a.arrowsCountTxt.text);
        Assert.Equal("10", a.pop_t_targetScore.text);
        Assert.True(a.hitPointUI.activeSelf);
        // Sector 4 is the one the centre hit lights at full alpha; a miss sets it back to 0.5, as
        // the miss test shows.
        Assert.Equal(1f, a.sectorSprites[4].color.a);
        Assert.Contains("\"bs_arcade\":10", World.SaveFile);
        Assert.False(GameController.data.isPlaying);
        World.Do("wait 1");
        Assert.True(GameController.data.isPlaying);
    }

    [Fact]
    public void Off_centre_hits_score_by_ring()
    {
        ControllerArcade a = Level(1);
        World.Shoot("0.7", "0.46");
        // 0.46 lands one ring out and scores 6; 0.44 then adds 5, so the total is 6 + 5 = 11.
        Assert.Equal("6", a.scoreTxt.text);
        World.Shoot("0.7", "0.44");
        Assert.Equal("11", a.scoreTxt.text);
        Assert.Equal("+5", a.pop_t_targetScore.text);
    }

    [Fact]
    public void Five_different_rings_in_a_row_give_five_arrows_and_the_aim_bonus()
    {
        ControllerArcade a = Level(4);
        // Each y lands in a different ring, so the streak counts all four; with one arrow per
        // shot, level 4 must start with five for the count to reach 1.
        foreach (string y in new[] { "0.446", "0.45", "0.454", "0.456" })
            World.Shoot("0.7", y);
        Assert.Equal("1", a.arrowsCountTxt.text);
        World.Shoot("0.7", "0.46");
        // The fifth hit spends the last arrow and the bonus adds five: 1 - 1 + 5 = 5.
        Assert.Equal("30", a.scoreTxt.text);
        Assert.Equal("5", a.arrowsCountTxt.text);
        Assert.Equal("+5", a.pop_t_arrow.text);
        // The fifth hit in a row opens the aim bonus: trajectory dots while drawing.
        Assert.True(Shooter.shooterr.isAimExtended);
        World.Do("press 0.5 0.5", "drag 0.7 0.45");
        Assert.Contains(Engine.objects, go => go.name == "Dot(Clone)" && go.GetComponent<Renderer>().enabled);
        World.Do("release 0.7 0.45", "wait 2.5");
        World.Shoot("0.7", "0.6");
        World.Shoot("0.7", "0.6");
        Assert.False(Shooter.shooterr.isAimExtended);
    }

    [Fact]
    public void Miss_takes_an_arrow_and_resets_combos_and_sectors()
    {
        ControllerArcade a = Level(1);
        World.Shoot("0.7", "0.45");
        Assert.Equal(Color.green, a.aimLamps[0].color);
        // Level 1 has three arrows: the hit leaves 2 and the miss 1, while the score keeps the
        // hit's 10.
        World.Shoot("0.7", "0.6");
        Assert.Equal("1", a.arrowsCountTxt.text);
        Assert.Equal("10", a.scoreTxt.text);
        Assert.NotEqual(Color.green, a.aimLamps[0].color);
        Assert.Equal(0.5f, a.sectorSprites[4].color.a);
        Assert.Equal("-1", a.pop_t_arrow.text);
    }

    [Fact]
    public void Reaching_the_goal_completes_the_level_once()
    {
        ControllerArcade a = Level(1);
        // Three centre hits make 30, past level 1's goal of 25; Continous_Pass is preset before
        // them.
        GameManager.Instance.Continous_Pass = 2;
        World.Shoot("0.7", "0.45");
        World.Shoot("0.7", "0.45");
        World.Shoot("0.7", "0.45");
        GameController g = GameController.data;
        Assert.False(g.Panel_Success.activeSelf);
        World.Do("wait 2");
        Assert.True(g.Panel_Success.activeSelf);
        Assert.Equal("Good Job Player", g.Good_Job_Text.text);
        Assert.Equal(100, PlayerPrefs.GetInt("TotalCoins"));
        Assert.Equal(1, PlayerPrefs.GetInt("unlocklevel"));
        Assert.True(g.RatePanel.activeSelf);
        Assert.Contains("[Analytics] LevelComplete Level=1, CoinsAwarded=100, TotalCoins=100", World.Out.ToString());
        // Calling Level_Complete again must not pay coins twice, so the total stays 100.
        g.Level_Complete();
        Assert.Equal(100, PlayerPrefs.GetInt("TotalCoins"));
    }

    [Fact]
    public void Running_out_below_the_goal_fails_the_level()
    {
        Level(1);
        GameManager.Instance.Continous_Fail = 2;
        // Three misses spend level 1's three arrows, leaving 0 points against the goal of 25.
        World.Shoot("0.7", "0.6");
        World.Shoot("0.7", "0.6");
        World.Shoot("0.7", "0.6", "1.5");
        GameController g = GameController.data;
        Assert.False(g.Panel_Fail.activeSelf);
        World.Do("wait 1");
        Assert.True(g.Panel_Fail.activeSelf);
        Assert.True(g.RatePanel.activeSelf);
        Assert.Contains("[Analytics] LevelFail Level=1", World.Out.ToString());
    }
}
