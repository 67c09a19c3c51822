using UnityEngine;

/// <summary>
/// This Class renders its camera into a texture used by the HeatHaze Postprocessing effect.
/// Should be attached to the camera in the front of the scene
/// </summary>
public class HeatHazeCamera : MonoBehaviour
{

    public Camera camera
    {
        get;
        set;
    }

    public static HeatHazeCamera thisHeatHazePostProcess
    {
        get;
        set;
    }

	// Use this for initialization
	void Start ()
    {
        // The last HeatHazeCamera to start becomes the static instance.
        thisHeatHazePostProcess = this;
        camera = GetComponent<Camera>();
        // The texture size is fixed at screen size when Start runs, with a 24-bit depth buffer;
        // later resizes do not change it.
        camera.targetTexture = new RenderTexture(Screen.width, Screen.height, 24);
	}
}
