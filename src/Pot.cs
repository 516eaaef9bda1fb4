/*
 * Pot that is broken by a bullet instead of being touched by the player. On start it checks
 * whether the level seed appears in seedsForCoin, and only then gets a coin to release; otherwise
 * it breaks empty. It registers with GameProgress, plays a sound when the coin appears, reports
 * itself once finished, and in the editor takes the lowest pot id not already in use.
 */
using UnityEngine;


// pot treasure container
public class Pot : Container
{

  public int potId;                       // id of this pot, generated (should be different from all other pots)
  public bool holdsCoin = false;          // whether this pot contains a coin or not
  public GameObject coinPrefab;           // prefab to use for the coin contained in the pot
  public AudioClip showCoinSound;         // sound to play when the content is shown
  public int[] seedsForCoin;              // random level seeds for which this pot will contain a coin


  // called when this component becomes enabled and active
  void Start()
  {
    holdsCoin = false;
    foreach (int value in seedsForCoin)
    {
      if (value == GameProgress.randomSeed)
      {
        holdsCoin = true;
        break;
      }
    }

    // With no matching seed, contentPrefab stays null, so Container.DoCollect skips spawning and
    // goes straight to OnFinishCollecting(false).
    if (holdsCoin)
      contentPrefab = coinPrefab;

    GameProgress.Instance.RegisterPot(this);
  }


  // called when a collider on another object collides with this collider
  protected override void OnTriggerEnter2D(Collider2D collision)
  {
    // Replaces the base handler, so the player's touch does nothing here. The player credited is
    // the one stored on the hitting bullet.
    if (collision.tag.Equals("Bullet"))
      DoCollect(collision.GetComponent<Bullet>().player);
  }


  // called when content is made visible
  protected override void OnShowingContent()
  {
    base.OnShowingContent();

    // Only called from Container's coroutine, which only runs when content was spawned, so this
    // sound plays only for pots holding a coin.
    GetComponent<AudioSource>().PlayOneShot(showCoinSound, 0.8f);
  }


  // called after collecting contents
  protected override void OnFinishCollecting(bool hadContent)
  {
    base.OnFinishCollecting(hadContent);
    GameProgress.Instance.CollectPot(this);
  }


  // called after instantiating contained object
  protected override void OnPostInstantiate()
  {
    base.OnPostInstantiate();
    // A coin spawned from a pot gets id -1 before its Start registers it, as chests do.
    if (holdsCoin)  // assumes only coins can be given to the player
      content.GetComponent<Coin>().coinId = -1;
  }


  #region editor_only

  // called automatically by Unity when a script is reset or added to a game object via the editor
  private void Reset()
  {
    GeneratePotId();
  }


  // called automatically by Unity after any values are modified via the editor
  private void OnValidate()
  {
    GeneratePotId();
  }


  // generate a unique id for the pot
  private void GeneratePotId()
  {
    // Reset first so the pot's own old id, also returned by FindObjectsOfType, doesn't block
    // reuse. Other pots at 0 and 2 give this one 1.
    potId = -1;
    Pot[] pots = GameObject.FindObjectsOfType<Pot>();

    int currPotNum = 0;
    while (potId == -1)
    {
      bool numTaken = false;

      foreach (Pot p in pots)
      {
        if (currPotNum == p.potId)
        {
          numTaken = true;
          break;
        }
      }

      if (!numTaken)
      {
        potId = currPotNum;
        break;
      }

      currPotNum++;
    }
  }
  #endregion

}
