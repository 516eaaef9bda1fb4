/*
 * Runs the start menu where the player chooses which simulated platform the game runs as. Start
 * either goes straight to the game with the saved choice or plays an intro behind a white overlay,
 * after which FadeToSelection reveals a carousel of platform images. Update moves the selection
 * left or right, each move animated by UpdateSelection and AnimateSelection. Submit hands the
 * chosen platform to simulationMgr, enables gameContainer and hides the menu. The
 * updatingSelection and playingIntro flags keep input out while animations run. Looping menu music
 * is crossfaded between two AudioSources in the order given by selectionMusicOrder.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class PlatformSelection : MonoBehaviour
{
	/// <summary>
	/// Static, so it outlives a reload of the scene; once a platform is played it is false, and
	/// later Starts go directly to the game.
	/// </summary>
	public static bool showSelection = true;

	public float speed = 1;
	public AnimationCurve movementCurve;
	public Text titleText;
	public Image logoImage;
	public Text description;
	public Text introText;
	public int selectedIndex;
	/// <summary>
	/// Paired by index with selectionBorders; the parent of each image is what gets positioned.
	/// </summary>
	public GameObject [] selectionImages;
	public SpriteRenderer [] selectionBorders;
	public GameObject platformsContainer;
	public GameObject gameContainer;	//Hold all gameplay components
	public SimulatedPlatform simulationMgr;
	public SimulatedPlatform.VirtualPlatform [] platforms;
	public Image whiteFade;
	public float fadeSpeed;
	public Camera selectionCamera;
	protected bool selectionMusicPlaying = true;
	public AudioSource selectionMusic;
	public AudioClip[] selectionMusicClips;
	public int[] selectionMusicOrder;
	public AudioSource changeSelectionSound;
	public AudioSource playSelectionSound;
	public AudioClip[] changeSelectionClips;
	public string[] descriptionTexts;
	public GameObject playContainer;
	public bool isDemo;
	public Text notAvailableText;
	public GameObject[] demoObjects;
	/// <summary>
	/// In demo mode only platforms in this list can be started; choosing another shows
	/// notAvailableText instead.
	/// </summary>
	public System.Collections.Generic.List<SimulatedPlatform.VirtualPlatform> demoPlatforms;
	public int demoStartIndex;

	AudioSource[] musicAudioSources;
	int currentMusicIndex;
	int activeMusicAudioSource;
	/// <summary>
	/// True while a carousel move or the play transition runs; Update ignores movement and Submit
	/// until it clears.
	/// </summary>
	bool updatingSelection;
	bool playingIntro = true;
	float[] finalPos, startPos;
	Vector2[] finalBorderSize, startBorderSize;
	Vector3[] finalImageScale, startImageScale;
	Material whiteFadeMat;
	float currentWhiteAlpha;
	bool skipIntro;
	bool canSkipIntro;

	void Awake()
	{
		// The menu begins behind a fully opaque white overlay with gameplay inactive; FadeWhite
		// later reads this alpha back from the material as its starting point.
		gameContainer.SetActive(false);
		whiteFade.gameObject.SetActive(true);
		whiteFadeMat = whiteFade.material;
		whiteFadeMat.SetColor("_Color", new Color(1, 1, 1, 1));
		playingIntro = true;
		playContainer.GetComponent<Animator>().SetBool("Show", false);

		// The notice exists only in demo mode and starts transparent; AnimateSelection shows it by
		// setting alpha to 1.
		notAvailableText.gameObject.SetActive(isDemo);
		Color tempColor = notAvailableText.color;
		tempColor.a = 0;
		notAvailableText.color = tempColor;

		foreach(GameObject demoObject in demoObjects)
		{
			demoObject.SetActive(isDemo);
		}

		musicAudioSources = new AudioSource[2];
		musicAudioSources[0] = selectionMusic;
		// A second source for crossfading, routed through the same mixer group as the first.
		musicAudioSources[1] = selectionMusic.gameObject.AddComponent<AudioSource>();
		musicAudioSources[1].playOnAwake = false;
		musicAudioSources[1].loop = true;
		musicAudioSources[1].outputAudioMixerGroup = musicAudioSources[0].outputAudioMixerGroup;
	}

	IEnumerator Start ()
	{
		if (!isDemo)
			selectedIndex = PlayerPrefs.GetInt("SelectedPlatform", 0);
		else
			selectedIndex = demoStartIndex;

		if(!showSelection)
		{
			// The menu is skipped: the stored platform is applied, gameplay starts and this object
			// switches off.
			simulationMgr.selectedPlatform = platforms[selectedIndex];
			gameContainer.SetActive(true);
			gameObject.SetActive(false);
		}
		else
		{
			// The integer scale steps with screen height. At 1080 pixels, (1080 - 140) / 400 is 2
			// by integer division, giving 3; below 540 pixels the scale stays 1.
			int newScale = (Screen.height - 140) / 400 + 1;
			Vector3 newScaleVector = new Vector3(newScale, newScale, 1);

			titleText.rectTransform.localScale = newScaleVector;
			logoImage.rectTransform.localScale = newScaleVector;
			description.rectTransform.localScale = newScaleVector;
			introText.rectTransform.localScale = newScaleVector;
			titleText.rectTransform.position += new Vector3(0, 5 * (newScale - 1), 0);
			// Horizontal anchors of 0.5 ± 0.45 / newScale, e.g. 0.35 to 0.65 at scale 3, keep the
			// scaled-up description spanning about 0.9 of its parent's width.
			description.rectTransform.anchorMin = 
				new Vector2(0.5f - 0.45f / newScale,
				            description.rectTransform.anchorMin.y);
			description.rectTransform.anchorMax = 
				new Vector2(0.5f + 0.45f / newScale, 
				            description.rectTransform.anchorMin.y);

			finalPos = new float[selectionImages.Length];
			startPos = new float[selectionImages.Length];
			finalBorderSize = new Vector2[selectionImages.Length];
			startBorderSize = new Vector2[selectionImages.Length];
			finalImageScale = new Vector3[selectionImages.Length];
			startImageScale = new Vector3 [selectionImages.Length];
			// Places the carousel instantly. The animation arrays must already exist, because
			// later moves write into them.
			UpdateSelection(false);

			introText.gameObject.SetActive(true);
			titleText.gameObject.SetActive(false);
			logoImage.gameObject.SetActive(false);
			description.gameObject.SetActive(false);
			platformsContainer.SetActive(false);

			currentMusicIndex = 0;
			activeMusicAudioSource = 0;
			musicAudioSources[activeMusicAudioSource].clip = selectionMusicClips[selectionMusicOrder[currentMusicIndex]];
			musicAudioSources[activeMusicAudioSource].Play();
			musicAudioSources[0].volume = 0;
			musicAudioSources[1].volume = 0;
			StartCoroutine(FadeMusic(true));
			StartCoroutine(UpdateSelectionMusic());

			yield return StartCoroutine(FadeWhite(0f));
			// Skipping is allowed only once the overlay has cleared. If Submit skips during the
			// 5.9-second wait, Update has already begun FadeToSelection, so it is not started a
			// second time here.
			canSkipIntro = true;
			yield return new WaitForSeconds(5.9f);

			if (!skipIntro) {
				yield return StartCoroutine (FadeToSelection ());
			}
		}
	}
		
	IEnumerator FadeToSelection()
	{
		// Cleared first so a further Submit cannot start this transition again; the UI swap
		// happens while the screen is fully white.
		canSkipIntro = false;
		yield return StartCoroutine(FadeWhite(1f));
		introText.gameObject.SetActive(false);
		titleText.gameObject.SetActive(true);
		logoImage.gameObject.SetActive(true);
		description.gameObject.SetActive(true);
		platformsContainer.SetActive(true);
		yield return new WaitForSeconds(0.1f);
		yield return StartCoroutine(FadeWhite(0f));
		// Only from here on does Update accept carousel input.
		playingIntro = false;
		playContainer.GetComponent<Animator>().SetBool("Show", true);
	}

	void Update ()
	{
		
		if (playingIntro && canSkipIntro && Input.GetButtonUp ("Submit")) {
			skipIntro = true;
			StartCoroutine (FadeToSelection ());
		}
		if (!updatingSelection && !playingIntro) {
			if (Input.GetAxis ("Horizontal") < -0.01f) {
				// Wraps left: index 0 of 4 images becomes (0 - 1 + 4) % 4 = 3. Holding the axis
				// moves again each time the previous animation finishes.
				selectedIndex = (selectedIndex - 1 + selectionImages.Length) % selectionImages.Length;
				PlayChangeSelectionSound ();
				UpdateSelection (true);
			} else if (Input.GetAxis ("Horizontal") > 0.01f) {
				selectedIndex = (selectedIndex + 1) % selectionImages.Length;
				PlayChangeSelectionSound ();
				UpdateSelection (true);
			} else if (Input.GetButtonUp ("Submit")) {
				if (!isDemo)
					PlayerPrefs.SetInt ("SelectedPlatform", selectedIndex);

				if (!isDemo || demoPlatforms.Contains (platforms [selectedIndex])) {
					playSelectionSound.Play ();
					StartCoroutine (AnimatePlaySelection ());
					showSelection = false;
				}
			}
		}
	}

	void PlayChangeSelectionSound()
	{
		// With no clips configured, the source plays whatever clip it already has.
		if(changeSelectionClips.Length > 0)
			changeSelectionSound.clip = changeSelectionClips[Random.Range(0, changeSelectionClips.Length)];
		changeSelectionSound.Play();
	}

	void UpdateSelection(bool animate)
	{
		updatingSelection = true;
		for(int i = 0; i < selectionImages.Length; i++)
		{
			if(selectedIndex == i)
			{
				if(!animate)
				{
					// The selected image sits at x 0, full size, at z 9, while the others sit at z
					// 10.
					selectionImages[i].transform.localScale = new Vector3(1, 1, 1);
					selectionBorders[i].size = new Vector2(660, 440);
					selectionImages[i].transform.parent.localPosition = new Vector3(0, 0, 9);
				}
				else
				{
					finalPos[i] = 0f;
					startPos[i] = selectionImages[i].transform.parent.localPosition.x;
					finalBorderSize[i] = new Vector2(660, 440);
					startBorderSize[i] = selectionBorders[i].size;
					finalImageScale[i] = new Vector3 (1, 1, 1);
					startImageScale[i] = selectionImages[i].transform.localScale;
				}
			}
			else
			{
				// Signed slot relative to the selection, wrapped into roughly -n/2 to n/2. With 5
				// images and selection 0, image 4 gives (4 + 2 + 5) % 5 - 2 = -1 and image 1 gives
				// 1. These are placed at x -568 and 568 by 105 * sign + 463 * slot.
				int posIndex = ((i - selectedIndex) + selectionImages.Length / 2 + selectionImages.Length) % selectionImages.Length - selectionImages.Length / 2;
				if(!animate)
				{
					selectionImages[i].transform.localScale = new Vector3(0.67f, 0.67f, 1);
					selectionBorders[i].size = new Vector2(450, 300);
					selectionImages[i].transform.parent.localPosition = new Vector3(105 * Mathf.Sign(posIndex) + 463 * posIndex, 0, 10);
				}
				else
				{
					finalPos[i] = 105 * Mathf.Sign(posIndex) + 463 * posIndex;
					startPos[i] = selectionImages[i].transform.parent.localPosition.x;
					finalBorderSize[i] = new Vector2(450, 300);
					startBorderSize[i] = selectionBorders[i].size;
					finalImageScale[i] = new Vector3(0.67f, 0.67f, 1);
					startImageScale[i] = selectionImages[i].transform.localScale;

					// When an image changes sides, as when the selection wraps, it starts at its
					// final position and jumps there instead of sliding across the centre. The
					// startPos check excludes the image leaving x 0.
					if(Mathf.Sign(finalPos[i]) != Mathf.Sign(startPos[i]) && startPos[i] != 0f)
						startPos[i] = finalPos[i];
				}
			}
		}
		// Without animation the description changes at once and input unlocks; otherwise
		// AnimateSelection does both when it ends.
		if(!animate)
		{
			description.text = descriptionTexts[selectedIndex];
			updatingSelection = false;
		}
		else
		{
			StartCoroutine(AnimateSelection());
		}
	}

	IEnumerator AnimateSelection()
	{
		updatingSelection = true;
		float currentTime = 0f;
		float originalHeight = description.rectTransform.rect.height;
		Vector2 descriptionSize = description.rectTransform.sizeDelta;
		bool changedText = false;
		playContainer.GetComponent<Animator>().SetBool("Show", false);
		if (isDemo) {
			Color tempColor = notAvailableText.color;
			tempColor.a = 0;
			notAvailableText.color = tempColor;
		}
		while (currentTime < 1) 
		{
			// Progress runs from 0 to 1 at speed per second and is shaped by movementCurve for
			// every image's scale, border size and x position.
			currentTime = Mathf.Clamp01(currentTime + Time.deltaTime * speed);
			float percentage = movementCurve.Evaluate(currentTime);
			for(int i = 0; i < selectionImages.Length; i++)
			{
				selectionImages[i].transform.localScale = Vector3.Lerp(startImageScale[i], finalImageScale[i], 
				                                                       percentage);
				selectionBorders[i].size = Vector2.Lerp(startBorderSize[i], finalBorderSize[i], percentage);
				selectionImages[i].transform.parent.localPosition = 
					new Vector3(Mathf.Lerp(startPos[i], finalPos[i], percentage), 0, i == selectedIndex ? 9 : 10);
			}
			// The description collapses and regrows around the text change. Its height falls
			// linearly to 0 by 0.4, is held at -10 while the text swaps once between 0.4 and 0.6,
			// and returns by 1.0; at 0.2 it is half the original height.
			if(currentTime > 0.4f && currentTime < 0.6f)
			{
				descriptionSize.y = -10;
				if (!changedText)
				{
					description.text = descriptionTexts[selectedIndex];
					changedText = true;
				}
			}
			else
			{
				descriptionSize.y = currentTime <= 0.5f ? originalHeight * (0.4f - currentTime) / 0.4f : 
					                                      originalHeight * (currentTime - 0.6f) / 0.4f;
			}
			description.rectTransform.sizeDelta = descriptionSize;
			yield return null;
		}
		descriptionSize.y = originalHeight;
		description.rectTransform.sizeDelta = descriptionSize;
		updatingSelection = false;
		// Demo mode shows the not-available notice in place of the play prompt for platforms
		// outside demoPlatforms.
		if (!isDemo || demoPlatforms.Contains (platforms [selectedIndex])) {
			playContainer.GetComponent<Animator>().SetBool("Show", true);
		} else {
			Color tempColor = notAvailableText.color;
			tempColor.a = 1;
			notAvailableText.color = tempColor;
		}
	}

	IEnumerator FadeWhite(float targetAlpha)
	{
		currentWhiteAlpha = whiteFadeMat.GetColor("_Color").a;
		// Steps alpha toward the target by fadeSpeed per second; the clamps land it exactly on the
		// target, which is what ends the loop.
		while(currentWhiteAlpha != targetAlpha)
		{
			if(currentWhiteAlpha < targetAlpha)
			{
				currentWhiteAlpha = Mathf.Clamp(currentWhiteAlpha + Time.deltaTime * fadeSpeed, 0, targetAlpha);
			}
			else
			{
				currentWhiteAlpha = Mathf.Clamp(currentWhiteAlpha - Time.deltaTime * fadeSpeed, targetAlpha, 1);
			}
			whiteFadeMat.SetColor("_Color", new Color(1f, 1f, 1f, currentWhiteAlpha));
			yield return null;
		}
	}

	IEnumerator AnimatePlaySelection()
	{
		updatingSelection = true;
		StartCoroutine(FadeMusic(false));
		yield return StartCoroutine(FadeWhite(1f));
		yield return new WaitForSeconds(0.1f);
		simulationMgr.selectedPlatform = platforms[selectedIndex];
		gameContainer.SetActive(true);
		titleText.gameObject.SetActive(false);
		logoImage.gameObject.SetActive(false);
		description.gameObject.SetActive(false);
		// From here the selection camera draws only the UI layer and clears depth only, leaving
		// other cameras' output visible beneath the overlay as it fades out.
		selectionCamera.cullingMask = LayerMask.GetMask("UI");
		selectionCamera.clearFlags = CameraClearFlags.Depth;
		yield return StartCoroutine(FadeWhite(0f));
		gameObject.SetActive(false);
		updatingSelection = false;
	}

	IEnumerator FadeMusic(bool fadeIn = true)
	{
		// Setting this false also ends UpdateSelectionMusic, whose loops all check it.
		selectionMusicPlaying = fadeIn;
		while((fadeIn && musicAudioSources[activeMusicAudioSource].volume < 1) || 
		      (!fadeIn && (musicAudioSources[0].volume > 0 || musicAudioSources[1].volume > 0)))
		{
			if (fadeIn) {
				// Fading in raises only the active source until it reaches 1; fading out lowers
				// both sources to 0.
				musicAudioSources [activeMusicAudioSource].volume += Time.deltaTime * fadeSpeed;
			} else {
				musicAudioSources [0].volume = Mathf.Clamp (musicAudioSources [0].volume - Time.deltaTime * fadeSpeed, 0f, 1f);
				musicAudioSources [1].volume = Mathf.Clamp (musicAudioSources [1].volume - Time.deltaTime * fadeSpeed, 0f, 1f);
			}
			yield return null;
		}
	}

	IEnumerator UpdateSelectionMusic()
	{
		while(selectionMusicPlaying)
		{
			// At 90% of the clip, the other source starts the next clip in selectionMusicOrder at
			// the current playback position.
			if(musicAudioSources[activeMusicAudioSource].time < musicAudioSources[activeMusicAudioSource].clip.length * 0.9f)
			{
				yield return null;
			}
			else
			{
				activeMusicAudioSource = (activeMusicAudioSource + 1) % 2;
				currentMusicIndex = (currentMusicIndex + 1) % selectionMusicOrder.Length;
				musicAudioSources[activeMusicAudioSource].clip = 
					selectionMusicClips[selectionMusicOrder[currentMusicIndex]];
				musicAudioSources[activeMusicAudioSource].Play();
				musicAudioSources[activeMusicAudioSource].time = 
					musicAudioSources[(activeMusicAudioSource + 1) % 2].time;
				while(selectionMusicPlaying && 
				      musicAudioSources[activeMusicAudioSource].time >= musicAudioSources[activeMusicAudioSource].clip.length * 0.9f)
				{
					// The outgoing volume is ten times the seconds left in the incoming clip, so
					// the handover completes over its last tenth of a second.
					musicAudioSources[(activeMusicAudioSource + 1) % 2].volume = 
						(musicAudioSources[activeMusicAudioSource].clip.length - musicAudioSources[activeMusicAudioSource].time) * 10;
					musicAudioSources[activeMusicAudioSource].volume = 
						1f - musicAudioSources[(activeMusicAudioSource + 1) % 2].volume;
					yield return null;
				}
				// If fading out has stopped the music mid-handover, the volumes are left to
				// FadeMusic.
				if(selectionMusicPlaying)
				{
					musicAudioSources[(activeMusicAudioSource + 1) % 2].volume = 0;
					musicAudioSources[activeMusicAudioSource].volume = 1;
				}
			}
		}
	}
}
