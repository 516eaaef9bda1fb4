/*
 * Drives the player's movement, deaths and bullets through the host's input commands and checks
 * velocity, facing, animator flags, counters and printed sound lines. Each test starts on platform
 * 0 and waits 0.1 s before any input is given. A bare Printed() call drops earlier output, so the
 * Contains checks after it see only what the next steps print. Later steps in a test reuse objects
 * from earlier ones, such as the bullet fired before it hits an enemy or a wall.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PlayerTests : Play
{
    [Fact]
    public void PlayerRunsFacesJumpsAndShoots()
    {
        Start(platform: 0);
        // Holding left for 0.1 s reaches the full run speed of -5 and flips the sprite, and Moving
        // is still true just after the axis returns to 0.
        Run("wait 0.1", "axis Horizontal -1", "wait 0.1", "axis Horizontal 0");
        Rigidbody2D body = Get<Rigidbody2D>("Player");
        Assert.Equal(-5f, body.velocity.x);
        Assert.True(Get<SpriteRenderer>("Player").flipX);
        Assert.True(Get<Animator>("Player").GetBool("Moving"));

        Printed();
        // A jump gives an upward speed of at least 1000 within 0.05 s.
        Run("tap Jump", "wait 0.05");
        Assert.True(body.velocity.y >= 1000f);
        Assert.Contains("Player plays Jump", Printed());

        Run("tap Fire1");
        GameObject bullet = Find("Bullet(Clone)");
        // Facing left, the bullet spawns at -114, -57.5 with speed -100 and an x scale of -1.
        Assert.Equal(new Vector3(-114, -57.5f, 0), bullet.transform.position);
        Assert.Equal(new Vector2(-100, 0), bullet.GetComponent<Rigidbody2D>().velocity);
        Assert.Equal(-1f, bullet.transform.localScale.x);
        // The bullet keeps a reference to the player who fired it, and the shot leaves the clip at
        // 1/2.
        Assert.Same(Get<Player>("Player"), bullet.GetComponent<Bullet>().player);
        Assert.Equal("1/2", Get<Text>("BulletsCounter").text);
        Assert.Contains("Player plays Shoot", Printed());
    }

    [Fact]
    public void JumpWorksJustAfterLeavingTheGroundAndHeldJumpLifts()
    {
        Start(platform: 0);
        // The player is placed off the ground, yet a jump right after that still works.
        Run("wait 0.1", "place Player -100 0", "tap Jump", "wait 0.05");
        Rigidbody2D body = Get<Rigidbody2D>("Player");
        Assert.True(body.velocity.y >= 1000f);
        // A second tap 0.25 s later starts no new jump, so the upward speed stays under 1010.
        Run("wait 0.2", "tap Jump", "wait 0.05");
        Assert.True(body.velocity.y < 1010f);
        float before = body.velocity.y;
        // Holding Jump for 0.5 s raises the upward speed by more than 20 over the value just read.
        Run("press Jump", "wait 0.5", "release Jump");
        Assert.True(body.velocity.y > before + 20f);
    }

    [Fact]
    public void ShootingWaitsForTheDelayAndAnEmptyClipOnlyClicks()
    {
        Start(platform: 0);
        // The second tap comes with no delay and is ignored, so only one round is used.
        Run("wait 0.1", "tap Fire1", "tap Fire1");
        Assert.Equal("1/2", Get<Text>("BulletsCounter").text);
        // After the 0.3 s delay the next shot goes through and empties the clip.
        Run("wait 0.3", "tap Fire1", "wait 0.3");
        Assert.Equal("0/2", Get<Text>("BulletsCounter").text);
        Printed();
        Run("tap Fire1");
        Assert.Contains("Player plays EmptyClip", Printed());
        // Both earlier bullets still exist, so a count of 2 shows that the empty tap spawned no
        // bullet.
        Assert.Equal(2, Object.FindObjectsOfType<Bullet>().Length);
    }

    [Fact]
    public void WalkStateRepeatsStepsAndLandPlaysOnce()
    {
        Start(platform: 0);
        Run("wait 0.1");
        Printed();
        Run("state Player Walk", "wait 0.6");
        AudioSource steps = Get<AudioSource>("WalkSound");
        // In the Walk state the step sound repeats, twice in 0.6 s, each time at a pitch of 0.5, 1
        // or 1.5.
        Assert.Equal(2, Printed().Split("WalkSound plays Step").Length - 1);
        Assert.Contains(steps.pitch, new[] { 0.5f, 1f, 1.5f });
        // Land stops the step sound and prints its own sound once.
        Run("state Player Land", "wait 0.05");
        Assert.False(steps.isPlaying);
        Assert.Contains("Player plays Land once", Printed());
    }

    [Fact]
    public void DamagerKillsThePlayerWhoRespawnsOnceOutOfSight()
    {
        Start(platform: 0);
        Run("wait 0.1", "touch Coin1 Player", "touch Spikes Player");
        Player player = Get<Player>("Player");
        Assert.True(player.isDying);
        Assert.False(Get<BoxCollider2D>("Player").enabled);
        Assert.True(Get<Animator>("Player").GetBool("Die"));
        // Dying moves the sprite to sorting order 7, from the 5 it gets back on respawn, and
        // throws the body at 75, -10.
        Assert.Equal(7, Get<SpriteRenderer>("Player").sortingOrder);
        Assert.Equal(new Vector2(75, -10), Get<Rigidbody2D>("Player").velocity);
        Assert.Contains("Player plays Death", Printed());

        // Input is ignored while dying, so holding left does not change the throw.
        Run("axis Horizontal -1", "wait 0.5", "axis Horizontal 0");
        Assert.Equal(new Vector2(75, -10), Get<Rigidbody2D>("Player").velocity);
        Assert.True(player.isDying);
        // The player stays dying 0.15 s after being moved out of sight, and is back at -60, -40
        // after 0.25 s.
        Run("place Player 0 500", "wait 0.15");
        Assert.True(player.isDying);
        Run("wait 0.1");
        Assert.False(player.isDying);
        Assert.Equal(new Vector3(-60, -40, 0), player.transform.position);
        Assert.Equal(5, Get<SpriteRenderer>("Player").sortingOrder);
        Assert.True(Get<BoxCollider2D>("Player").enabled);
    }

    [Fact]
    public void DeathDirectionDecidesTheThrow()
    {
        Start(platform: 0);
        Run("wait 0.1");
        Player player = Get<Player>("Player");
        Rigidbody2D body = Get<Rigidbody2D>("Player");
        Run("touch Enemy Player");
        // The throw depends on the direction: touching the enemy gives 50, 100, Right gives -50,
        // -100, and Down with facingRight false gives -50, 100.
        Assert.Equal(new Vector2(50, 100), body.velocity);
        player.Die(Player.DeathDirection.Right);
        Assert.Equal(new Vector2(-50, -100), body.velocity);
        Get<PlayerControl>("Player").facingRight = false;
        player.Die(Player.DeathDirection.Down);
        Assert.Equal(new Vector2(-50, 100), body.velocity);
    }

    [Fact]
    public void BulletKillsAnEnemyAndStopsWithItsImpact()
    {
        Start(platform: 0);
        Run("wait 0.1", "tap Fire1");
        Printed();
        // A hit kills the enemy, turns off its collider and prints both the enemy's sound and the
        // bullet's sound.
        Run("touch Bullet(Clone) Enemy");
        Assert.True(Get<Animator>("Enemy").GetBool("Die"));
        Assert.False(Get<BoxCollider2D>("Enemy").enabled);
        string printed = Printed();
        Assert.Contains("Enemy plays EnemyDie", printed);
        Assert.Contains("Bullet(Clone) plays BulletHit", printed);
        // The bullet stays hidden, with its collider off and no velocity, while it carries the
        // impact as a child. The impact is gone by 0.3 s and the bullet by 0.45 s.
        GameObject bullet = Find("Bullet(Clone)");
        Assert.False(bullet.GetComponent<Renderer>().enabled);
        Assert.False(bullet.GetComponent<BoxCollider2D>().enabled);
        Assert.Equal(Vector2.zero, bullet.GetComponent<Rigidbody2D>().velocity);
        Assert.Same(bullet.transform, Find("Impact(Clone)").transform.parent);
        Run("wait 0.3");
        Assert.Null(Find("Impact(Clone)"));
        Run("wait 0.15");
        // A destroyed Unity object compares equal to null through ==, so this check is used
        // instead of Assert.Null.
        Assert.True(bullet == null);

        // The dead enemy's renderer changes over time: off at 0.65 s, on at 0.85 s and off again
        // at 1.65 s after the hit.
        Run("wait 0.2");
        Assert.False(Get<Renderer>("Enemy").enabled);
        Run("wait 0.2");
        Assert.True(Get<Renderer>("Enemy").enabled);
        Run("wait 0.8");
        Assert.False(Get<Renderer>("Enemy").enabled);
    }

    [Fact]
    public void BulletBreaksWallsLeavesInvulnerableDamagersAndTimesOut()
    {
        Start(platform: 0);
        // Breaking the wall also deactivates Shortcut.
        Run("wait 0.1", "tap Fire1", "touch Bullet(Clone) Wall");
        Assert.True(Get<Destructible>("Wall").isBroken);
        Assert.True(Get<Animator>("Wall").GetBool("Broken"));
        Assert.False(Get<BoxCollider2D>("Wall").enabled);
        Assert.False(Find("Shortcut").activeSelf);
        Assert.Contains("Wall plays WallBreak", Printed());

        Run("wait 0.5", "tap Fire1", "touch Bullet(Clone) Spikes");
        // The spikes are not vulnerable, so a bullet leaves their collider on.
        Assert.True(Get<BoxCollider2D>("Spikes").enabled);

        Run("touch Ammo Player", "wait 0.5", "tap Fire1");
        GameObject bullet = Find("Bullet(Clone)");
        // A bullet still exists after 9.9 s and is gone by 10.1 s.
        Run("wait 9.9");
        Assert.False(bullet == null);
        Run("wait 0.2");
        Assert.True(bullet == null);
    }
}
