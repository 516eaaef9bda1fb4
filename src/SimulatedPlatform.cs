/*
 * Configures the presentation for one selected virtual platform at start. The enum value indexes
 * every per-platform array, picking the background colour, display and GUI materials, an optional
 * interlace sprite and which platform camera rig is active. It also toggles the shadow displays,
 * the sound-effect pitch and post-processing for particular platforms.
 */
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.PostProcessing;

public class SimulatedPlatform : MonoBehaviour
{
    public VirtualPlatform selectedPlatform;

    public Color[] bgColors;
    public Material[] materials;
    public Material[] guiMaterials;
    public Sprite[] interlaceSprites;

    public GameObject display;
    public GameObject shadowDisplay;
    public GameObject interlaceCamera;
    public GameObject interlace;
    public GameObject guiDisplay;
    public GameObject guiShadowDisplay;
    public GameObject guiDisplayBg;
    public GameObject guiScreenCamera;
    public Camera[] platformCameras;
    public int[] minOrthos;
    public AudioMixer masterAudio;

    public enum VirtualPlatform
    {
        SomeToy,
        SomeToyAdvanced,
        Maple,
        BlackWhiteTV,
        InvertedGreenPC,
        ColorNSBOS,
        Emulator
    }

	void Start ()
    {
        // Each per-platform array must have an entry at this index.
        int platform = (int)selectedPlatform;

        shadowDisplay.SetActive(selectedPlatform == VirtualPlatform.SomeToyAdvanced);
        guiShadowDisplay.SetActive(selectedPlatform == VirtualPlatform.SomeToyAdvanced);

        // A null interlace sprite switches the interlace camera off for that platform.
        interlaceCamera.SetActive(interlaceSprites[platform] != null);
        if (interlaceCamera.activeSelf)
        {
            interlace.GetComponent<SpriteRenderer>().sprite = interlaceSprites[platform];
        }

        GetComponent<Camera>().backgroundColor = bgColors[platform];
        guiDisplayBg.GetComponent<Renderer>().material.color = bgColors[platform];
        display.GetComponent<Renderer>().material = materials[platform];
        guiDisplay.GetComponent<Renderer>().material = guiMaterials[platform];

        for (int i = 0; i < platformCameras.Length; i++)
        {
            if (i == platform)
            {
                platformCameras[i].transform.parent.gameObject.SetActive(true);

                // Below 1080 pixels high, the orthographic size follows half the screen height
                // (integer division), never less than minOrthos, and the camera shifts by that
                // size minus 540. For example, height 720 with minimum 300 gives 360 and a shift
                // of -180, about -102.9 for Emulator, and none for ColorNSBOS.
                if (Screen.height < 1080)
                {
                    platformCameras[i].orthographicSize = Mathf.Max(Screen.height / 2, minOrthos[platform]);

                    if (selectedPlatform != VirtualPlatform.ColorNSBOS)
                    {
                        if (selectedPlatform == VirtualPlatform.Emulator)
                        {
                            platformCameras[i].transform.localPosition += new Vector3(0, (platformCameras[i].orthographicSize - 540) / 1.75f, 0);
                        }
                        else
                        {
                            platformCameras[i].transform.localPosition += new Vector3(0, platformCameras[i].orthographicSize - 540, 0);
                        }
                    }
                }
            }
            else
            {
                platformCameras[i].transform.parent.gameObject.SetActive(false);
            }
        }

        masterAudio.SetFloat("SfxPitch", selectedPlatform == VirtualPlatform.BlackWhiteTV ? 0.8f : 1);

        GetComponent<PostProcessingBehaviour>().enabled = selectedPlatform == VirtualPlatform.InvertedGreenPC;
        guiScreenCamera.GetComponent<PostProcessingBehaviour>().enabled = selectedPlatform == VirtualPlatform.InvertedGreenPC;
    }
}
