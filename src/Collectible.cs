/*
 * Base for every pickup. A trigger contact from an object tagged "Player" calls DoCollect, which
 * starts the "Collected" animation, turns off the collider so it fires once, and plays the pickup
 * sound. Hide is called later by CollectibleAnimatorBehavior when the animator reaches its hidden
 * state.
 */
using UnityEngine;

// represents an object that the player can collect
public abstract class Collectible : MonoBehaviour
{

  public bool collected = false;      // whether this object has been collected before


  protected Animator anim;     // reference to the animator component


  // called before scene loads, before game objects are enabled/disabled
  protected virtual void Awake()
  {
    // DoCollect and subclasses rely on anim, so overrides of Awake must call this base.
    anim = GetComponent<Animator>();
  }


  // called when a collider on another object collides with this collider
  protected virtual void OnTriggerEnter2D(Collider2D collision)
  {
    if (collision.tag.Equals("Player"))
      DoCollect(collision.GetComponent<Player>());
  }


  // collect this object
  public virtual void DoCollect(Player player)
  {
    anim.SetBool("Collected", true);
    GetComponent<Collider2D>().enabled = false;
    GetComponent<AudioSource>().Play();
  }


  // hide this object
  public virtual void Hide()
  {
    gameObject.SetActive(false);
  }

}
