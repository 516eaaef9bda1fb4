/*
 * A one-shot plate pressed by a Player collision or a Bullet trigger. Pressing plays its animation
 * and sound and flattens its box collider. After a short wait, it resizes the target sprite and
 * optionally moves the target from its starting position to newPos over transitionTime, while a
 * wall sound plays and then fades out.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PressurePlate : MonoBehaviour
{
    public GameObject target;
    public Vector2 newSize;
    public Vector3 newPos;
    public bool ignorePosition;
    public float transitionTime;
    public float initialWaitTime = 0.2f;
    public bool triggerPressAnimation = true;
    public AudioClip pressSound;
    public AudioSource wallMoveSoundSource;

    protected bool activated;
    protected Animator anim;
    protected Vector2 originalSize;
    protected Vector3 originalPos;

    private void Start()
    {
        // newPos is entered relative to the target's parent and converted to world space here.
        newPos += target.transform.parent.position;
        originalSize = target.GetComponent<SpriteRenderer>().size;
        originalPos = target.transform.position;
        anim = GetComponent<Animator>();
        if (wallMoveSoundSource == null)
            wallMoveSoundSource = GetComponent<AudioSource>();
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (!activated && collision.enabled && collision.gameObject.CompareTag("Player"))
        {
            ActivatePlate();
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (!activated && collision.gameObject.CompareTag("Bullet"))
        {
            ActivatePlate();
        }
    }

    protected void ActivatePlate()
    {
        activated = true;

        if (triggerPressAnimation)
        {
            anim.SetTrigger("Pressed");
            float vol = GetComponent<AudioSource>().volume;
            // Scaling by 1 / volume cancels the source volume; e.g. 0.5 gives a scale of 2, so the
            // press sound plays at full level.
            GetComponent<AudioSource>().PlayOneShot(pressSound, vol > 0 ? 1 / vol : 1);
        }

        if (GetComponent<BoxCollider2D>() != null)
        {
            // Shrinks the collider to a flat 10 by 1 strip raised by half a unit.
            GetComponent<BoxCollider2D>().size = new Vector2(10, 1);
            GetComponent<BoxCollider2D>().offset = new Vector2(0, 0.5f);
        }

        StartCoroutine(TransitionTarget());
    }

    protected IEnumerator TransitionTarget()
    {
        float remainingTime = transitionTime;
        SpriteRenderer sprite = target.GetComponent<SpriteRenderer>();

        if (initialWaitTime > 0)
        {
            yield return new WaitForSeconds(initialWaitTime);
        }

        if (remainingTime > 0)
        {
            wallMoveSoundSource.Play();
        }

        while (remainingTime > 0)
        {
            remainingTime -= Time.deltaTime;

            // Progress is 1 - remaining / total, e.g. transitionTime 2 after 0.5 s gives 0.25; the
            // last frame can pass 1, and the assignments after the loop set the exact end values.
            sprite.size = originalSize + (newSize - originalSize) * (1 - remainingTime / transitionTime);

            if (!ignorePosition)
            {
                target.GetComponent<Rigidbody2D>().MovePosition(originalPos + (newPos - originalPos) * (1 - remainingTime / transitionTime));
            }

            yield return null;
        }

        sprite.size = newSize;

        if (!ignorePosition)
        {
            target.transform.position = newPos;
        }

        // Fades the wall sound in two 0.15 s steps, to 1/1.5 and then 1/3 of its volume, before
        // stopping it and restoring the volume.
        float originalVolume = wallMoveSoundSource.volume;
        wallMoveSoundSource.volume = originalVolume / 1.5f;
        yield return new WaitForSeconds(0.15f);
        wallMoveSoundSource.volume = originalVolume / 3f;
        yield return new WaitForSeconds(0.15f);

        wallMoveSoundSource.Stop();
        wallMoveSoundSource.volume = originalVolume;
    }
}
