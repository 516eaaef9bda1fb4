/*
 * Hurts the player on contact and, when marked vulnerable, can itself be killed and respawned. A
 * vulnerable instance registers with its parent LevelScreen at start. Die plays its death
 * animation, disables its collider and optionally blinks it out, and Respawn reverses that. Editor
 * callbacks fill in the parent level automatically.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Damager : MonoBehaviour
{
    public Player.DeathDirection deathDirection = Player.DeathDirection.Down;
    public bool isVulnerable;
    public bool hideOnKill;
    public float onKillHideDelay = 1;
    public LevelScreen myLevel;

    private Animator anim;
    protected bool isDead;

    private void Awake()
    {
        // The Animator is fetched only for vulnerable instances, and those are the only ones that
        // get past the early returns in Die and Respawn.
        if (isVulnerable)
        {
            anim = GetComponent<Animator>();
        }
    }

    void Start ()
    {
        if (isVulnerable)
        {
            if (myLevel != null)
            {
                myLevel.RegisterEnemy(this);
            }
            else
            {
                Debug.LogWarning("Missing parent level screen for damager: " + gameObject.name);
            }
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.tag.Equals("Player"))
        {
            collision.GetComponent<Player>().Die(deathDirection);
        }
    }

    public void Die()
    {
        if (!isVulnerable)
            return;

        isDead = true;
        anim.SetTrigger("Die");
        GetComponent<Collider2D>().enabled = false;
        if (hideOnKill)
        {
            StartCoroutine(Hide());
        }
        if (GetComponent<AudioSource>() != null)
        {
            GetComponent<AudioSource>().Play();
        }
    }

    protected IEnumerator Hide()
    {
        yield return new WaitForSeconds(onKillHideDelay);
        // After onKillHideDelay, blinks the renderer off and on twice at 0.2 s intervals, then
        // leaves it hidden.
        for (int i = 0; i < 2; i++)
        {
            GetComponent<Renderer>().enabled = false;
            yield return new WaitForSeconds(0.2f);
            GetComponent<Renderer>().enabled = true;
            yield return new WaitForSeconds(0.2f);
        }
        GetComponent<Renderer>().enabled = false;
    }

    public void Respawn()
    {
        if (!isVulnerable || !isDead)
            return;

        isDead = false;
        GetComponent<Collider2D>().enabled = true;
        GetComponent<Renderer>().enabled = true;
        if (hideOnKill)
        {
            // Stops a Hide still in progress so it cannot hide the respawned object again.
            StopAllCoroutines();
        }
        anim.SetTrigger("Respawn");
    }

    private void OnValidate()
    {
        FindParentLevel();
    }

    private void Reset()
    {
        FindParentLevel();
    }

    protected void FindParentLevel()
    {
        if (isVulnerable)
        {
            // Only vulnerable instances get a level, matching the registration condition in Start.
            myLevel = gameObject.GetComponentInParent<LevelScreen>();
        }
    }
}
