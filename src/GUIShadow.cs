/*
 * Drop shadow that copies the GUI display every frame: its scale, its position plus the shadow's
 * starting offset, and its texture scale and offset. It hides whenever the display is inactive, so
 * it follows the menu's unfolding animation without one of its own.
 */
using UnityEngine;

// shadow element behind GUI display
public class GUIShadow : MonoBehaviour {

  public GameObject guiDisplay;  // reference to the render texture display that shows the GUI

  protected Renderer myRenderer;  // reference to the renderer component
  protected Material guiMaterial;  // reference to material to use for this shadow display
  protected Vector3 offsetPos;  // offset from the GUI display


  // called when script instance is being loaded
	void Start () {
    myRenderer = GetComponent<Renderer>();
    // The same material instance that GUIManager changes during its transition.
    guiMaterial = guiDisplay.GetComponent<Renderer>().material;
    // The starting local position, kept as a fixed offset from the display's position.
    offsetPos = transform.localPosition;

	}

    
  // called every frame
  void Update () {
    // disable and enable when guiDisplay has be enabled and disabled
    if (guiDisplay.activeSelf)
    {
      myRenderer.enabled = true;

      // synchronize scale and texture coordinates
      transform.localScale = guiDisplay.transform.localScale;
      transform.localPosition = guiDisplay.transform.localPosition + offsetPos;
      myRenderer.material.mainTextureScale = guiMaterial.mainTextureScale;
      myRenderer.material.mainTextureOffset = guiMaterial.mainTextureOffset;
    }
    else
    {
      myRenderer.enabled = false;
    }
	}
}
