/*
 * Anchors one or two panels to the rectangle from GetSafeArea, checking every frame and reapplying
 * only when that rectangle changes.
 */
using UnityEngine;

public class SetCanvasBounds : MonoBehaviour
{
    public RectTransform panel1;
    public RectTransform panel2;

    /// <summary>
    /// Starts as an empty rect, so the first Update with a nonzero screen size differs from it and
    /// applies the anchors.
    /// </summary>
    Rect lastSafeArea = new Rect(0, 0, 0, 0);

    Rect GetSafeArea()
    {
        float x = 0f;
        float y = 0f;
        float w = Screen.width;
        float h = Screen.height;

        return new Rect(x, y, w, h);
    }

    void Start()
    {

    }

    /// <summary>
    /// Anchors are the area divided by the screen size. For a full 1080x1920 area this gives
    /// anchorMin (0,0) and anchorMax (1,1). panel1 must be set; panel2 is optional.
    /// </summary>
    void ApplySafeArea(Rect area)
    {
        var anchorMin = area.position;
        var anchorMax = area.position + area.size;
        anchorMin.x /= Screen.width;
        anchorMin.y /= Screen.height;
        anchorMax.x /= Screen.width;
        anchorMax.y /= Screen.height;

        panel1.anchorMin = anchorMin;
        panel1.anchorMax = anchorMax;

        if (panel2 != null)
        {
            panel2.anchorMin = anchorMin;
            panel2.anchorMax = anchorMax;
        }

        lastSafeArea = area;
    }

    void Update()
    {
        var safeArea = GetSafeArea();

        if (safeArea != lastSafeArea)
        {
            ApplySafeArea(safeArea);
        }
    }
}
