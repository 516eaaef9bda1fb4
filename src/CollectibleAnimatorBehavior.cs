/*
 * Deactivates the owning collectible once its animator enters the state named "Hidden". The parent
 * lookup lets the Animator sit on a child of the Collectible object.
 */
using UnityEngine;

// allows for events based on animator states
public class CollectibleAnimatorBehavior : StateMachineBehaviour
{


  // called when animator enters the given state
  public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
  {
    // check if state entered is hidden
    if (stateInfo.IsName("Hidden"))
    {
      animator.GetComponentInParent<Collectible>().Hide();
    }
  }
}
