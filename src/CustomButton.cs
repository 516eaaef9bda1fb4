/*
 * Sprite-swapping menu button that does nothing by itself. GUIManager calls the three Set methods
 * to move it between states, reads buttonState to stop navigation while it is held down, follows
 * the navigation links for directional input and invokes action. Each state also moves the label
 * away from the position recorded in Awake.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

// custom button
[RequireComponent(typeof(Image))]
public class CustomButton : MonoBehaviour {
  /// <summary>
  /// Pressed is what GUIManager checks to block navigation, Cancel and Pause while Submit is held.
  /// </summary>
  public enum State { Normal, Pressed, Highlighted }


  [Serializable]
  public class CustomNavigation
  {
    public CustomButton selectOnUp;     // button to select if up is pressed while this button has focus
    public CustomButton selectOnDown;   // button to select if down is pressed while this button has focus
    public CustomButton selectOnLeft;   // button to select if left is pressed while this button has focus
    public CustomButton selectOnRight;  // button to select if right is pressed while this button has focus
  }


  public Sprite normalSprite;   // sprite to show when in normal state
  public Sprite pressedSprite;  // sprite to show when in pressed state
  public Sprite highlightedSprite;  // sprite to show when in highlighted state
  public GameObject text;       // text to offset to give focus to
  public Vector3 textPressedOffset;       // how far to offset the text in the pressed state
  public Vector3 textHighlightedOffset;   // how far to offset the text in the highlighted state

  /// <summary>
  /// Any link may be left null, and GUIManager then ignores input in that direction.
  /// </summary>
  public CustomNavigation navigation;   // buttons to select from this one
  public UnityEvent action;   // actions to perform when this button is pressed

  [HideInInspector]
  public Image image;             // image used for this button
  [HideInInspector]
  public State buttonState;     // state of this button

  /// <summary>
  /// Recorded once in Awake, so state offsets are always measured from this base and never pile up.
  /// With a pressed offset of (0,-2,0), pressing twice still leaves the text only 2 below.
  /// </summary>
  protected Vector3 textNormalPos;  // normal position of the text when unselected


  // called when script instance is being loaded
  void Awake()
  {
    // Found through the RequireComponent attribute above, which makes Unity add an Image alongside
    // this script.
    image = gameObject.GetComponent<Image>();
    buttonState = State.Normal;
    if (text != null)
      textNormalPos = text.transform.localPosition;
  }


  // set button to its normal state
  public void SetNormalState()
  {
    image.sprite = normalSprite;
    buttonState = State.Normal;
    if (text != null)
      text.transform.localPosition = textNormalPos;
  }


  // set button to its pressed state
  public void SetPressedState()
  {
    image.sprite = pressedSprite;
    buttonState = State.Pressed;
    if (text != null)
      text.transform.localPosition = textNormalPos + textPressedOffset;
  }


  // set button to its highlighted state
  public void SetHighlightedState()
  {
    image.sprite = highlightedSprite;
    buttonState = State.Highlighted;
    if (text != null)
      text.transform.localPosition = textNormalPos + textHighlightedOffset;
  }

}
