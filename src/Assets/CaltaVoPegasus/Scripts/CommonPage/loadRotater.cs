/*
 * Spins this object a little on every physics step and animates a "Loading" label with one to
 * three dots, fading in an optional background when it wakes.
 */
using UnityEngine;

public class loadRotater : MonoBehaviour
{
    [SerializeField]
    GameObject background;
    [SerializeField]
    TextMesh loadingTxt;
    // Use this for initialization
    void Awake()
    {
        loadingTxt.text = "Loading.";
        if (background)
            iTween.FadeFrom(background, iTween.Hash("a",0, "time", 2, "delay", 0.5));
        InvokeRepeating("loadingprogress", 1, 0.5f);
    }

    void FixedUpdate()
    {
        transform.Rotate(Vector3.back * 3);
    }
    void loadingprogress()
    {
        loadingTxt.text += ".";
        // "Loading." has 8 characters, so the third added dot makes 11 and resets it; at most
        // three dots stay on screen.
        if (loadingTxt.text.Length > 10)
        {
            loadingTxt.text = "Loading.";
        }
    }
}
