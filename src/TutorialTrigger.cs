/*
 * Reacts when a collider tagged Player enters this trigger and the linked object is inactive,
 * optionally reactivating it (through Respawn when it has a Bullets component) and optionally
 * flashing it with a coroutine that finishes by setting it active.
 */
using UnityEngine;
using System.Collections;

public class TutorialTrigger : MonoBehaviour
{

    public GameObject linkedObject;
    public bool reactivate;

    // default values
    public bool blink = true;
    public float blinkTime = 0.1f;
    public int blinkCount = 4;
    public float blinkStartDelay;

    void OnTriggerEnter2D(Collider2D collision)
    {
        // If the player enters the trigger...
        if (collision.gameObject.CompareTag("Player"))
        {
            if (linkedObject != null)
            {
                // Read before any reactivation, so the blink check below still sees the state at
                // entry; an object that is already active is left alone.
                bool wasInactive = !linkedObject.activeSelf;
                if (reactivate && wasInactive)
                {
                    if (linkedObject.GetComponent<Bullets>() != null)
                        linkedObject.GetComponent<Bullets>().Respawn();
                    else
                        linkedObject.SetActive(true);
                }
                if (blink && wasInactive)
                    StartCoroutine(Blink());
            }
        }
    }

    protected IEnumerator Blink()
    {
        if (blinkStartDelay > 0)
            yield return new WaitForSeconds(blinkStartDelay);
        // With blinkCount 4 and blinkTime 0.1, the flicker lasts 0.8 seconds after any start
        // delay.
        for (int i = 0; i < blinkCount; i++)
        {
            linkedObject.SetActive(true);
            yield return new WaitForSeconds(blinkTime);
            linkedObject.SetActive(false);
            yield return new WaitForSeconds(blinkTime);
        }
        linkedObject.SetActive(true);
    }
}
