/*
 * Ammo pickup that registers itself with the level screen above it on start, so that level can
 * later bring it back through Respawn. It hands itself to the player when collected. In the editor
 * it finds its level screen on its own.
 */
using UnityEngine;

// bullets collectible
public class Bullets : Collectible {

  public LevelScreen myLevel;  // level screen in which this bullets is contained


  // called when bullets becomes enabled and active
  void Start()
  {
    if (myLevel != null)  // ensure that the level this bullets belongs to has been told
      myLevel.RegisterBulletsCollectible(this);
    else
      Debug.LogWarning("Missing parent level screen for bullets: " + gameObject.name);
  }
  

  // collect the bullets
  public override void DoCollect(Player player)
  {
    base.DoCollect(player);
    player.CollectBullets(this);
  }


  // respawn the bullets
  public void Respawn()
  {
    // The object must be reactivated first, since Hide deactivated it after the collect animation.
    // The animator then leaves the collected state and the collider is turned back on so it can be
    // picked up again.
    gameObject.SetActive(true);
    anim.SetBool("Collected", false);
    anim.SetTrigger("Respawn");
    GetComponent<Collider2D>().enabled = true;
  }


  #region editor_only

  // called automatically by Unity when this component is created or reset via the inspector
  private void Reset()
  {
    FindParentLevel();
  }


  // called automatically by Unity after any values on this component are changed via the inspector
  private void OnValidate()
  {
    FindParentLevel();
  }


  // finds the level screen that contains this bullets
  protected void FindParentLevel()
  {
    // Searches this object and its ancestors, so it yields null when no LevelScreen is above it.
    // Start then reports this as a warning.
    myLevel = gameObject.GetComponentInParent<LevelScreen>();
  }
  #endregion
}
