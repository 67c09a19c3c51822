// Boots the game as the absent first scene did: scene builders, Resources prefabs, the persistent managers, then the first logo scene.
using System;
using UnityEngine;
using WiiUPlugins;

public static class Boot
{
    public const string FirstScene = MenuScenes.BytesLogo;

    // dataFolder: the data folder (GAME_DATA); null keeps the one the environment names.
    public static void Start(string dataFolder)
    {
        if (dataFolder != null)
        {
            Environment.SetEnvironmentVariable("GAME_DATA", dataFolder);
        }
        MenuScenes.Register();
        GameplayScenes.Register();
        RegisterPrefabs();
        CreatePersistentObjects();
        Application.LoadLevelAsync(FirstScene);
    }

    private static void RegisterPrefabs()
    {
        GameObject adapter = PrefabRegistry.Build(() =>
        {
            GameObject go = new GameObject("WiiUAdapter");
            WiiUAdapter a = go.AddComponent<WiiUAdapter>();
            a.camerasToRenderOnGamePad = new Camera[0];
            a.camerasToDuplicateOnGamePad = new Camera[0];
            return go;
        });
        PrefabRegistry.Register("wiiu/WiiUAdapter", adapter);

        // The GamePad camera adapter: a mesh that shows a camera's texture, and a camera on the GamePad
        // (display 1) that draws only that mesh, one unit in front of it.
        GameObject cameraAdapter = PrefabRegistry.Build(() =>
        {
            GameObject go = new GameObject("wiiuCameraAdapterPrefab", typeof(MeshRenderer));
            Camera cam = SceneKit.Obj("GamePadCamera", go.transform, typeof(Camera)).GetComponent<Camera>();
            cam.transform.localPosition = new Vector3(0, 0, -1);
            cam.orthographic = true;
            cam.farClipPlane = 2;
            cam.targetDisplay = 1;
            return go;
        });
        PrefabRegistry.Register("WiiU/wiiuCameraAdapterPrefab", cameraAdapter);
    }

    private static GameObject Persistent(string name, params Type[] components)
    {
        GameObject go = new GameObject(name, components);
        UnityEngine.Object.DontDestroyOnLoad(go);
        return go;
    }

    private static void CreatePersistentObjects()
    {
        Persistent("Fader", typeof(Fader));
        Persistent("InputWrapper", typeof(InputWrapper));
        Persistent("InitManagers", typeof(InitManagers));
        Persistent("UserManager", typeof(UserManagerRefresh));
        Persistent("SaveLoadManager", typeof(SaveLoadManagerRefresh));

        GameObject music = Persistent("GameMusic", typeof(AudioSource));
        AudioSource source = music.GetComponent<AudioSource>();
        source.clip = SceneKit.Clip("GameMusic");
        source.loop = true;
        source.playOnAwake = true;
        source.volume = AudioManagerRefresh.MusicVolume;
        source.Play();
        music.AddComponent<AudioManagerRefresh>();
        music.AddComponent<MusicManagerScript>();
        music.AddComponent<UnitySingletonScript>();

        Persistent("LifecycleComponent", typeof(LifecycleComponent));
        Persistent("WiiUnnPlugins", typeof(WiiUnnPlugins));
        Persistent("AutoConnection", typeof(AutoConnection));
        Persistent("WiiUPostToMiiverse", typeof(WiiUPostToMiiverse));
    }
}
