/*
 * Moves the camera one whole screen at a time. On each fixed step, while no transition runs and
 * the player is not dying, it snaps the player's front and back follow points to a grid of
 * screen-sized cells. When the camera is off the target cell, it starts a coroutine that nearly
 * freezes game time, slides horizontally and then vertically, restores time and raises the static
 * ScreenChange event with the old and new centres. ScreenChange also fires once shortly after
 * start, with (-1, -1) as the old position.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CameraFollow : MonoBehaviour
{
    public delegate void OnScreenChange(Vector2 oldPos, Vector2 newPos);
    public static event OnScreenChange ScreenChange;

    public Transform playerFollowFront;
    public Transform playerFollowBack;
    public Player player;
    public float screenX = 240;
    public float screenY = 160;
    public float transitionTimeX = 1.5f;
    public float targetFrontX, targetBackX, targetY;

    private float transitionTimeY;
    private bool transitionStarted;

    private IEnumerator Start()
    {
        // ensure this is invoked after player's start, which initialized game progress
        yield return new WaitForSeconds(0.05f);
        ScreenChange?.Invoke(new Vector2(-1, -1), new Vector2(transform.position.x, transform.position.y));
    }

    private void Awake()
    {
        // Keeps the vertical slide speed equal to the horizontal one; with the defaults, 1.5 * 160
        // / 240 gives 1 second.
        transitionTimeY = transitionTimeX * screenY / screenX;
    }

    private void FixedUpdate()
    {
        if (!transitionStarted && !player.isDying)
        {
            TrackPlayer();
        }
    }

    /// <summary>
    /// Truncates both operands to int before dividing, and subtracts one when their signs differ so
    /// negative results fall into the lower cell; for example a = -100, b = 240 gives 0 - 1 = -1.
    /// </summary>
    private int NegativeFloatDiv(float a, float b)
    {
        if (a * b >= 0)
        {
            return (int)a / (int)b;
        }
        else
        {
            return (int)a / (int)b - 1;
        }
    }

    private void TrackPlayer()
    {
        // Cell centres are multiples of the screen size; a front point at x = 130 gives (130 +
        // 120) / 240 = 1, so targetFrontX = 240, the cell spanning 120 to 360.
        targetFrontX = NegativeFloatDiv(playerFollowFront.position.x + screenX / 2, screenX) * screenX;
        targetY = NegativeFloatDiv(playerFollowFront.position.y + screenY / 2, screenY) * screenY;
        targetBackX = NegativeFloatDiv(playerFollowBack.position.x + screenX / 2, screenX) * screenX;

        // A horizontal move needs both follow points outside the current cell, but a vertical
        // mismatch alone is enough to start a transition.
        if (Mathf.Abs(targetFrontX - transform.position.x) > 0.1f && Mathf.Abs(targetBackX - transform.position.x) > 0.1f || Mathf.Abs(targetY - transform.position.y) > 0.1f)
        {
            StartCoroutine(TransitionCamera());
        }
    }

    private IEnumerator TransitionCamera()
    {
        Time.timeScale = 0.00001f;  // forces overpowering interpolation, avoids colliders exploding
        transitionStarted = true;
        float passedTime = 0;
        float originalPosX = transform.position.x;
        while (Mathf.Abs(targetBackX - transform.position.x) > 0.01f)
        {
            yield return null;

            if (!GUIManager.guiShown)
            {
                // Time.deltaTime is scaled, so dividing by the tiny timeScale recovers roughly
                // real elapsed seconds; the slide pauses while the GUI is shown.
                passedTime += Time.deltaTime / Time.timeScale;
                transform.position = new Vector3(Mathf.Lerp(originalPosX, targetBackX, passedTime / transitionTimeX),
                                                transform.position.y,
                                                transform.position.z);
            }
        }
        transform.position = new Vector3(targetBackX, transform.position.y, transform.position.z);

        passedTime = 0;
        float originalPosY = transform.position.y;
        while (Mathf.Abs(targetY - transform.position.y) > 0.1f)
        {
            yield return null;

            if (!GUIManager.guiShown)
            {
                passedTime += Time.deltaTime / Time.timeScale;
                transform.position = new Vector3(transform.position.x,
                                                Mathf.Lerp(originalPosY, targetY, passedTime / transitionTimeY),
                                                transform.position.z);
            }
        }
        transform.position = new Vector3(transform.position.x, targetY, transform.position.z);
        Time.timeScale = 1;
        transitionStarted = false;
        ScreenChange?.Invoke(new Vector2(originalPosX, originalPosY), new Vector2(targetBackX, targetY));
    }
}
