/*
 * Boot scene: plays the intro movie, shows the loading renderer after 5, then after 10 removes the
 * intro object and the camera's audio listener and loads the UI scene additively.
 */
using UnityEngine;

public class StubScript : MonoBehaviour {
    public GameObject cam;
    public static int readiness = 0;
    void Start () {
        Screen.SetResolution(1280, 720, true);
        Handheld.PlayFullScreenMovie("new_jb_intro_1136.mov", Color.black, FullScreenMovieControlMode.Hidden);
        PuppetMaster.WaitToDo(start1, 5);
        PuppetMaster.WaitToDo(start2, 10);
        Screen.showCursor = false;
    }
    void start1() {
        transform.parent.FindChild("Loading/loading").renderer.enabled = true;
    }
    void start2() {
        Destroy(cam.GetComponent<AudioListener>());
        Destroy(GameObject.Find("Intro"));
        Application.LoadLevelAdditive("UI");
    }
}
