/*
 * Runs the player's death and respawn cycle and its pickups. Die marks the player as dying,
 * disables collision, plays the death animation and sound, and launches the body with an impulse
 * chosen from the death direction. It then waits until the sprite leaves every camera before
 * Respawn restores the player at the last respawn point. Coin and bullet pickups move that point
 * ten units above the pickup.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Player : MonoBehaviour
{
    public enum DeathDirection
    {
        Up,
        Down,
        Left,
        Right
    }
    public bool isDying;
    public Vector2 dieForce = new Vector2(50, 100);
    public AudioClip deathSound;
    [HideInInspector]
    public GameProgress gameStats;

    protected PlayerControl playerControl;
    protected Vector3 respawnPoint;
    protected int originalSortingOrder;

    private void Start()
    {
        respawnPoint = transform.position;
        playerControl = GetComponent<PlayerControl>();
        gameStats = GameProgress.Instance;
        gameStats.Bullets = gameStats.bulletClip;
        originalSortingOrder = GetComponent<SpriteRenderer>().sortingOrder;
    }

    public void Die(DeathDirection direction)
    {
        isDying = true;
        GetComponent<Collider2D>().enabled = false;
        GetComponent<Animator>().SetTrigger("Die");
        float previousVelocityY = GetComponent<Rigidbody2D>().velocity.y;
        GetComponent<Rigidbody2D>().velocity = Vector2.zero;
        // Raises the sorting order to 7 until Respawn restores the value saved in Start.
        GetComponent<SpriteRenderer>().sortingOrder = 7;
        GetComponent<AudioSource>().PlayOneShot(deathSound);
        float horiz = 1, vert = 1;

        // Left pushes toward +x and Right toward -x; Up and Down follow the facing direction.
        if (direction == DeathDirection.Left)
        {
            horiz = 1;
        }
        else if (direction == DeathDirection.Right)
        {
            horiz = -1;
        }
        else
        {
            horiz = GetComponent<PlayerControl>().facingRight ? 1 : -1;
        }

        // An Up death gives a slight downward push with 1.5 times the sideways force, e.g. facing
        // right: (50 * 1.5, 100 * -0.1) = (75, -10). Left and Right deaths push upward unless the
        // player was rising faster than 0.1.
        if (direction == DeathDirection.Down)
        {
            vert = 1;
        }
        else if (direction == DeathDirection.Up)
        {
            vert = -0.1f;
            horiz *= 1.5f;
        }
        else
        {
            vert = previousVelocityY <= 0.1f ? 1 : -1;
        }

        GetComponent<Rigidbody2D>().AddForce(new Vector2(dieForce.x * horiz, dieForce.y * vert), ForceMode2D.Impulse);
        StartCoroutine(CheckFinishedDying());
    }

    private IEnumerator CheckFinishedDying()
    {
        Renderer renderer = GetComponent<Renderer>();
        // Renderer.isVisible stays true while any camera renders the sprite, so respawn waits
        // until the body is off screen.
        while (renderer.isVisible)
        {
            yield return null;
        }
        yield return new WaitForSeconds(0.2f);

        Respawn();
    }

    public void Respawn()
    {
        isDying = false;
        transform.position = respawnPoint;
        GetComponent<SpriteRenderer>().sortingOrder = originalSortingOrder;
        GetComponent<Collider2D>().enabled = true;
        GetComponent<Animator>().SetTrigger("Respawn");
    }

    public void CollectCoin(Coin coin)
    {
        SetRespawnPoint(coin.transform.position + new Vector3(0, 10));
        gameStats.CollectCoin(coin);
    }

    public void CollectBullets(Bullets bullets)
    {
        gameStats.Bullets = gameStats.bulletClip;
        SetRespawnPoint(bullets.transform.position + new Vector3(0, 10));
    }

    public void CollectGem(Gem gem)
    {
        gameStats.CollectGem(gem);
    }

    public void SetRespawnPoint(Vector3 newPosition)
    {
        respawnPoint = newPosition;
    }
}
