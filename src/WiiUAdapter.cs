/*
 * Sets up the scene for the Wii U GamePad screen when it starts. Cameras in
 * camerasToRenderOnGamePad draw into 1920x1080 render textures, which are shown on instances of an
 * adapter prefab. Cameras in camerasToDuplicateOnGamePad are cloned to target display 1. Canvases
 * drawn by a display-0 camera get the touch-scaling raycaster, and camera-space canvas scalers are
 * set to a constant pixel size. Every event system gets the gamepad input module. The render
 * textures are kept so OnResumeApplication can rebuild them when the app returns from the error
 * viewer.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.EventSystems;

public class WiiUAdapter : MonoBehaviour
{
    public Camera[] camerasToRenderOnGamePad;
    public Camera[] camerasToDuplicateOnGamePad;

    [HideInInspector]
    public GameObject wiiuCameraAdapterPrefab;

    private List<RenderTexture> renderTextures = new List<RenderTexture>();

    /// <summary>
    /// Each read returns a new ResumeEvent delegate bound to OnResumeApplication, ready to be
    /// registered with the platform's resume notification.
    /// </summary>
    public UnityEngine.WiiU.Notification.ResumeEvent wiiUOnResumeEvent
    {
        get { return new UnityEngine.WiiU.Notification.ResumeEvent(OnResumeApplication); }
    }

	// Use this for initialization
	private void Start ()
    {
        SetRenderTextureCameras();
        SetDuplicateSpecifiedCameras();
        SetRaycaster();
        SetCanvases();
        SetInputModules();
    }

    private void SetRenderTextureCameras()
    {
        // The prefab can be assigned in the scene; otherwise it is loaded from Resources. If that
        // load fails, no camera is redirected and no render texture is made.
        if (wiiuCameraAdapterPrefab == null)
        {
            wiiuCameraAdapterPrefab = Resources.Load<GameObject>("WiiU/wiiuCameraAdapterPrefab");

            if (wiiuCameraAdapterPrefab == null)
            {
                Debug.Log("WiiUAdapter: Unable to load WiiU camera Adapter from resources. Check that WiiU Camera Adapter Prefab is in correct folder");
                Debug.Log("WiiUAdapter: GamePad will not be used this session");
                return;
            }
        }

        for (int i = 0; i < camerasToRenderOnGamePad.Length; i++)
        {
            GameObject cameraAdapter = Instantiate(wiiuCameraAdapterPrefab);
            cameraAdapter.transform.SetParent(this.transform, true);

            // Placed one unit lower on z than its source camera, at the same x and y.
            cameraAdapter.transform.position = new Vector3(camerasToRenderOnGamePad[i].transform.position.x, camerasToRenderOnGamePad[i].transform.position.y, camerasToRenderOnGamePad[i].transform.position.z - 1);

            // The name becomes the prefab name without the (Clone) suffix, plus an underscore and
            // the camera's name.
            cameraAdapter.name = cameraAdapter.name.Replace("(Clone)", string.Empty) + "_" + camerasToRenderOnGamePad[i].name;

            // Each camera gets its own 1920x1080 ARGB32 texture with a 16-bit depth buffer.
            // Setting targetTexture sends that camera's output into the texture, and the adapter's
            // material displays it.
            RenderTexture renderTex = new RenderTexture(1920, 1080, 16, RenderTextureFormat.ARGB32);
            renderTex.Create();
            camerasToRenderOnGamePad[i].targetTexture = renderTex;

            MeshRenderer rend = cameraAdapter.GetComponent<MeshRenderer>();
            rend.material.mainTexture = renderTex;

            // Kept so the resume handler can recreate these textures later.
            renderTextures.Add(renderTex);
        }

    }

    private void Update()
    {
        for (int i = 0; i < renderTextures.Count; i++)
        {
        }
    }
    
    private void OnResumeApplication(UnityEngine.WiiU.Notification.EventReason reason)
    {
        Debug.Log("WiiUAdapter: On Resume: Reason: " + reason.ToString());

        switch (reason)
        {
            case UnityEngine.WiiU.Notification.EventReason.ErrorViewer:
                Debug.Log("WiiUAdapter: On Resume: ErrorViewer");
                if (renderTextures == null)
                {
                    Debug.Log("WiiUAdapter: On Resume: renderTextures array null");
                    return;
                }
                
                // Release then Create rebuilds each texture's storage. A null entry ends the
                // handler, leaving the textures after it untouched.
                for (int i = 0; i < renderTextures.Count; i++)
                {
                    if (renderTextures[i] == null)
                    {
                        Debug.Log("WiiUAdapter: On Resume: renderTexture[" + i.ToString() + "]==null");
                        return;
                    }
                    renderTextures[i].Release();
                    renderTextures[i].Create();
                }
                break;

            default:
                break;
        }
    }

    private void SetDuplicateSpecifiedCameras()
    {
        for (int i = 0; i < camerasToDuplicateOnGamePad.Length; i++)
        {
            // Clones the whole camera GameObject, children included, and parents it under this
            // adapter while keeping its world position.
            GameObject gamePadCamera = GameObject.Instantiate(camerasToDuplicateOnGamePad[i].gameObject);
            gamePadCamera.name = camerasToDuplicateOnGamePad[i].name + "_GamePadCamera";
            gamePadCamera.transform.SetParent(transform, true);

            Camera cam = gamePadCamera.GetComponent<Camera>();
            if (cam != null)
            {
                // Display index 1 is the second display, while the original camera keeps its own
                // target.
                cam.targetDisplay = 1;
            }

            AudioListener aud = gamePadCamera.GetComponent<AudioListener>();
            if (aud != null)
            {
                // The clone's AudioListener is removed so the copy does not add a second listener.
                Destroy(aud);
            }
        }
    }

    private void SetCanvases()
    {
        UnityEngine.UI.CanvasScaler[] allCanvases = FindObjectsOfType<UnityEngine.UI.CanvasScaler>();

        for (int i = 0; i < allCanvases.Length; i++)
        {
            UnityEngine.Canvas canvas = allCanvases[i].gameObject.GetComponent<Canvas>();
            if (canvas != null)
            {
                canvas.pixelPerfect = false;
                // World-space canvases are switched to screen-space canvases rendered by the main
                // camera.
                if (canvas.renderMode == RenderMode.WorldSpace)
                {
                    canvas.renderMode = RenderMode.ScreenSpaceCamera;
                    canvas.worldCamera = Camera.main;
                }
            }

            // Only camera-space canvases, including those just converted, get a constant scale
            // factor of 1.
            if (canvas != null && canvas.renderMode == RenderMode.ScreenSpaceCamera)
            {
                allCanvases[i].uiScaleMode = UnityEngine.UI.CanvasScaler.ScaleMode.ConstantPixelSize;
                allCanvases[i].scaleFactor = 1;
            }
        }
    }

    private void SetInputModules()
    {
        EventSystem[] eventSystems = FindObjectsOfType<EventSystem>();

        for (int i = 0; i < eventSystems.Length; i++)
        {
            BaseInputModule[] allModules = eventSystems[i].GetComponents<BaseInputModule>();

            for (int j = 0; j < allModules.Length; j++)
            {
                // Every existing input module on the event system is removed, and one
                // WiiUInputModule is added. forceModuleActive makes that module the one that
                // processes input.
                Destroy(allModules[j]);
            }

            WiiUInputModule wiiuModule = eventSystems[i].gameObject.AddComponent<WiiUInputModule>();
            wiiuModule.forceModuleActive = true;
        }
    }

    private void SetRaycaster()
    {
        UnityEngine.Canvas[] allCanvases = FindObjectsOfType<Canvas>();

        for (int i = 0; i < allCanvases.Length; i++)
        {
            // Canvases without a world camera, or whose camera draws to a display other than 0,
            // keep their existing raycasters.
            if (allCanvases[i].worldCamera == null)
                continue;

            if (allCanvases[i].worldCamera.targetDisplay != 0)
                continue;

            UnityEngine.UI.GraphicRaycaster[] allGrahpicRaycaster = allCanvases[i].GetComponents<UnityEngine.UI.GraphicRaycaster>();

            for (int j = 0; j < allGrahpicRaycaster.Length; j++)
            {
                Destroy(allGrahpicRaycaster[j]);
            }

            WiiUGraphicsRaycaster wiiuRaycaster = allCanvases[i].gameObject.AddComponent<WiiUGraphicsRaycaster>();
        }
    }

    void SetTouchSelect()
    {
        // Adds a click listener to each button found. Each lambda captures its own per-iteration
        // button local.
        UnityEngine.UI.Button[] activeObjects = FindObjectsOfType<UnityEngine.UI.Button>();
        EventSystem eventSystem = FindObjectOfType<EventSystem>();

        for (int i = 0; i < activeObjects.Length; i++)
        {
            UnityEngine.UI.Button button = activeObjects[i];

            activeObjects[i].onClick.AddListener(() => { TouchSelection(button, eventSystem); });
        }
    }

    public void TouchSelection(UnityEngine.UI.Button button, EventSystem eventSystem)
    {
    }
}
