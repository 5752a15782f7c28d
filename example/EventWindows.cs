using UnityEngine;

// The event windows as a scene holds them: the texts of each tutorial and area result inside its
// panel, the panel inside its window, the window closed until the event opens it; the ending's
// background, pictures and message triangles hidden until the ending shows them.
public static partial class Scenes
{
    static void WireEventWindows(GameObject events)
    {
        foreach (var controller in events.GetComponentsInChildren<GameEventController>(true))
        {
            foreach (var field in controller.GetType().GetFields())
            {
                var group = field.GetValue(controller);
                if (group == null || group is Object)
                {
                    continue;
                }
                Window(group, "tutorial", "tutorialPanel", "tutorialTitle", "tutorialExplain", "buttonText");
                Window(group, "tutorial2", "tutorialPanel2", "tutorialTitle2", "tutorialExplain2", "buttonText2");
                var result = Member<EventResultUIGroup>(group, "resultGroup");
                if (result != null)
                {
                    Window(result, "resultObject", "resultPanel", "titleText", "mapNameText", "progressText");
                }
                var ending = group as EventUIGroup690;
                if (ending != null)
                {
                    ending.endingBg.SetActive(false);
                    foreach (var picture in ending.endingObjects)
                    {
                        picture.SetActive(false);
                    }
                    foreach (var triangle in ending.triangleControllers)
                    {
                        triangle.gameObject.SetActive(false);
                    }
                }
            }
        }
    }

    static void Window(object group, string window, string panel, params string[] texts)
    {
        var root = Member<GameObject>(group, window);
        if (root == null)
        {
            return;
        }
        var panelTransform = Member<Transform>(group, panel);
        panelTransform.SetParent(root.transform, false);
        foreach (var text in texts)
        {
            Member<Component>(group, text).transform.SetParent(panelTransform, false);
        }
        root.SetActive(false);
    }

    static T Member<T>(object group, string name) where T : class
    {
        return group.GetType().GetField(name)?.GetValue(group) as T;
    }
}
