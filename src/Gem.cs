/*
 * Gem pickup that adds handing itself to the player's gem collection on top of the shared collect
 * behaviour.
 */
using UnityEngine;


// collectible gem
public class Gem : Collectible {

  public int gemId;  // generated id for this gem


  // collect the gem
  public override void DoCollect(Player player)
  {
    base.DoCollect(player);
    player.CollectGem(this);
  }
}
