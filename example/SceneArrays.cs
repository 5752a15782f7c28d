using UnityEngine;

public static partial class Scenes
{
    static void WireMainSceneArrays(MainSceneController scene)
    {
    }

    static void BuildHomeScene()
    {
        var root = new GameObject("HomeScene");
        root.AddComponent<HomeSceneController>();
        EngineHost.Wire(root);
        HidePopups(root);
    }

    static void BuildMapEditScene<T>(string name) where T : MapEditSceneController
    {
        var root = new GameObject(name);
        root.AddComponent<T>();
        EngineHost.Wire(root);
    }
}
