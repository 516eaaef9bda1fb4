/*
 * Checks the platform selection screen: the intro and its fades, moving between platforms, demo
 * locks, and the look each chosen platform gives the cameras, displays and audio. Play.Start with
 * no platform turns the selection on, while a platform number saves that platform and goes
 * straight to the game. A move is typed as a 0.3 s hold on the horizontal axis, a release, and a
 * 0.5 s wait. Some tests call Start several times to reload the scene on other platforms.
 */
using UnityEngine;
using UnityEngine.PostProcessing;
using UnityEngine.UI;
using Xunit;

public class SelectionTests : Play
{
    [Fact]
    public void IntroLeadsToTheSelectionAndSubmitStartsTheChosenPlatform()
    {
        Start();
        // After 0.6 s the white fade is fully clear but the title is still hidden. The title shows
        // by 7.8 s, and by then the intro text is hidden.
        Run("wait 0.6");
        Assert.Equal(0f, Get<Image>("WhiteFade").material.GetColor("_Color").a);
        Assert.False(Find("Title").activeSelf);
        Run("wait 7.2");
        Assert.True(Find("Title").activeSelf);
        Assert.False(Find("IntroText").activeSelf);

        // One step right selects SomeToyAdvanced: its slot moves to 0, 0, 9 and its border grows
        // to 660 by 440, while SomeToy's border stays at 450 by 300.
        Run("axis Horizontal 1", "wait 0.3", "axis Horizontal 0", "wait 0.5");
        Assert.Equal("About SomeToyAdvanced", Get<Text>("Description").text);
        Assert.Equal(new Vector3(0, 0, 9), Find("SlotSomeToyAdvanced").transform.localPosition);
        Assert.Equal(new Vector2(660, 440), Get<SpriteRenderer>("BorderSomeToyAdvanced").size);
        Assert.Equal(new Vector2(450, 300), Get<SpriteRenderer>("BorderSomeToy").size);

        Printed();
        // Submit prints the selection sound, saves platform 1 and selects that platform. By 1.5 s
        // the game has replaced the selection, and every music source is at volume 0.
        Run("tap Submit", "wait 1.5");
        Assert.Contains("PlaySelectionSound plays PlaySelection", Printed());
        Assert.Equal(1, PlayerPrefs.GetInt("SelectedPlatform", 0));
        Assert.Equal(SimulatedPlatform.VirtualPlatform.SomeToyAdvanced, Get<SimulatedPlatform>("MainCamera").selectedPlatform);
        Assert.True(Find("GameContainer").activeSelf);
        Assert.False(Find("PlatformSelection").activeSelf);
        Assert.All(Find("SelectionMusic").GetComponents<AudioSource>(), source => Assert.Equal(0f, source.volume));
    }

    [Fact]
    public void SubmitSkipsTheIntroOnlyOnceTheFirstFadeIsDone()
    {
        Start();
        // A Submit at the very start skips nothing, so the title is still hidden at 1.5 s. A
        // second Submit does show it by 2.7 s.
        Run("tap Submit", "wait 1.5");
        Assert.False(Find("Title").activeSelf);
        Run("tap Submit", "wait 1.2");
        Assert.True(Find("Title").activeSelf);
    }

    [Fact]
    public void SavedPlatformIsPreselectedAndTheChoiceWrapsBothWays()
    {
        // A saved 6 preselects Emulator. One step right wraps around to SomeToy, and one step left
        // wraps back to Emulator.
        PlayerPrefs.SetInt("SelectedPlatform", 6);
        Start();
        Run("wait 0.6", "tap Submit", "wait 1.2");
        Assert.Equal("About Emulator", Get<Text>("Description").text);
        Run("axis Horizontal 1", "wait 0.3", "axis Horizontal 0", "wait 0.5");
        Assert.Equal("About SomeToy", Get<Text>("Description").text);
        Run("axis Horizontal -1", "wait 0.3", "axis Horizontal 0", "wait 0.5");
        Assert.Equal("About Emulator", Get<Text>("Description").text);
    }

    [Fact]
    public void DemoLocksThePlatformsOutsideItsList()
    {
        // Demo mode shows the banner. On a platform outside the demo's list it shows NotAvailable
        // at full alpha and ignores Submit: no sound plays, the game does not start and nothing is
        // saved.
        Start(demo: true);
        Run("wait 0.6", "tap Submit", "wait 1.2");
        Assert.True(Find("DemoBanner").activeSelf);
        Run("axis Horizontal 1", "wait 0.3", "axis Horizontal 0", "wait 0.5");
        Assert.Equal(1f, Get<Text>("NotAvailable").color.a);
        Printed();
        Run("tap Submit", "wait 1.5");
        Assert.DoesNotContain("PlaySelection", Printed());
        Assert.False(Find("GameContainer").activeSelf);
        Assert.Equal(-1, PlayerPrefs.GetInt("SelectedPlatform", -1));
    }

    [Fact]
    public void AfterARestartTheGameStartsAtOnceOnTheSavedPlatform()
    {
        // A saved 3 skips the selection and starts the game on BlackWhiteTV.
        Start(platform: 3);
        Run("wait 0.1");
        Assert.False(Find("PlatformSelection").activeSelf);
        Assert.True(Find("GameContainer").activeSelf);
        Assert.Equal(SimulatedPlatform.VirtualPlatform.BlackWhiteTV, Get<SimulatedPlatform>("MainCamera").selectedPlatform);
    }

    [Fact]
    public void SelectionMusicCrossfadesIntoTheNextClip()
    {
        Start();
        // At 5.95 s the second source holds SelectionSongB, and the two volumes add up to 1 when
        // rounded to 3 decimals. By 6.15 s the crossfade is finished.
        Run("wait 5.95");
        AudioSource[] sources = Find("SelectionMusic").GetComponents<AudioSource>();
        Assert.Equal("SelectionSongB", sources[1].clip.name);
        Assert.InRange(sources[0].volume, 0.1f, 0.9f);
        Assert.Equal(1f, sources[0].volume + sources[1].volume, 3);
        Run("wait 0.2");
        Assert.Equal(0f, sources[0].volume);
        Assert.Equal(1f, sources[1].volume);
    }

    [Fact]
    public void ChosenPlatformSetsItsLook()
    {
        // Platform 1 uses its bgColors entry for both backgrounds, its own display materials,
        // interlace sprite and rig, and a camera of size 360 at y -180. It leaves the sfx pitch at
        // 1 and turns post-processing off.
        Start(platform: 1);
        Run("wait 0.1");
        SimulatedPlatform platform = Get<SimulatedPlatform>("MainCamera");
        Assert.Equal(platform.bgColors[1], Get<Camera>("MainCamera").backgroundColor);
        Assert.Equal(platform.bgColors[1], Get<Renderer>("GuiDisplayBg").material.color);
        Assert.Equal("DisplaySomeToyAdvanced", Get<Renderer>("Display").material.name);
        Assert.Equal("GuiDisplaySomeToyAdvanced", Get<Renderer>("GuiDisplay").material.name);
        Assert.Equal("InterlaceSomeToyAdvanced", Get<SpriteRenderer>("Interlace").sprite.name);
        Assert.True(Find("InterlaceCamera").activeSelf);
        Assert.True(Find("ShadowDisplay").activeSelf);
        Assert.True(Find("GuiShadowDisplay").activeSelf);
        Assert.True(Find("RigSomeToyAdvanced").activeSelf);
        Assert.False(Find("RigSomeToy").activeSelf);
        Assert.Equal(360f, Get<Camera>("CameraSomeToyAdvanced").orthographicSize);
        Assert.Equal(-180f, Find("CameraSomeToyAdvanced").transform.localPosition.y);
        platform.masterAudio.GetFloat("SfxPitch", out float pitch);
        Assert.Equal(1f, pitch);
        Assert.False(Get<PostProcessingBehaviour>("MainCamera").enabled);
    }

    [Fact]
    public void PlatformLooksFollowTheirOwnRules()
    {
        // The other platforms follow their own rules: 2 hides the interlace camera and the shadow
        // display, 3 lowers the sfx pitch to 0.8, 4 enables post-processing on both cameras, and 5
        // and 6 set their own camera size and offset.
        Start(platform: 2);
        Run("wait 0.1");
        Assert.False(Find("InterlaceCamera").activeSelf);
        Assert.False(Find("ShadowDisplay").activeSelf);
        Assert.Equal(420f, Get<Camera>("CameraMaple").orthographicSize);
        Assert.Equal(-120f, Find("CameraMaple").transform.localPosition.y);

        Start(platform: 3);
        Run("wait 0.1");
        Get<SimulatedPlatform>("MainCamera").masterAudio.GetFloat("SfxPitch", out float pitch);
        Assert.Equal(0.8f, pitch);

        Start(platform: 4);
        Run("wait 0.1");
        Assert.True(Get<PostProcessingBehaviour>("MainCamera").enabled);
        Assert.True(Get<PostProcessingBehaviour>("GuiScreenCamera").enabled);

        Start(platform: 5);
        Run("wait 0.1");
        Assert.Equal(480f, Get<Camera>("CameraColorNSBOS").orthographicSize);
        Assert.Equal(0f, Find("CameraColorNSBOS").transform.localPosition.y);

        Start(platform: 6);
        Run("wait 0.1");
        Assert.Equal(-80f, Find("CameraEmulator").transform.localPosition.y);

        // At a 1920 by 1080 fullscreen resolution the Emulator camera gets a size of 5. The
        // resolution is set back to 1280 by 720 before the asserts run.
        Screen.SetResolution(1920, 1080, true);
        Start(platform: 6);
        Run("wait 0.1");
        Screen.SetResolution(1280, 720, false);
        Assert.Equal(5f, Get<Camera>("CameraEmulator").orthographicSize);
        Assert.True(Find("RigEmulator").activeSelf);
    }
}
