// Small builders shared by the scene builders: objects, UI, doors, backgrounds and the event system, wired as the inspector would.
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Every builder here names its object, optionally parents it, and sets position and size through
/// anchoredPosition and sizeDelta, so coordinates are offsets from the parent's anchors in canvas
/// units.
/// </summary>
public static class SceneKit
{
    /// <summary>
    /// Serves as each door clip's length and as the time of its AnimationCompleted event, so that
    /// event fires at the very end of the clip.
    /// </summary>
    public const float DoorClipLength = 0.75f;

    /// <summary>
    /// The components are added when the object is created. SetParent with false keeps the object's
    /// local position, rotation and scale instead of its world placement; a null parent leaves the
    /// object at the scene root.
    /// </summary>
    public static GameObject Obj(string name, Transform parent, params Type[] components)
    {
        GameObject go = new GameObject(name, components);
        if (parent != null)
        {
            go.transform.SetParent(parent, false);
        }
        return go;
    }

    public static RectTransform Rect(string name, Transform parent, float x, float y, float width, float height)
    {
        RectTransform rt = Obj(name, parent, typeof(RectTransform)).GetComponent<RectTransform>();
        rt.anchoredPosition = new Vector2(x, y);
        rt.sizeDelta = new Vector2(width, height);
        return rt;
    }

    public static AudioClip Clip(string name)
    {
        // 44100 samples at 44100 Hz in one channel make a one-second clip; the last argument asks
        // for a clip that is not streamed.
        return AudioClip.Create(name, 44100, 1, 44100, false);
    }

    public static Camera Camera()
    {
        // Every call makes another camera tagged MainCamera, 10 units back on z and orthographic.
        GameObject go = Obj("Main Camera", null, typeof(Camera), typeof(AudioListener));
        go.tag = "MainCamera";
        go.transform.position = new Vector3(0, 0, -10);
        Camera cam = go.GetComponent<Camera>();
        cam.orthographic = true;
        return cam;
    }

    public static Transform Canvas(string name, Camera cam)
    {
        // The GraphicRaycaster lets UI on this canvas receive pointer input; the canvas draws in
        // ScreenSpaceCamera mode through the given camera.
        GameObject go = Obj(name, null, typeof(RectTransform), typeof(Canvas), typeof(CanvasScaler), typeof(GraphicRaycaster));
        go.GetComponent<RectTransform>().sizeDelta = new Vector2(1920, 1080);
        Canvas canvas = go.GetComponent<Canvas>();
        canvas.renderMode = RenderMode.ScreenSpaceCamera;
        canvas.worldCamera = cam;
        return go.transform;
    }

    public static Text Text(string name, Transform parent, string text, float x = 0, float y = 0)
    {
        // Every text gets a 600 by 60 box, centred on the parent's anchor unless x and y are
        // given.
        Text t = Rect(name, parent, x, y, 600, 60).gameObject.AddComponent<Text>();
        t.text = text;
        return t;
    }

    public static Image Image(string name, Transform parent, float x = 0, float y = 0, float width = 100, float height = 100)
    {
        return Rect(name, parent, x, y, width, height).gameObject.AddComponent<Image>();
    }

    public static Button Button(string name, Transform parent, string label, UnityAction onClick, float x = 0, float y = 0)
    {
        // Buttons are 500 by 80 images. A null onClick leaves the button with no listener, and the
        // label is a centred child text named after the button plus "Label".
        Image img = Image(name, parent, x, y, 500, 80);
        Button b = img.gameObject.AddComponent<Button>();
        if (onClick != null)
        {
            b.onClick.AddListener(onClick);
        }
        img.gameObject.AddComponent<ButtonSelectedHelper>();
        Text(name + "Label", img.transform, label);
        return b;
    }

    // Links the selectables top to bottom (Up/Down), as the inspector's explicit navigation.
    public static void LinkVertical(params Selectable[] items)
    {
        // With three items, the first has no Up and goes Down to the second, the middle links both
        // ways, and the last has no Down. The list does not wrap, and Left/Right stay unset.
        for (int i = 0; i < items.Length; i++)
        {
            Navigation nav = new Navigation();
            nav.mode = Navigation.Mode.Explicit;
            nav.selectOnUp = i > 0 ? items[i - 1] : null;
            nav.selectOnDown = i < items.Length - 1 ? items[i + 1] : null;
            items[i].navigation = nav;
        }
    }

    // Links that only the scene's manager follows (Settings, the pause menu): the EventSystem's own navigation finds none.
    public static void LinkForManager(params Selectable[] items)
    {
        LinkVertical(items);
        foreach (Selectable item in items)
        {
            // Navigation is a struct, so it is copied out, given mode None and assigned back; the
            // links set by LinkVertical stay in it.
            Navigation nav = item.navigation;
            nav.mode = Navigation.Mode.None;
            item.navigation = nav;
        }
    }

    public static EventSystem EventSystem(GameObject firstSelected)
    {
        // A null firstSelected starts the scene with nothing selected.
        GameObject go = Obj("EventSystem", null, typeof(EventSystem), typeof(StandaloneInputModule), typeof(EventSystemTransitionManager));
        EventSystem es = go.GetComponent<EventSystem>();
        es.firstSelectedGameObject = firstSelected;
        return es;
    }

    public static T Manager<T>(string name) where T : BaseSceneManager
    {
        // Managers have no parent and get an AudioSource on the same object before the manager
        // component is added.
        GameObject go = Obj(name, null, typeof(AudioSource));
        return go.AddComponent<T>();
    }

    // The door overlay on its own canvas, drawn over the scene and not touchable (a second touch raycaster
    // would scale the tap position twice).
    public static DoorAnimRefresh Doors(bool startOpen)
    {
        GameObject canvas = Obj("DoorCanvas", null, typeof(RectTransform), typeof(Canvas));
        canvas.GetComponent<RectTransform>().sizeDelta = new Vector2(1920, 1080);
        return Doors(canvas.transform, startOpen);
    }

    // The doors: an Animator whose Open and Close clips send SetIsBusy and AnimationCompleted.
    public static DoorAnimRefresh Doors(Transform canvas, bool startOpen)
    {
        GameObject go = Rect("Doors", canvas, 0, 0, 1920, 1080).gameObject;
        Animator anim = go.AddComponent<Animator>();
        foreach (string trigger in new[] { "Open", "Close" })
        {
            // Both clips last DoorClipLength. Each calls SetIsBusy(true) at its start and
            // AnimationCompleted with no argument at its end.
            anim.AddClip(trigger, DoorClipLength, (0f, "SetIsBusy", (object)true), (DoorClipLength, "AnimationCompleted", null));
        }
        DoorAnimRefresh doors = go.AddComponent<DoorAnimRefresh>();
        // Open doors sit a full screen width out to each side, at x -1920 and 1920; closed doors
        // both sit at x 0. Each door is half the screen wide.
        doors.isOpen = startOpen;
        doors.LeftDoor = Image("LeftDoor", go.transform, startOpen ? -1920 : 0, 0, 960, 1080);
        doors.RightDoor = Image("RightDoor", go.transform, startOpen ? 1920 : 0, 0, 960, 1080);
        doors.waitIconOuter = Image("WaitIconOuter", go.transform).gameObject;
        doors.waitIconInner = Image("WaitIconInner", go.transform).gameObject;
        doors.doorCloseStart = Clip("doorCloseStart");
        doors.delayedDoorCloseStart = Clip("delayedDoorCloseStart");
        return doors;
    }

    public static BackgroundManager Backgrounds(Transform canvas, int count)
    {
        GameObject go = Rect("Backgrounds", canvas, 0, 0, 1920, 1080).gameObject;
        BackgroundManager bm = go.AddComponent<BackgroundManager>();
        // The images are created in order, Background1 to BackgroundN, all full-screen and stacked
        // in the same place.
        bm.Backgrounds = new GameObject[count];
        for (int i = 0; i < count; i++)
        {
            bm.Backgrounds[i] = Image("Background" + (i + 1), go.transform, 0, 0, 1920, 1080).gameObject;
        }
        return bm;
    }

    public static Text Version(Transform canvas)
    {
        // Places an empty text near the bottom-right corner, at (800, -500), with a VersionHelper
        // on it.
        Text t = Text("Version", canvas, "", 800, -500);
        t.gameObject.AddComponent<VersionHelper>();
        return t;
    }
}
