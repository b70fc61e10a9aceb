/*
 * On start, sets the resolution to W by H at refresh rate PR, keeping the current full-screen
 * mode.
 */
using UnityEngine;
using UnityEngine.UI;

public class Sreen : MonoBehaviour {

    public int W;
    public int H;
    public int PR;

    void Start () {
        Screen.SetResolution(W, H, Screen.fullScreen, PR);
	}
}
