/*
 * A breakable object that registers itself with GameProgress at start. When Break is called, it
 * sets its animator to broken, stops colliding, plays its sound, hides an optional map object and
 * reports the break to GameProgress.
 */
using UnityEngine;

public class Destructible : MonoBehaviour
{
    public bool isBroken;
    public GameObject mapShortcutHide;

    private Animator anim;

    private void Awake()
    {
        anim = GetComponent<Animator>();
    }

    void Start ()
    {
        GameProgress.Instance.RegisterDestructible(this);
    }

    public void Break()
    {
        anim.SetBool("Broken", true);
        GetComponent<Collider2D>().enabled = false;
        GetComponent<AudioSource>().Play();
        if (mapShortcutHide != null)
        {
            mapShortcutHide.SetActive(false);
        }
        GameProgress.Instance.BreakDestructible(this);
    }
}
