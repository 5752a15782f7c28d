/*
 * Registers one builder per scene name with EngineHost, and each builder assembles its scene in a
 * fixed order. It creates the root with the scene controller, adds the named children whose
 * component types the controller needs, calls EngineHost.Wire(root), then fills in arrays and
 * event windows that read wired values, and hides popups last. The steps after Wire depend on it:
 * Area6's uiGroup690 is never set by the builder and is only touched after Wire, and
 * WireEventWindows and HidePopups read fields that Wire has filled.
 */
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

// The scenes, built in code in place of Unity's scene files: each builder makes the scene's
// controller; the engine blank-wires every reference left null; the builder then sets what wiring
// cannot know (prefabs carrying a particular component, arrays the code indexes, popups that start
// hidden at scale zero).
public static partial class Scenes
{
    public static void RegisterAll()
    {
        EngineHost.RegisterScene("TitleScene", BuildTitleScene);
        EngineHost.RegisterScene("MainScene", BuildMainScene);
        EngineHost.RegisterScene("HomeScene", BuildHomeScene);
        // The lambdas adapt the generic map-edit builder to the parameterless registration; each
        // passes the same string it is registered under as the root name.
        EngineHost.RegisterScene("MapEditScene", () => BuildMapEditScene<MapEditSceneController>("MapEditScene"));
        EngineHost.RegisterScene("CityMapEditScene", () => BuildMapEditScene<CityMapEditSceneController>("CityMapEditScene"));
        EngineHost.RegisterScene("SplitMapEditScene", () => BuildMapEditScene<SplitMapEditSceneController>("SplitMapEditScene"));
    }

    static void BuildTitleScene()
    {
        var root = new GameObject("TitleScene");
        var scene = root.AddComponent<TitleSceneController>();
        scene.tapToStart = Child<FadeImageAnimationController>(root, "TapToStart");
        // Label adds a child named "Text" under TapToStart before the object is hidden, so the
        // text shows whenever the controller reactivates it.
        Label(scene.tapToStart.gameObject, "画面をタップしてください");
        scene.tapToStart.gameObject.SetActive(false);
        scene.logo = Child<FadeImageAnimationController>(root, "Logo");
        Label(scene.logo.gameObject, "CleaningRobo");
        scene.logo.gameObject.SetActive(false);
        scene.movieController = Child<OpeningMovieController>(root, "OpeningMovie");
        // Wire runs after every named child exists, so it fills only the references the builder
        // left null and does not replace these ones.
        EngineHost.Wire(root);
        HidePopups(root);
    }

    static void BuildMainScene()
    {
        var root = new GameObject("MainScene");
        var scene = root.AddComponent<MainSceneController>();
        BuildMap(scene);
        scene.uiController = Child<GameUIController>(root, "GameUI");
        var events = new GameObject("Events");
        // Events sits under GameUI, and eventParent points at it, so the area event controllers
        // added below are children of the UI.
        events.transform.SetParent(scene.uiController.transform, false);
        scene.uiController.eventParent = events.transform;
        Child<Area1EventController>(events, "Area1Event");
        Child<Area2EventController>(events, "Area2Event");
        Child<Area3EventController>(events, "Area3Event");
        Child<Area4EventController>(events, "Area4Event");
        Child<Area5EventController>(events, "Area5Event");
        var area6 = Child<Area6EventController>(events, "Area6Event");
        EngineHost.Wire(root);
        // uiGroup690 gets its value in Wire, so these arrays can only be assigned here; they give
        // Ending0 to Ending3 and Triangle0 to Triangle3 under Area6Event.
        area6.uiGroup690.endingObjects = Many(area6.gameObject, "Ending", 4);
        area6.uiGroup690.triangleControllers = Many<EventMessageTriangleController>(area6.gameObject, "Triangle", 4);
        // WireEventWindows reads the controllers' groups by reflection, so it must follow Wire; a
        // null group is skipped.
        WireEventWindows(events);
        WireMainSceneArrays(scene);
        // Hiding popups comes last so it also reaches panels that Wire assigned.
        HidePopups(root);
    }

    // The map: the scroll content laid out by the grid, the tile map and its tile prefabs, the zoom.
    static void BuildMap(BaseMainSceneController scene)
    {
        var content = new GameObject("MapContent");
        content.transform.SetParent(scene.transform, false);
        scene.gridLayoutGroup = content.AddComponent<GridLayoutGroup>();
        scene.tileMapManager = Child<TileMapManager>(content, "TileMap");
        scene.tileMapManager.rowGridPrefab = EngineHost.CreatePrefab("RowGrid");
        // The tile prefabs are made with their controller component already added, and the field
        // stores the GameObject, not the component.
        scene.tileMapManager.gameObjectTilePrefab = Prefab<GameObjectTileController>("GameObjectTile").gameObject;
        scene.tileMapManager.mapEditObjectTilePrefab = Prefab<MapEditObjectTileController>("MapEditObjectTile").gameObject;
        scene.pinchScalingManager = Child<PinchScalingManager>(scene.gameObject, "PinchScaling");
        // Pinch zoom scales the grid content, not the scene root, so the map's children scale with
        // it.
        scene.pinchScalingManager.target = content.transform;
        WireTilePrefabs(scene.tileMapManager);
    }

    // Every popup panel starts hidden at scale zero.
    static void HidePopups(GameObject root)
    {
        foreach (var behaviour in root.GetComponentsInChildren<MonoBehaviour>(true))
        {
            // Only a public instance field named exactly "panel" counts; a behaviour with a popup
            // under any other name is left at its scale.
            var field = behaviour.GetType().GetField("panel", BindingFlags.Public | BindingFlags.Instance);
            // The type pattern already excludes a C# null, and panel != null also uses
            // UnityEngine.Object equality, which treats a destroyed object as null.
            if (field != null && field.FieldType == typeof(Transform) && field.GetValue(behaviour) is Transform panel && panel != null)
            {
                panel.localScale = Vector3.zero;
            }
        }
    }

    static T Child<T>(GameObject parent, string name) where T : Component
    {
        var go = new GameObject(name);
        // Passing false keeps the new object at its default local position, rotation and scale
        // relative to the parent.
        go.transform.SetParent(parent.transform, false);
        return go.AddComponent<T>();
    }

    static T Prefab<T>(string name) where T : Component
    {
        return EngineHost.CreatePrefab(name).AddComponent<T>();
    }

    static GameObject[] Many(GameObject parent, string name, int count)
    {
        var objects = new GameObject[count];
        for (var i = 0; i < count; i++)
        {
            // Names get the index appended, so Many(parent, "Ending", 4) yields Ending0 to
            // Ending3; a count of zero returns an empty array.
            objects[i] = new GameObject(name + i);
            objects[i].transform.SetParent(parent.transform, false);
        }
        return objects;
    }

    static T[] Many<T>(GameObject parent, string name, int count) where T : Component
    {
        var components = new T[count];
        for (var i = 0; i < count; i++)
        {
            // Each element is a fresh child carrying T, named the same way as the plain overload.
            components[i] = Child<T>(parent, name + i);
        }
        return components;
    }

    static Text Label(GameObject parent, string text)
    {
        // Every label is a child named "Text", so two Label calls on one parent give two siblings
        // with the same name.
        var label = Child<Text>(parent, "Text");
        label.text = text;
        return label;
    }
}
