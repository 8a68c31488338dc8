/*
 * Tests for music, effect volumes, the save file, the FPS label, the target animation and landed
 * arrows. Each test boots a fresh World and drives it with player command strings through
 * World.Do. It then checks component state, the save file or the captured console output. Tests
 * that need a prepared save write it in the callback World.Start runs before the scenes boot.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SoundSaveTests
{
    /// <summary>
    /// Writes into whatever World.Folder currently holds, so it only targets the new world when
    /// called from the callback passed to World.Start, which creates the folder first.
    /// </summary>
    static void SaveFile(string json) => File.WriteAllText(Path.Combine(World.Folder, "gameData.dat"), json);

    [Fact]
    public void Music_plays_the_next_track_when_one_ends_only_in_play()
    {
        World.Start();
        SoundController s = SoundController.data;
        Assert.True(s.musicSource.isPlaying);
        AudioClip first = s.musicSource.clip;
        s.musicSource.Stop();
        World.Do("wait 0.1");
        // The expected track wraps around the list: with three tracks and the first at index 2, (2
        // + 1) % 3 gives index 0.
        int next = (Array.IndexOf(s.tracks, first) + 1) % s.tracks.Length;
        Assert.Same(s.tracks[next], s.musicSource.clip);
        Assert.True(s.musicSource.isPlaying);
        // Once play is off, a stopped track is expected to stay stopped rather than be replaced.
        GameController.data.isPlaying = false;
        s.musicSource.Stop();
        World.Do("wait 0.1");
        Assert.False(s.musicSource.isPlaying);
    }

    [Fact]
    public void Volumes_come_from_the_save_file_and_the_sliders_set_them()
    {
        World.Start(() => SaveFile("{\"sensivity\":2,\"music_volume\":0.6,\"sound_volume\":0.4}"));
        SoundController s = SoundController.data;
        Assert.Equal(0.6f, s.musicSource.volume);
        Assert.Equal(0.4f, s.soundVolumeSlider.value);
        Assert.All(s.soundSources, a => Assert.Equal(0.4f, a.volume));
        World.Do("set SoundController.musicVolumeSlider 0.2", "set SoundController.soundVolumeSlider 0.7");
        Assert.Equal(0.2f, s.musicSource.volume);
        // Index 2 assumes at least three effect sources.
        Assert.Equal(0.7f, s.soundSources[2].volume);
        Assert.Equal(0.2f, IO.data.music_volume);
        Assert.Equal(0.7f, IO.data.sound_volume);
        // The next track started after this stop must keep the slider's volume, not the one from
        // the save.
        s.musicSource.Stop();
        World.Do("wait 0.1");
        Assert.Equal(0.2f, s.musicSource.volume);
    }

    [Fact]
    public void Effects_go_to_the_first_idle_source_and_drop_when_all_are_busy()
    {
        World.Start();
        World.Do("click SoundController.PlayUIButton");
        Assert.Contains("[sound] Sound1 plays ui_button", World.Out.ToString());
        // The second game_over lands on Sound3 because Sound1 and Sound2 are still busy with the
        // earlier effects.
        World.Do("click SoundController.PlayGameOver", "click SoundController.PlayGameOver");
        Assert.Contains("[sound] Sound3 plays game_over", World.Out.ToString());
        // The test expects the error effect to be dropped, which holds only if exactly three
        // sources exist and all are busy.
        World.Do("click SoundController.PlayErrorSound");
        Assert.DoesNotContain("plays error", World.Out.ToString());
    }

    [Fact]
    public void Missing_or_unreadable_save_gives_the_defaults()
    {
        World.Start();
        // With no save present, the first boot writes the defaults together with zeroed best
        // scores.
        Assert.Equal("{\"sensivity\":2.5,\"music_volume\":0.3,\"sound_volume\":1,\"bs_arcade\":0,\"bs_time\":0,\"bs_distance\":0}", World.SaveFile);
        World.Start(() => SaveFile("not json"));
        Assert.Equal(2.5f, IO.data.sensivity);
        Assert.Equal(0.3f, IO.data.music_volume);
        Assert.Equal(1f, IO.data.sound_volume);
    }

    [Fact]
    public void First_save_keeper_outlives_scene_loads_and_copies_load_then_go()
    {
        World.Start();
        IO first = IO.data;
        first.sensivity = 1.5f;
        first.Save();
        World.Do("level 1");
        Assert.Same(first, IO.data);
        Assert.NotSame(first, IO.io);
        Assert.Equal(1.5f, IO.io.sensivity);
        // The copy's fields were readable just above, yet it is expected to compare equal to null
        // once gone.
        Assert.True(IO.io == null);
    }

    [Fact]
    public void Fps_label_refreshes_every_half_second()
    {
        World.Start();
        World.Do("level 1", "wait 0.3");
        Text label = World.Find<HUDFPS>().GetComponent<Text>();
        // After 0.3 seconds the label has not refreshed yet; after 1.1 seconds in total it has.
        Assert.Equal("", label.text);
        World.Do("wait 0.8");
        Assert.Equal("FPS 60.0", label.text);
    }

    [Fact]
    public void Target_mode_plays_its_animation_and_speed_is_set()
    {
        World.Start();
        World.Do("level 1", "click Target.SetTargetMode 2");
        Animator animator = World.Find<Target>().GetComponent<Animator>();
        Assert.Equal("target_2", animator.state);
        World.Do("click Target.SetTargetMode 7", "click Target.SetTargetSpeed 0.5");
        // An unknown mode such as 7 is expected to leave the current animation in place.
        Assert.Equal("target_2", animator.state);
        Assert.Equal(0.5f, animator.speed);
    }

    [Fact]
    public void Landed_arrow_hides_after_its_lifetime_unless_arrows_stay()
    {
        World.Start();
        World.Do("level 1", "wait 0.5");
        GameManager.Instance.isArrowStay = false;
        GameObject arrow = Shooter.shooterr.currentArrow;
        World.Shoot("0.7", "0.6", "0.9");
        // The last argument is the wait after release, so the arrow is still shown 0.9 seconds on
        // and hidden by 1.4 seconds.
        Assert.True(arrow.activeSelf);
        World.Do("wait 0.5");
        Assert.False(arrow.activeSelf);
        World.Shoot("0.7", "0.6", "0.1");
        Assert.Equal(2, Engine.objects.Count(go => go.name == "Arrow(Clone)"));
    }
}
