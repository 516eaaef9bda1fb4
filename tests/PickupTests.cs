/*
 * Drives pickups through the host's text commands in a loaded game scene and checks the counters,
 * animator flags, colliders and printed sound lines they leave. Most tests start on platform 0
 * through Play.Start, which saves the platform so the selection is skipped, and then set the seed
 * before the first wait. Printed() returns the captured console text and also clears it, so a bare
 * call drops earlier output before the step being checked. The last two tests check what a scene
 * load sets up: the ids of coins and pots and the level screen each object is tied to.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Inherits Play, so each test gets its own temporary prefs file and captured console output, which
/// Dispose restores.
/// </summary>
public class PickupTests : Play
{
    // the level seed is rolled as the game container wakes; set it before the pickups start
    void StartWithSeed(int seed)
    {
        Start(platform: 0);
        GameProgress.randomSeed = seed;
        // Running frames after the assignment lets the pickups start with this seed, so callers
        // can read the counters straight away.
        Run("wait 0.1");
    }

    [Fact]
    public void CountersStartFromTheSceneAndACoinIsCollectedOnce()
    {
        StartWithSeed(1);
        // The pattern only checks that a seed from 0 to 3 was printed, not that it equals the one
        // set.
        Assert.Matches("This game's random seed is: [0-3]", Printed());
        // The totals depend on the scene and seed: with seed 1 that is three coins and one gem,
        // and the clip starts full at two bullets.
        Assert.Equal("0/3", Get<Text>("CoinsCounter").text);
        Assert.Equal("0/1", Get<Text>("GemsCounter").text);
        Assert.Equal("2/2", Get<Text>("BulletsCounter").text);

        // Touching twice shows that a coin counts only once: the counter reads 1/3, not 2/3, and
        // the pickup sound is printed a single time.
        Run("touch Coin1 Player", "touch Coin1 Player");
        Assert.Equal("1/3", Get<Text>("CoinsCounter").text);
        Assert.True(Get<Coin>("Coin1").collected);
        Assert.True(Get<Animator>("Coin1").GetBool("Collected"));
        Assert.False(Get<BoxCollider2D>("Coin1").enabled);
        Assert.Single(Printed().Split('\n'), line => line.Contains("Coin1 plays Coin1Pickup"));
        // The test forces the animator into Hidden instead of waiting for the animation, and that
        // state deactivates the coin.
        Run("state Coin1 Hidden");
        Assert.False(Find("Coin1").activeSelf);
    }

    [Fact]
    public void AmmoRefillsTheClipAndRespawns()
    {
        StartWithSeed(0);
        // The 0.3 s wait between taps lets the second shot through and empties the clip, and the
        // ammo pickup then refills it to 2/2.
        Run("tap Fire1", "wait 0.3", "tap Fire1", "touch Ammo Player");
        Assert.Equal("2/2", Get<Text>("BulletsCounter").text);
        Run("state Ammo Hidden");
        Assert.False(Find("Ammo").activeSelf);
        // Respawn undoes the pickup: it reactivates the object, clears Collected and turns the
        // collider back on.
        Get<Bullets>("Ammo").Respawn();
        Assert.True(Find("Ammo").activeSelf);
        Assert.False(Get<Animator>("Ammo").GetBool("Collected"));
        Assert.True(Get<BoxCollider2D>("Ammo").enabled);
    }

    [Fact]
    public void ChestReleasesAGemForItsSeedsAndMovesTheRespawnPoint()
    {
        StartWithSeed(1);
        Run("touch Chest Player");
        GameObject gem = Find("Gem(Clone)");
        // The gem spawns at a fixed spot, at sorting order 1 and with its collider off.
        Assert.Equal(new Vector3(20, -52, 0), gem.transform.position);
        Assert.Equal(1, gem.GetComponent<SpriteRenderer>().sortingOrder);
        Assert.False(gem.GetComponent<BoxCollider2D>().enabled);
        Run("wait 0.2");
        // While it rises, its height above -52 is always a whole multiple of 3, for example -49 or
        // -46.
        Assert.True(gem.transform.position.y > -52 && (gem.transform.position.y + 52) % 3 == 0);
        Run("wait 0.4");
        // At 0.6 s the gem is not yet counted, and by 0.8 s it counts without any touch.
        Assert.Equal("0/1", Get<Text>("GemsCounter").text);
        Run("wait 0.2");
        Assert.Equal("1/1", Get<Text>("GemsCounter").text);
        Assert.True(gem.GetComponent<Animator>().GetBool("Collected"));
        Assert.True(Get<Chest>("Chest").collected);

        // After dying on the spikes and being moved out of sight, the player respawns at the point
        // the chest set, not at the start point of -60, -40 used in the player tests.
        Run("touch Spikes Player", "place Player 0 500", "wait 0.3");
        Assert.Equal(new Vector3(20, -46, 0), Find("Player").transform.position);
    }

    [Fact]
    public void ChestReleasesACoinThatIsNotCountedTwice()
    {
        StartWithSeed(0);
        Assert.Equal("0/4", Get<Text>("CoinsCounter").text);
        Run("touch Chest Player", "wait 0.7");
        // With seed 0 the chest releases a coin instead of a gem. Its id of -1 puts it outside the
        // scene's numbered coins, and the counter rises once, from 0/4 to 1/4.
        Assert.Equal(-1, Get<Coin>("Coin(Clone)").coinId);
        Assert.Equal("1/4", Get<Text>("CoinsCounter").text);
    }

    [Fact]
    public void PotBreaksOnlyForBulletsAndReleasesACoinForItsSeeds()
    {
        StartWithSeed(1);
        Run("touch Pot Player");
        // A touch from the player leaves the pot whole, because only a bullet breaks it.
        Assert.True(Get<BoxCollider2D>("Pot").enabled);
        Printed();
        Run("tap Fire1", "touch Bullet(Clone) Pot");
        Assert.Contains("Pot plays ShowCoin once", Printed());
        Run("wait 0.7");
        Assert.Equal("1/3", Get<Text>("CoinsCounter").text);
        Assert.True(Get<Pot>("Pot").collected);

        // Calling this again reloads the scene. With seed 2 the pot breaks and is marked
        // collected, but it spawns no coin and plays no ShowCoin.
        StartWithSeed(2);
        Assert.Equal("0/3", Get<Text>("CoinsCounter").text);
        Run("tap Fire1", "touch Bullet(Clone) Pot", "wait 0.7");
        Assert.True(Get<Pot>("Pot").collected);
        Assert.True(Get<Animator>("Pot").GetBool("Collected"));
        Assert.Null(Find("Coin(Clone)"));
        Assert.DoesNotContain("ShowCoin", Printed());
    }

    [Fact]
    public void SceneLoadGivesIdsAndFindsLevelScreens()
    {
        Start(platform: 0);
        // The ids and level screens are already set after the single frame that Start runs.
        Assert.Equal(0, Get<Coin>("Coin1").coinId);
        Assert.Equal(1, Get<Coin>("Coin2").coinId);
        Assert.Equal(0, Get<Pot>("Pot").potId);
        // Each object's myLevel points to the LevelScreen it belongs to in the scene.
        Assert.Same(Get<LevelScreen>("Screen1"), Get<Bullets>("Ammo").myLevel);
        Assert.Same(Get<LevelScreen>("Screen2"), Get<Damager>("Enemy").myLevel);
        Assert.Same(Get<LevelScreen>("Screen2"), Get<Moving>("Lift").myLevel);
    }

    [Fact]
    public void IdsFillTheGapsAndPickupsWithoutAScreenWarn()
    {
        // The scene holds coins and pots with ids 5, 0 and 2, their components disabled, plus a
        // Bullets and a Damager that have no level screen.
        Engine.RegisterScene("Ids", () =>
        {
            foreach (int id in new[] { 5, 0, 2 })
            {
                Coin coin = new GameObject("Coin" + id).AddComponent<Coin>();
                coin.coinId = id;
                coin.enabled = false;
                Pot pot = new GameObject("Pot" + id).AddComponent<Pot>();
                pot.potId = id;
                pot.enabled = false;
            }
            new GameObject("LostAmmo").AddComponent<Bullets>();
            new GameObject("LostEnemy").AddComponent<Animator>().gameObject.AddComponent<Damager>().isVulnerable = true;
        });
        SceneManager.LoadScene("Ids");
        Engine.RunFrame();
        // Ids 0 and 2 are kept and 5 is moved to 1, the lowest free id, so the ids run from 0 to 2
        // with no gap.
        Assert.Equal(new[] { 1, 0, 2 }, new[] { Get<Coin>("Coin5").coinId, Get<Coin>("Coin0").coinId, Get<Coin>("Coin2").coinId });
        Assert.Equal(new[] { 1, 0, 2 }, new[] { Get<Pot>("Pot5").potId, Get<Pot>("Pot0").potId, Get<Pot>("Pot2").potId });
        string printed = Printed();
        // An object with no level screen only prints a warning, and the load goes on.
        Assert.Contains("Missing parent level screen for bullets: LostAmmo", printed);
        Assert.Contains("Missing parent level screen for damager: LostEnemy", printed);
    }
}
