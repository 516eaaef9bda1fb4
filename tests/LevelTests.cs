/*
 * Plays the level from scripted commands and checks the scene after each step. The checks cover
 * the camera's screen-by-screen transition with its near-frozen time scale, the minimap fog and
 * icon, music tags per screen, what comes back when a screen is left, the lift, the plate and
 * door, the hint sign, the music's loop order and the wheel. Every test starts the level with
 * Start(platform: 0), directly or through StartMusicWithTag, then reads objects with Find and Get
 * and output text with Printed.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LevelTests : Play
{
    static float CameraX
    {
        get { return Find("GameCamera").transform.position.x; }
    }

    [Fact]
    public void CameraMovesScreenByScreenAndTheMinimapFollows()
    {
        Start(platform: 0);
        Run("wait 0.1");
        Assert.True(Get<LevelScreen>("Screen1").visited);
        Assert.False(Find("Fog1").activeSelf);
        Assert.Equal(Find("Fog1").transform.position + new Vector3(0, 2, 0), Find("PlayerIcon").transform.position);
        Assert.Equal(new[] { MusicManager.MusicTag.Normal }, MusicManager.Instance.currentTags);
        Assert.False(Get<LevelScreen>("Screen2").visited);

        // x 130 lies past the first screen, so a transition starts. 0.75 s in, the time scale is
        // held at 0.00001 and the camera is midway, between 100 and 140. 0.9 s later the camera
        // has reached 240 and time is back to 1.
        Run("place Player 130 -56", "wait 0.75");
        Assert.Equal(0.00001f, Time.timeScale);
        Assert.InRange(CameraX, 100, 140);
        Run("wait 0.9");
        Assert.Equal(240f, CameraX);
        Assert.Equal(1f, Time.timeScale);
        Assert.True(Get<LevelScreen>("Screen2").visited);
        Assert.False(Find("Fog2").activeSelf);
        Assert.Equal(Find("Fog2").transform.position + new Vector3(0, 2, 0), Find("PlayerIcon").transform.position);
        Assert.Equal(new[] { MusicManager.MusicTag.Spikes, MusicManager.MusicTag.Platforms }, MusicManager.Instance.currentTags);
    }

    [Fact]
    public void AScreenWithoutAMinimapCellStillSetsItsMusicTags()
    {
        Start(platform: 0);
        Run("wait 0.1");
        Get<LevelScreen>("Screen2").minimapCellFog = null;
        Vector3 icon = Find("PlayerIcon").transform.position;
        Run("place Player 130 -56", "wait 1.65");
        Assert.True(Get<LevelScreen>("Screen2").visited);
        Assert.Equal(icon, Find("PlayerIcon").transform.position);
        Assert.Equal(new[] { MusicManager.MusicTag.Spikes, MusicManager.MusicTag.Platforms }, MusicManager.Instance.currentTags);
    }

    [Fact]
    public void TransitionNeedsBothFollowPointsAcrossAndWaitsForTheMenu()
    {
        Start(platform: 0);
        // At x 116 no transition starts, since 0.2 s later the camera is still at 0 and time runs
        // at full speed; x 130 does start one.
        Run("wait 0.1", "place Player 116 -56", "wait 0.2");
        Assert.Equal(0f, CameraX);
        Assert.Equal(1f, Time.timeScale);

        // Pausing 0.3 s into the move holds the camera still through the whole second of pause.
        // Once resumed, the move runs on at time scale 0.00001 and ends at 240.
        Run("place Player 130 -56", "wait 0.3", "tap Pause");
        float x = CameraX;
        Run("wait 1");
        Assert.Equal(x, CameraX);
        Run("tap Pause", "wait 0.6");
        Assert.Equal(0.00001f, Time.timeScale);
        Run("wait 1.5");
        Assert.Equal(240f, CameraX);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void LeavingAScreenBringsBackItsEnemiesAmmoAndLifts()
    {
        Start(platform: 0);
        // Picking up the ammo and setting its Hidden state hides it. 1.7 s after moving to the
        // second screen, just over the 1.65 s a transition takes, the ammo is active again with
        // its collider on.
        Run("wait 0.1", "touch Ammo Player", "state Ammo Hidden");
        Assert.False(Find("Ammo").activeSelf);
        Run("place Player 130 -56", "wait 1.7");
        Assert.True(Find("Ammo").activeSelf);
        Assert.True(Get<BoxCollider2D>("Ammo").enabled);

        Run("tap Fire1", "touch Bullet(Clone) Enemy", "wait 2");
        Assert.False(Get<Renderer>("Enemy").enabled);
        Assert.True(Find("Lift").transform.position.y > -40);
        // Going back left leaves the second screen, which brings back its shot enemy (renderer,
        // collider and the Respawn flag) and puts the lift at rest at its start, 280 by -40.
        Run("place Player -100 -56", "wait 1.7");
        Assert.True(Get<Renderer>("Enemy").enabled);
        Assert.True(Get<BoxCollider2D>("Enemy").enabled);
        Assert.True(Get<Animator>("Enemy").GetBool("Respawn"));
        Assert.Equal(new Vector3(280, -40, 0), Find("Lift").transform.position);
        Assert.False(Get<Moving>("Lift").isMoving);
    }

    [Fact]
    public void LiftMovesOnWholeUnitsTurnsAndCarriesThePlayer()
    {
        Start(platform: 0);
        Run("wait 0.1", "place Player 130 -56", "wait 1.7");
        Transform lift = Find("Lift").transform;
        Run("wait 1");
        float y = lift.position.y;
        Assert.InRange(y, -25, -15);
        Assert.Equal(Mathf.Floor(y), y);
        int climbed = (int)(y + 40);
        // The rail frame steps backwards as the lift climbs. At y -20, climbed is 20 and 20 % 4 is
        // 0, so Rail0. At y -19, climbed is 21 and 4 - 1 gives Rail3. The outer % 4 turns 4 into
        // 0.
        Assert.Equal("Rail" + (4 - climbed % 4) % 4, Get<SpriteRenderer>("Rail").sprite.name);
        Run("wait 1.5");
        Assert.InRange(lift.position.y, -15, -5);

        Transform player = Find("Player").transform;
        // Touching the lift from 6 units above parents the player to it, and the lift carries the
        // player at that height. Part undoes this, and a touch on the lift followed by one on the
        // enemy leaves the player unparented.
        Run("place Player 280 " + (lift.position.y + 6), "touch Lift Player", "wait 0.3");
        Assert.Same(lift, player.parent);
        Assert.Equal(lift.position.y + 6, player.position.y);
        Run("part Lift Player");
        Assert.Null(player.parent);
        Run("touch Lift Player", "touch Enemy Player", "wait 0.05");
        Assert.Null(player.parent);
    }

    [Fact]
    public void PlatePressedOnceMovesTheDoorWithItsSound()
    {
        Start(platform: 0);
        Run("wait 0.1", "touch Plate Player", "touch Plate Player");
        Assert.True(Get<Animator>("Plate").GetBool("Pressed"));
        Assert.Equal(new Vector2(10, 1), Get<BoxCollider2D>("Plate").size);
        Assert.Single(Printed().Split('\n'), line => line.Contains("Plate plays PlatePress once"));
        Run("wait 0.3");
        Assert.Contains("WallMoveSound plays WallMove", Printed());
        Run("wait 1");
        Assert.Equal(new Vector2(16, 8), Get<SpriteRenderer>("Door").size);
        Assert.Equal(new Vector3(350, -20, 0), Find("Door").transform.position);
        AudioSource wallSound = Get<AudioSource>("WallMoveSound");
        Assert.True(wallSound.isPlaying && wallSound.volume < 0.7f);
        Run("wait 0.4");
        Assert.False(wallSound.isPlaying);
        Assert.Equal(1f, wallSound.volume);

        Start(platform: 0);
        Run("wait 0.1", "tap Fire1", "touch Bullet(Clone) Plate");
        Assert.True(Get<Animator>("Plate").GetBool("Pressed"));
    }

    [Fact]
    public void HintBlinksItsSignAndReactivatesAmmo()
    {
        Start(platform: 0);
        // Timed from the touch, the sign is on at 0.25 s, off at 0.35 s and on again at 1.15 s.
        Run("wait 0.1", "touch Hint Player", "wait 0.25");
        Assert.True(Find("HintSign").activeSelf);
        Run("wait 0.1");
        Assert.False(Find("HintSign").activeSelf);
        Run("wait 0.8");
        Assert.True(Find("HintSign").activeSelf);

        Run("touch Ammo2 Player", "state Ammo2 Hidden", "touch AmmoHint Player");
        Assert.True(Find("Ammo2").activeSelf);
        Assert.True(Get<BoxCollider2D>("Ammo2").enabled);
    }

    [Fact]
    public void MusicGoesFromLoopToLoopAndOnToTheNextSong()
    {
        Start(platform: 0);
        Run("wait 0.1");
        // The Music object holds two sources. The first starts nearly silent on the song's Start
        // clip, while the second waits on the Normal clip at volume 0. By 4.2 s the two have
        // swapped to full and silent, and by 12.2 s the first plays the Variation clip.
        AudioSource[] sources = Find("Music").GetComponents<AudioSource>();
        string song = sources[0].clip.name.Replace("Start", "");
        Assert.Equal(song + "Normal", sources[1].clip.name);
        Assert.Equal(0f, sources[1].volume);
        Assert.InRange(sources[0].volume, 0.01f, 0.1f);
        Run("wait 4.1");
        Assert.Equal(1f, sources[1].volume);
        Assert.Equal(0f, sources[0].volume);
        Run("wait 8");
        Assert.Equal(song + "Variation", sources[0].clip.name);
        Assert.Equal(1f, sources[0].volume);
        Printed();
        Run("wait 28");
        string next = song == "SongA" ? "SongB" : "SongA";
        Assert.Contains("Music plays " + next + "Start", Printed());
    }

    // song A has the tag Spikes and lacks Platforms, song B the other way round
    string StartMusicWithTag(bool songHasTag)
    {
        Start(platform: 0);
        Run("wait 0.1");
        string song = Get<AudioSource>("Music").clip.name.Replace("Start", "");
        // SongA with songHasTag true gives true == true, so Spikes, which SongA has. SongB with
        // true gives false, so Platforms, which SongB has. False flips both.
        bool spikes = (song == "SongA") == songHasTag;
        MusicManager.Instance.currentTags = new[] { spikes ? MusicManager.MusicTag.Spikes : MusicManager.MusicTag.Platforms };
        Run("wait 12.1");
        return song;
    }

    [Fact]
    public void ARepeatedTagFallsBackToNormalAndAMissingTagPlaysNormal()
    {
        string song = StartMusicWithTag(true);
        AudioSource[] sources = Find("Music").GetComponents<AudioSource>();
        // With a tag the song has, that tag's clip plays where Variation did, and the next loop
        // falls back to Normal at full volume. With a tag it lacks, Normal plays at once.
        Assert.Equal(song + (song == "SongA" ? "Spikes" : "Platforms"), sources[0].clip.name);
        Run("wait 4");
        Assert.Equal(song + "Normal", sources[1].clip.name);
        Assert.Equal(1f, sources[1].volume);

        song = StartMusicWithTag(false);
        sources = Find("Music").GetComponents<AudioSource>();
        Assert.Equal(song + "Normal", sources[0].clip.name);
        Assert.Equal(1f, sources[0].volume);
    }

    [Fact]
    public void WheelSpinsWithTheArrowKeysAndBlursItsMaterial()
    {
        Start(platform: 0);
        Material blur = Get<Renderer>("WheelBlur").material;
        Run("tap UpArrow");
        // A single tap gives 0.04. Holding Up for 0.5 s or Down for 1 s both end at a size of 0.25
        // with the key's sign, and the wheel's x spin reads 100.
        Assert.Equal(0.04f, blur.GetFloat("_MotionAmount"), 4);
        Run("press UpArrow", "wait 0.5", "release UpArrow");
        Assert.Equal(0.25f, blur.GetFloat("_MotionAmount"));
        Run("press DownArrow", "wait 1", "release DownArrow");
        Assert.Equal(-0.25f, blur.GetFloat("_MotionAmount"));
        Assert.Equal(100f, Get<Rigidbody>("Wheel").angularVelocity.x, 3);
    }
}
