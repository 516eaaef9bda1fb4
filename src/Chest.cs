/*
 * Chest whose content depends on the level seed. If GameProgress.randomSeed appears in
 * seedsForGem it releases a gem, otherwise a coin. It registers with GameProgress on start, and
 * Container's collect sequence later calls back here so the chest can report itself collected and
 * adjust the spawned coin.
 */
using UnityEngine;

// chest container
public class Chest : Container {

  public int chestId;                     // id of this chest, generated (should be different from all other chests)
  public bool holdsGem = false;           // whether this chest contains a gem
  public GameObject coinPrefab;           // prefab to use for the coin contained in the chest
  public GameObject gemPrefab;            // prefab to use for the gem contained in the chest (if any)
  public int[] seedsForGem;               // random level seeds for which this chest will contain a gem


  // called when this component becomes enabled and active
  void Start()
  {
    // Cleared before the scan, so an empty seedsForGem always leaves the chest holding a coin.
    holdsGem = false;
    foreach (int value in seedsForGem)
    {
      if (value == GameProgress.randomSeed)
      {
        holdsGem = true;
        break;
      }
    }

    // use either a gem or coin
    if (holdsGem)
    {
      contentPrefab = gemPrefab;
      // This longer pause comes from Container, which waits this long between raising the content
      // and collecting it.
      waitAfterMoveTime = 0.3f;  // pause longer after showing the gem
    }
    else
    {
      contentPrefab = coinPrefab;
      waitAfterMoveTime = 0.2f;
    }

    GameProgress.Instance.RegisterChest(this);
  }


  // called after collecting contents
  protected override void OnFinishCollecting(bool hadContent)
  {
    base.OnFinishCollecting(hadContent);
    GameProgress.Instance.CollectChest(this);
  }


  // called after instantiating contained object
  protected override void OnPostInstantiate()
  {
    base.OnPostInstantiate();
    // Runs right after Instantiate and before the coin's own Start registers it, so a coin from a
    // chest registers with -1 rather than any id stored on the prefab. Gems have no Coin
    // component, hence the check.
    if (!holdsGem)  // assumes only gems can be given to the player
      content.GetComponent<Coin>().coinId = -1;
  }
}
