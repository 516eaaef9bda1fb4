/*
 * Coin pickup that registers with GameProgress on start and reports itself to the player when
 * collected. In the editor it gives itself the smallest non-negative id that no other coin in the
 * open scene already uses.
 */
using UnityEngine;


// collectible coin
public class Coin : Collectible {

  public int coinId = -1;  // id of this coin that is to be generated


  // called when this component becomes active and enabled
  void Start()
  {
    GameProgress.Instance.RegisterCoin(this);
  }
  

  // collect the coin
  public override void DoCollect(Player player)
  {
    base.DoCollect(player);
    player.CollectCoin(this);
  }


  #region editor_only

  // called automatically by Unity when a script is reset or added to a game object via the editor
  private void Reset()
  {
    GenerateCoinId();
  }


  // called automatically by Unity after any values are modified via the editor
  private void OnValidate()
  {
    GenerateCoinId();
  }


  // generate a unique id for the coin
  private void GenerateCoinId()
  {
    // Cleared first because FindObjectsOfType also returns this coin, and its old id must not
    // count as taken. For example, if other coins hold 0, 1 and 3, the loop stops at 2.
    coinId = -1;
    Coin[] coins = GameObject.FindObjectsOfType<Coin>();

    int currCoinNum = 0;
    while (coinId == -1)
    {
      bool numTaken = false;

      foreach (Coin c in coins)
      {
        if (currCoinNum == c.coinId)
        {
          numTaken = true;
          break;
        }
      }

      if (!numTaken)
      {
        coinId = currCoinNum;
        break;
      }

      currCoinNum++;
    }
  }
  #endregion
}
