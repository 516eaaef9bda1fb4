/*
 * Runs the pause menu. Pause shows a render-texture panel through this object's camera, slows time
 * almost to a stop and selects Continue. Cancel or Pause later closes the current panel or
 * resumes. While shown, Update turns Submit into a press and then, one frame later, the selected
 * CustomButton's action. It uses the axes to follow navigation links or step the sound and music
 * levels, limited by lastButtonChangeTime. Levels run from 0 to maxVolume, go to the audio mixer
 * in decibels and are saved in PlayerPrefs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;


// manages GUI elements and user input regarding GUI elements 
public class GUIManager : MonoBehaviour
{
  /// <summary>
  /// Assigned in Awake, so Instance is null until a GUIManager has woken.
  /// </summary>
  private static GUIManager instance = null;

  /// <summary>
  /// Static so other scripts can test for pause without a reference. It is cleared only at the end
  /// of the hide transition or on restart.
  /// </summary>
  public static bool guiShown;        // whether the GUI is shown or not

  public GameObject guiDisplay;       // reference to GUI display
  public Canvas guiCanvas;            // reference to GUI canvas
  public Text bulletsCounter;         // reference to bullets counter
  public Text gemsCounter;            // reference to gems counter
  public Text coinsCounter;           // reference to coins counter
  public Image playerIcon;            // reference to player icon display
  public AudioClip buttonSelectSound; // sound made when selecting buttons
  public AudioClip buttonPressSound;  // sound made when pressing a button

  public GameObject mainMenu;       // reference to main GUI
  public CustomButton continueBtn;  // reference to button used to close the GUI
  
  public GameObject optionsMenu;    // reference to options menu
  public CustomButton soundBtn;     // reference to button to set sound volume
  public CustomButton musicBtn;     // reference to button to set music volume
  public CustomButton optionsBtn;   // reference to button to close options menu
  
  public GameObject helpMenu;       // reference to help menu
  public CustomButton helpBackBtn;  // reference to button to close help menu
  public CustomButton helpBtn;      // reference to button to open help menu
  
  public GameObject restartDialog;  // reference to restart dialog
  public CustomButton restartNoBtn; // reference to button to cancel restarting
  public CustomButton restartBtn;   // reference to button to open restart dialog
  
  public GameObject exitDialog;     // reference to exit dialog
  public CustomButton exitNoBtn;    // reference to button to cancel closing the game
  public CustomButton exitBtn;      // reference to button to open exit dialog
  
  public AudioMixer audioMixer;      // reference to the audio mixer used to blend different sounds

  /// <summary>
  /// Each slice waits this long in real time. With 5 slices of 0.1 s, the panel unfolds in about
  /// half a second.
  /// </summary>
  public float transitionTimeStep = 0.1f;  // how long each slice takes to show when transitioning GUI
  public int transitionSlices = 5;         // how many slices it will take to show GUI
  public float buttonChangeDelay = 0.3f;   // how long in seconds to wait after changing the selected button to actually change it

  protected Camera guiCamera;        // reference to the GUI camera 
  protected float oldTimeScale;      // old time scale before the game was paused (used to resume time scale)

  protected CustomButton selectedButton;       // reference to currently active GUI button
  protected bool isTransitioning;              // whether GUI is transitioning in or out
  /// <summary>
  /// Measured in real seconds and capped at buttonChangeDelay + 0.1, so it never grows without
  /// limit. Input may change the selection once it reaches buttonChangeDelay.
  /// </summary>
  protected float lastButtonChangeTime;        // last time that the GUI button was changed

  /// <summary>
  /// Levels count 0 to 5. The starting 5 and 4 are the defaults that Start keeps when none are saved.
  /// </summary>
  protected int maxVolume = 5;                 // maximum GUI volume level
  protected int soundVolume = 5;               // GUI sound volume setting
  protected int musicVolume = 4;               // GUI music volume setting


  // singleton access 
  public static GUIManager Instance
  {
    get { return instance; }
  }


  // called when script instance is being loaded
  void Awake()
  {
    instance = this;
    guiCamera = GetComponent<Camera>();
    // Awake leaves the panel, camera and guiShown all hidden, so the game starts unpaused.
    guiCamera.enabled = false;  // need to disable camera to show only GUI element according to layers
    guiDisplay.SetActive(false);
    guiShown = false;
  }
  

  // called when script instance is enabled
	void Start () {
    guiCanvas.gameObject.SetActive(false);  // disable GUI

    // Restores saved levels without a click sound. These calls also write them back and update the
    // button labels.
    ChangeSoundVolume(PlayerPrefs.GetInt("SoundVol", soundVolume), false);
    ChangeMusicVolume(PlayerPrefs.GetInt("MusicVol", musicVolume), false);
  }


  // called every frame
  // handles user input here
	void Update () {
    // update time since last button change
    if (guiShown)
      lastButtonChangeTime = Mathf.Clamp(lastButtonChangeTime + Time.deltaTime / Time.timeScale, 0f, buttonChangeDelay + 0.1f);  // disable timeScale for this calculation


    // check for resuming game pref
    if (guiShown && Input.GetButtonUp("Cancel"))
    {
      // Ignored while Submit holds the selected button down. Otherwise the checks run in this
      // order: the main menu resumes, and any other panel goes back one level.
      if (selectedButton == null || selectedButton.buttonState != CustomButton.State.Pressed)
      {
        if (mainMenu.activeSelf)
          ResumeGame();
        else if (helpMenu.activeSelf)
          HideHelp();
        else if (optionsMenu.activeSelf)
          HideOptions();
        else if (restartDialog.activeSelf)
          HideRestartDialog();
        else if (exitDialog.activeSelf)
          HideExitDialog();
      }
    }
    // check for pause/resume
    else if (Input.GetButtonUp("Pause"))
    {
      if (guiShown)  // attempt to resume game
      {
        // A held button also blocks resuming through Pause.
        if (selectedButton == null || selectedButton.buttonState != CustomButton.State.Pressed)
          ResumeGame();
      }
      else  // pause game
      {
        PauseGame();
      }
    }
    // check for button selection if GUI is shown
    else if (guiShown && selectedButton != null)
    {
      // check for pressing selected button
      if (Input.GetButtonDown("Submit"))
      {
        // Pressing Submit only shows the pressed look. The action waits for the release below.
        selectedButton.SetPressedState();
        GetComponent<AudioSource>().PlayOneShot(buttonPressSound);
      }

      // check for calling button
      if (Input.GetButtonUp("Submit"))
      {
        selectedButton.SetHighlightedState();
        // The highlighted look returns at once, but the action runs a frame later through the
        // coroutine.
        StartCoroutine(CallSelectedButton());
      }

      // check for different button to select; check every so often to have better control of switching selected button
      if (lastButtonChangeTime >= buttonChangeDelay && selectedButton.buttonState != CustomButton.State.Pressed)
      {
        // The threshold scales with timeScale, so while paused it is 0.01 × 0.00001 and almost any
        // tilt counts.
        if (Input.GetAxis("Vertical") > 0.01f * Time.timeScale)
        {
          if (selectedButton.navigation.selectOnUp != null)
          {
            Input.ResetInputAxes();  // needs to reset axes else will repeatedly call new selected buttons
            // ChangeSelectedButton zeroes lastButtonChangeTime, so the next move waits a full
            // buttonChangeDelay.
            ChangeSelectedButton(selectedButton.navigation.selectOnUp);
          }
        }

        else if (Input.GetAxis("Vertical") < -0.01f * Time.timeScale)
        {
          if (selectedButton.navigation.selectOnDown != null)
          {
            Input.ResetInputAxes();
            ChangeSelectedButton(selectedButton.navigation.selectOnDown);
          }
        }

        else if (selectedButton == soundBtn || selectedButton == musicBtn)
        {
          if (Input.GetAxis("Horizontal") > 0.01f * Time.timeScale)
          {
            if (selectedButton == soundBtn)
              ChangeSoundVolume((soundVolume + 1) % (maxVolume + 1));
            else if (selectedButton == musicBtn)
              ChangeMusicVolume((musicVolume + 1) % (maxVolume + 1));
          }
          else if (Input.GetAxis("Horizontal") < -0.01f * Time.timeScale)
          {
            if (selectedButton == soundBtn)
              ChangeSoundVolume((soundVolume + maxVolume) % (maxVolume + 1));
            else if (selectedButton == musicBtn)
              ChangeMusicVolume((musicVolume + maxVolume) % (maxVolume + 1));
          }
        }
      }
    }
  }

  // change selected button (doesn't immediately change, locks changing for buttonChangeDelay seconds after
  protected void ChangeSelectedButton(CustomButton newButton, bool playSound = true)
  {
    // Only the previous button is null-checked. newButton is used right away, so it must not be
    // null.
    if (selectedButton != null)
      selectedButton.SetNormalState();

    selectedButton = newButton;
    selectedButton.SetHighlightedState();
    // Starts the delay that limits how fast navigation can move on.
    lastButtonChangeTime = 0f;

    if (playSound)
      GetComponent<AudioSource>().PlayOneShot(buttonSelectSound);
  }


  // delayed call to selected button's action
  protected IEnumerator CallSelectedButton()
  {
    yield return null;  // allow one frame before switching to next scene

    // The button is read when the coroutine resumes, so it is whichever one is selected then.
    if (selectedButton.action != null)
      selectedButton.action.Invoke();
  }


  // change GUI sound volume, without changing through changeSoundVolume to be used as button action
  public void ChangeSoundVolume(int newVolume, bool playSound=true)
  {
    // The level is clamped, so out-of-range saved values land in 0–5.
    soundVolume = Mathf.Clamp(newVolume, 0, maxVolume);
    // Each step below 5 lowers the exposed mixer parameter by 5 dB: 5 gives 0 dB, 3 gives -10 dB,
    // 1 gives -20 dB. 0 jumps to -80 dB.
    audioMixer.SetFloat("SoundVol", (soundVolume == 0) ? -80f : (-5f * (maxVolume - soundVolume)));
    PlayerPrefs.SetInt("SoundVol", soundVolume);
    soundBtn.text.GetComponent<Text>().text = "Sound: " + soundVolume + "/" + maxVolume;
    // Zeroing the change time allows only one step per buttonChangeDelay while the stick is held
    // sideways.
    lastButtonChangeTime = 0f;
    Input.ResetInputAxes();  // needs to reset axes to be able to repeatedly call this method while a button has focus

    if (playSound)
      GetComponent<AudioSource>().PlayOneShot(buttonSelectSound);
  }


  // change GUI music volume, without changing through changeMusicVolume to be used as button action
  public void ChangeMusicVolume(int newVolume, bool playSound = true)
  {
    musicVolume = Mathf.Clamp(newVolume, 0, maxVolume);
    // Same mapping as sound: 4 gives -5 dB and 0 gives -80 dB.
    audioMixer.SetFloat("MusicVol", (musicVolume == 0) ? -80f : (-5f * (maxVolume - musicVolume)));
    PlayerPrefs.SetInt("MusicVol", musicVolume);
    musicBtn.text.GetComponent<Text>().text = "Music: " + musicVolume + "/" + maxVolume;
    lastButtonChangeTime = 0f;
    Input.ResetInputAxes();  // needs to reset axes to be able to repeatedly call this method while a button has focus

    if (playSound)
      GetComponent<AudioSource>().PlayOneShot(buttonSelectSound);
  }


  // increases sound volume by 1, wrapping around if max reached
  public void SoundVolumeUp()
  {
    // Silent variant meant for a button action. It wraps from 5 back to 0 like a right press.
    ChangeSoundVolume((soundVolume + 1) % (maxVolume + 1), false);
  }


  // increases music volume by 1, wrapping around if max reached
  public void MusicVolumeUp()
  {
    ChangeMusicVolume((musicVolume + 1) % (maxVolume + 1), false);
  }


  // pause game by displaying GUI
  public void PauseGame()
  {
    // Set before the rest, so Update treats input as menu input from the next frame on.
    guiShown = true;
    guiCamera.enabled = guiShown;
    guiCanvas.gameObject.SetActive(true);  // need to do both to guarantee showing the GUI correctly

    // show GUI gracefully, need to set default bool to show main menu
    guiDisplay.SetActive(true);
    // Saved so the end of the hide transition can restore the speed the game had before pausing.
    oldTimeScale = Time.timeScale;

    // set timeScale to low because setting it to 0 pauses the animation until it switches timeScale to non-zero again
    Time.timeScale = 0.00001f;  // no longer pauses physics and possible most other components

    // ensure main GUI is shown
    HideHelp();
    HideOptions();
    HideRestartDialog();
    HideExitDialog();

    ChangeSelectedButton(continueBtn, false);  // set original selected button
    // Set to the full delay so navigation works on the first frame the menu is open.
    lastButtonChangeTime = buttonChangeDelay;  // delay had not been satisified due to not showing the GUI

    StartCoroutine(TransitionGUI(true));
  }


  // resume game by hiding GUI
  public void ResumeGame()
  {
    // stop transitioning
    if (isTransitioning)
      return;

    // Rendering stops at once, but guiShown stays true until the hide transition ends, so input
    // still goes to the menu until then.
    guiCamera.enabled = false;  // stop rendering the GUI camera
    guiCanvas.gameObject.SetActive(false);  // not sure if correct way to stop drawing GUI

    StartCoroutine(TransitionGUI(false));
  }


  // restart game
  public void RestartGame()
  {
    // Time scale and guiShown are both global and outlive the scene load, so they are reset here
    // by hand.
    SceneManager.LoadScene("Game");
    Time.timeScale = 1f;
    guiShown = false;
  }


  // exit game
  public void ExitGame()
  {
    Application.Quit();
  }

    
  // show options menu
  public void ShowOptions()
  {
    mainMenu.SetActive(false);
    optionsMenu.SetActive(true);
    // Each Show selects the first control of the new panel. Each Hide reselects the button that
    // opened it.
    ChangeSelectedButton(soundBtn, false);
  }

    
  // hide options menu
  public void HideOptions()
  {
    mainMenu.SetActive(true);
    optionsMenu.SetActive(false);
    ChangeSelectedButton(optionsBtn, false);
  }


  // show help menu
  public void ShowHelp()
  {
    // Help is opened from the options panel, which it replaces.
    optionsMenu.SetActive(false);
    helpMenu.SetActive(true);
    ChangeSelectedButton(helpBackBtn, false);
  }


  // hide help menu
  public void HideHelp()
  {
    helpMenu.SetActive(false);
    optionsMenu.SetActive(true);
    ChangeSelectedButton(helpBtn, false);
  }


  // show restart confirm
  public void ShowRestartDialog()
  {
    mainMenu.SetActive(false);
    restartDialog.SetActive(true);
    ChangeSelectedButton(restartNoBtn, false);
  }


  // hide restart confirm
  public void HideRestartDialog()
  {
    restartDialog.SetActive(false);
    mainMenu.SetActive(true);
    ChangeSelectedButton(restartBtn, false);
  }


  // show exit confirm
  public void ShowExitDialog()
  {
    mainMenu.SetActive(false);
    exitDialog.SetActive(true);
    ChangeSelectedButton(exitNoBtn, false);
  }


  // hide exit confirm
  public void HideExitDialog()
  {
    exitDialog.SetActive(false);
    mainMenu.SetActive(true);
    ChangeSelectedButton(exitBtn, false);
  }


  // transitions GUI display in or out depending on whether GUI is shown
  protected IEnumerator TransitionGUI(bool show)
  {
    // save original scale, this script to guiDisplay and its transform
    Vector3 originalScale = guiDisplay.transform.localScale;
    Vector3 originalPos = guiDisplay.transform.localPosition;

    // GUIShadow reads this same material every frame to copy its texture scale and offset.
    Material guiMaterial = guiDisplay.GetComponent<Renderer>().material;
    
    isTransitioning = true;

    // animate GUI panel in 1/(scaleDiv) increments for scaleDiv frames
    for (int i=1; i<=transitionSlices; i++)
    {
      // Showing counts 1 up to transitionSlices. Hiding counts transitionSlices-1 down to 0, so 5
      // slices go 4, 3, 2, 1, 0 and end at zero height.
      int index = show ? i : transitionSlices - i;
      // set scale by factor of displaySize
      guiDisplay.transform.localScale = new Vector3(originalScale.x, (originalScale.y/transitionSlices) * index, originalScale.z);

      // move GUI to give illusion that it is growing from center
      guiDisplay.transform.localPosition = new Vector3(originalPos.x, originalPos.y + (show ? 1f : -1f)*((originalScale.y - (guiDisplay.transform.localScale.y))/2f), originalPos.z);

      // shift texture coordinates along with the scaling
      guiMaterial.mainTextureScale = new Vector2(guiMaterial.mainTextureScale.x, 1f/transitionSlices * index);
      // The texture scale matches the visible fraction. When showing, an offset of 1 minus that
      // scale samples the top part of the texture: a scale of 0.4 gives an offset of 0.6. When
      // hiding, it samples from the bottom.
      guiMaterial.mainTextureOffset = new Vector2(guiMaterial.mainTextureOffset.x, show ? 1f-guiMaterial.mainTextureScale.y : 0f);

      // Multiplying by the paused time scale makes each wait last about transitionTimeStep real
      // seconds.
      yield return new WaitForSeconds(transitionTimeStep * Time.timeScale);
    }

    isTransitioning = false;

    // finish hiding display
    if (!show)
    {
      guiShown = false;
      guiDisplay.SetActive(false);
      // Game speed returns only after the panel has fully closed.
      Time.timeScale = oldTimeScale;

      // reset scale to original values
      guiDisplay.transform.localScale = originalScale;
      guiDisplay.transform.localPosition = originalPos;

      // unlock selected button at end
      if (selectedButton != null)
        selectedButton.SetNormalState();
    }
  }
}
