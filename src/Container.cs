/*
 * Base for holders whose collection releases another pickup. DoCollect spawns contentPrefab in
 * front of the container with its collider off. A coroutine then optionally waits, raises the
 * content in steps, waits again, collects it for the same player, moves the player's respawn point
 * and finally calls OnFinishCollecting. Subclasses choose contentPrefab in Start and hook in
 * through the three virtual methods. A container with no prefab goes straight to
 * OnFinishCollecting(false).
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// represents an object that can contain a content that the player can collect
public abstract class Container : Collectible {

  /// <summary>
  /// These three timings are static, so every container in the game shares them.
  /// </summary>
  protected static float moveTime = 0.4f;     // time to move in content
  /// <summary>
  /// The rise moves in whole steps of unitPixels every unitTime seconds. After 0.13 s the offset is
  /// 2 × 3 = 6. By the 0.4 s moveTime it reaches about 6 steps, or 18 units, depending on frame
  /// length.
  /// </summary>
  protected static float unitTime = 0.06f;    // time to move in one unit direction in seconds
  protected static float unitPixels = 3f;     // amount of pixels to move in the unit direction

  public float waitAfterMoveTime = 0.2f;    // time to wait after moving content
  public bool setRespawn = true;            // whether to set a player's respawn point when collected

  public Vector3 contentOffset;        // offset of content from the container
  public float waitBeforeSpawn;        // time in seconds to wait before instantiation content
  public Vector3 respawnOffset;        // offset to respawn point

  protected GameObject contentPrefab;  // prefab to spawn object of collected
  protected GameObject content;        // reference to the actual content instance
  protected Player playerRef;          // reference to the player collecting this container


  // called after collecting contents, can be overriden
  protected virtual void OnFinishCollecting(bool hadContent)
  {
    // empty
  }

  // called after ensuring content is shown, can be overriden
  protected virtual void OnShowingContent()
  {
    // empty
  }


  // called after instantiation content, can be overriden
  protected virtual void OnPostInstantiate()
  {
    // empty
  }


  // collect this object
  public override void DoCollect(Player player)
  {
    base.DoCollect(player);

    // Kept because the coroutine finishes on later frames and must hand the content to this same
    // player.
    playerRef = player;  // get player reference

    // instantiate content after animation
    if (contentPrefab != null)
    {
      content = Instantiate(contentPrefab);
      // Called before the content is positioned and before its own Start runs, so overrides can
      // change its fields before it registers anywhere.
      OnPostInstantiate();

      content.transform.position = transform.position + contentOffset;
      content.GetComponent<SpriteRenderer>().sortingOrder = 1;  // put in front
      // Keeps the player from touching the content while it rises. The content's own DoCollect
      // later handles it.
      content.GetComponent<Collider2D>().enabled = false;       // disable collider until able to collect

      StartCoroutine(CollectContent());  // move content out of container
    }
    else
      OnFinishCollecting(false);
  }


  // moves content out a container and collects
  protected IEnumerator CollectContent()
  {
    // keep track of time and the content's original position
    float currentTime = 0f;
    // Each offset is applied from this fixed start rather than added up, so uneven frame times
    // don't change the final height.
    Vector3 originalPos = content.transform.position;
    Vector3 offset = Vector3.zero;

    // wait a bit before showing contents
    if (waitBeforeSpawn > 0f)
    {
      content.GetComponent<SpriteRenderer>().enabled = false;  // start with renderer disabled

      yield return new WaitForSeconds(waitBeforeSpawn);

      content.GetComponent<SpriteRenderer>().enabled = true;
    }
    // Runs after any waitBeforeSpawn delay, at the moment the content first becomes visible.
    OnShowingContent();  // perform action when contents are will be shown

    while (currentTime < moveTime)
    {
      // Yields before the first step, so movement begins on the next frame.
      yield return null;

      currentTime += Time.deltaTime;
      offset.y = Mathf.Floor(currentTime / unitTime) * unitPixels;   // move one pixel in one direction at every time interval
      content.transform.position = originalPos + offset;  // change the current offset
    }

    // wait a bit longer after moving the content
    yield return new WaitForSeconds(waitAfterMoveTime);

    // start content's collect coroutine that will move it towards the player
    content.GetComponent<Collectible>().DoCollect(playerRef);

    // set player's respawn point
    if (setRespawn)
      playerRef.SetRespawnPoint(transform.position + respawnOffset);

    // True tells overrides that content was spawned and handed over.
    OnFinishCollecting(true);
  }

}
