/*
 * Drives the pause menu with scripted input and checks its animation, time scale, button states,
 * sounds, stored volumes and dialogs. Each test starts the level and opens the menu with Pause.
 * The Down, Right, Left and Submit arrays are command lists for Run, each holding one input plus
 * the time it needs to settle.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests : Play
{
    /// <summary>
    /// Each step pushes the axis for one 0.02 s frame and waits 0.3 s after release, so it moves
    /// the selection once. A held axis moves it again somewhere between 0.1 and 0.4 s, as the
    /// navigation test shows.
    /// </summary>
    static readonly string[] Down = { "axis Vertical -1", "wait 0.02", "axis Vertical 0", "wait 0.3" };
    static readonly string[] Right = { "axis Horizontal 1", "wait 0.02", "axis Horizontal 0", "wait 0.3" };
    static readonly string[] Left = { "axis Horizontal -1", "wait 0.02", "axis Horizontal 0", "wait 0.3" };
    static readonly string[] Submit = { "tap Submit", "wait 0.35" };

    [Fact]
    public void PauseUnfoldsTheMenuAndResumeFoldsItBack()
    {
        Start(platform: 0);
        // Right after Pause the display is still unfolding, at y scale 36 with its texture offset
        // at 0.8. By 0.6 s it is full size, 320 by 180, and held horizontal input leaves the
        // player still.
        Run("wait 0.1", "tap Pause");
        Assert.Equal(0.00001f, Time.timeScale);
        Assert.True(Get<Camera>("GUI").enabled);
        Assert.True(Find("MenuCanvas").activeSelf);
        Assert.Equal(36f, Find("GuiDisplay").transform.localScale.y);
        Assert.Equal(0.8f, Get<Renderer>("GuiDisplay").material.mainTextureOffset.y, 4);
        Run("axis Horizontal -1", "wait 0.6", "axis Horizontal 0");
        Assert.Equal(new Vector3(320, 180, 1), Find("GuiDisplay").transform.localScale);
        Assert.Equal(0f, Get<Rigidbody2D>("Player").velocity.x);
        Assert.Equal(CustomButton.State.Highlighted, Get<CustomButton>("Continue").buttonState);

        // Closing folds the display back through y scale 144. After 0.6 s the display is hidden,
        // time runs again and its scale is already reset to full size.
        Run("tap Pause");
        Assert.Equal(144f, Find("GuiDisplay").transform.localScale.y);
        Run("wait 0.6");
        Assert.False(Find("GuiDisplay").activeSelf);
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(new Vector3(320, 180, 1), Find("GuiDisplay").transform.localScale);
        Assert.Equal(CustomButton.State.Normal, Get<CustomButton>("Continue").buttonState);
        Assert.False(GUIManager.guiShown);
    }

    [Fact]
    public void NavigationMovesOncePerDelayAndStopsAtMissingLinks()
    {
        Start(platform: 0);
        // Up at Continue keeps Continue highlighted. Down plays ButtonSelect and moves to Options,
        // and holding 0.3 s more moves on to Restart.
        Run("wait 0.1", "tap Pause", "wait 0.6", "axis Vertical 1", "wait 0.1", "axis Vertical 0");
        Assert.Equal(CustomButton.State.Highlighted, Get<CustomButton>("Continue").buttonState);
        Printed();
        Run("axis Vertical -1", "wait 0.1");
        Assert.Contains("GUI plays ButtonSelect", Printed());
        Assert.Equal(CustomButton.State.Highlighted, Get<CustomButton>("Options").buttonState);
        Assert.Equal(CustomButton.State.Normal, Get<CustomButton>("Continue").buttonState);
        Run("wait 0.3", "axis Vertical 0");
        Assert.Equal(CustomButton.State.Highlighted, Get<CustomButton>("Restart").buttonState);
    }

    [Fact]
    public void HeldSubmitBlocksCancelAndPauseThenItsReleaseRunsTheAction()
    {
        Start(platform: 0);
        Run("wait 0.1", "tap Pause", "wait 0.6");
        Run(Down);
        Printed();
        // While Submit is held, Options shows its pressed sprite with the label 2 units down, and
        // Cancel and Pause do nothing. Only the release opens the options panel, with Sound
        // selected.
        Run("press Submit", "wait 0.05");
        Assert.Contains("GUI plays ButtonPress", Printed());
        Assert.Equal("OptionsPressed", Get<Image>("Options").sprite.name);
        Assert.Equal(new Vector3(0, -2, 0), Find("OptionsLabel").transform.localPosition);
        Run("tap Cancel", "tap Pause", "wait 0.7");
        Assert.True(Find("MainMenu").activeSelf);
        Assert.True(GUIManager.guiShown);
        Run("release Submit", "wait 0.05");
        Assert.True(Find("OptionsMenu").activeSelf);
        Assert.Equal(CustomButton.State.Highlighted, Get<CustomButton>("Sound").buttonState);
    }

    [Fact]
    public void VolumeLevelsWrapMapToDecibelsAndAreRestored()
    {
        Start(platform: 0);
        Run("wait 0.1");
        GUIManager gui = Get<GUIManager>("GUI");
        Assert.Equal("Music: 4/5", Get<Text>("MusicLabel").text);
        Run("tap Pause", "wait 0.6");
        Run(Down);
        Run(Submit);
        // Sound starts at 5, and Right wraps it to 0, which is saved in PlayerPrefs and reads -80
        // dB on the mixer. Level 1 reads -20 dB, and Left twice from 1 wraps past 0 back to 5.
        Run(Right);
        Assert.Equal("Sound: 0/5", Get<Text>("SoundLabel").text);
        Assert.Equal(0, PlayerPrefs.GetInt("SoundVol", -1));
        gui.audioMixer.GetFloat("SoundVol", out float decibels);
        Assert.Equal(-80f, decibels);
        Run(Right);
        gui.audioMixer.GetFloat("SoundVol", out decibels);
        Assert.Equal(-20f, decibels);
        Run(Left);
        Run(Left);
        Assert.Equal("Sound: 5/5", Get<Text>("SoundLabel").text);
        Run(Down);
        Printed();
        // Submit on the Music row raises it from 4 to 5, which reads 0 dB, and plays no
        // ButtonSelect. A fresh start reads the stored level back into the label and the mixer.
        Run(Submit);
        Assert.DoesNotContain("ButtonSelect", Printed());
        Assert.Equal("Music: 5/5", Get<Text>("MusicLabel").text);
        gui.audioMixer.GetFloat("MusicVol", out decibels);
        Assert.Equal(0f, decibels);

        Start(platform: 0);
        Run("wait 0.1");
        Assert.Equal("Music: 5/5", Get<Text>("MusicLabel").text);
        Get<GUIManager>("GUI").audioMixer.GetFloat("MusicVol", out decibels);
        Assert.Equal(0f, decibels);
    }

    [Fact]
    public void CancelGoesBackOnePanelAtATimeToTheButtonThatOpenedIt()
    {
        Start(platform: 0);
        Run("wait 0.1", "tap Pause", "wait 0.6");
        Run(Down);
        Run(Submit);
        Run(Down);
        Run(Down);
        Run(Submit);
        Assert.True(Find("HelpMenu").activeSelf);
        // Each Cancel closes one panel and highlights the button that opened it: Help, then
        // Options, then Exit after the exit dialog. A last Cancel hides the menu.
        Run("tap Cancel");
        Assert.True(Find("OptionsMenu").activeSelf);
        Assert.Equal(CustomButton.State.Highlighted, Get<CustomButton>("Help").buttonState);
        Run("tap Cancel");
        Assert.True(Find("MainMenu").activeSelf);
        Assert.Equal(CustomButton.State.Highlighted, Get<CustomButton>("Options").buttonState);
        Run("wait 0.3");
        Run(Down);
        Run(Down);
        Run(Submit);
        Assert.True(Find("ExitDialog").activeSelf);
        Run("tap Cancel");
        Assert.False(Find("ExitDialog").activeSelf);
        Assert.Equal(CustomButton.State.Highlighted, Get<CustomButton>("Exit").buttonState);
        Run("tap Cancel", "wait 0.6");
        Assert.False(GUIManager.guiShown);
    }

    [Fact]
    public void RestartDialogReloadsTheGameOnYes()
    {
        Start(platform: 2);
        Run("wait 0.1", "tap Pause", "wait 0.6");
        Run(Down);
        Run(Down);
        Run(Submit);
        Assert.True(Find("RestartDialog").activeSelf);
        // The dialog's first choice only closes it. Submit, Down, Submit picks the other choice
        // and reloads: a new GUIManager, the old one destroyed, time at 1 and Maple as the
        // selected platform.
        Run(Submit);
        Assert.False(Find("RestartDialog").activeSelf);
        Assert.Equal(CustomButton.State.Highlighted, Get<CustomButton>("Restart").buttonState);
        GUIManager before = GUIManager.Instance;
        Run(Submit);
        Run(Down);
        Run(Submit);
        Assert.NotSame(before, GUIManager.Instance);
        Assert.True(before == null);
        Assert.Equal(1f, Time.timeScale);
        Assert.False(GUIManager.guiShown);
        Assert.False(Find("PlatformSelection").activeSelf);
        Assert.Equal(SimulatedPlatform.VirtualPlatform.Maple, Get<SimulatedPlatform>("MainCamera").selectedPlatform);
    }

    [Fact]
    public void ExitDialogQuitsOnYes()
    {
        Start(platform: 0);
        Run("wait 0.1", "tap Pause", "wait 0.6");
        Run(Down);
        Run(Down);
        Run(Down);
        Run(Submit);
        // The exit dialog works the same way: its first choice closes it without quitting, and the
        // one below quits and prints quit.
        Run(Submit);
        Assert.False(Engine.quit);
        Assert.Equal(CustomButton.State.Highlighted, Get<CustomButton>("Exit").buttonState);
        Run(Submit);
        Run(Down);
        Run(Submit);
        Assert.True(Engine.quit);
        Assert.Contains("quit", Printed());
    }

    [Fact]
    public void ShadowFollowsTheDisplayAndHidesWithIt()
    {
        Start(platform: 1);
        Run("wait 0.1");
        Assert.False(Get<Renderer>("GuiShadowDisplay").enabled);
        Run("tap Pause", "wait 0.6");
        Renderer shadow = Get<Renderer>("GuiShadowDisplay");
        // On platform 1 the shadow display is enabled only while the menu shows. It takes the
        // display's scale and texture settings and sits offset by 4 and -4.
        Assert.True(shadow.enabled);
        Assert.Equal(Find("GuiDisplay").transform.localScale, shadow.transform.localScale);
        Assert.Equal(Find("GuiDisplay").transform.localPosition + new Vector3(4, -4, 0), shadow.transform.localPosition);
        Assert.Equal(Get<Renderer>("GuiDisplay").material.mainTextureScale, shadow.material.mainTextureScale);
        Assert.Equal(Get<Renderer>("GuiDisplay").material.mainTextureOffset, shadow.material.mainTextureOffset);
        Run("tap Pause", "wait 0.6");
        Assert.False(shadow.enabled);
    }
}
