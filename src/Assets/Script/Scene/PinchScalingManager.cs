/*
 * Holds the map zoom as a scale value and applies it to the target's localScale while moving the
 * target so the zoom center stays fixed on screen. Update keeps scale between minScale and
 * maxScale unless forceZoomOut is set. SetNewScale sets scale without that limit.
 */
using UnityEngine;

/// <summary>
/// マップの拡大・縮小（ピンチ）を管理する
/// scale を上下限の中に収め、中心を固定したまま対象の localScale に反映する
/// </summary>
public class PinchScalingManager : MonoBehaviour
{
    public Transform target;                    // 拡大・縮小する対象（マップのスクロールコンテンツ）

    public float minScale = 1f;                 // 最小倍率

    public float maxScale = 3f;                 // 最大倍率

    [HideInInspector]
    public float scale = 1f;                    // 現在の倍率

    [HideInInspector]
    public bool forceZoomOut = false;           // 演出で強制的に縮小中（上下限をかけない）

    private Vector2 center = Vector2.zero;      // 拡大・縮小の中心（対象の親の座標）

    /// <summary>
    /// 初期化：対象の今の倍率から始める
    /// </summary>
    public void Init()
    {
        forceZoomOut = false;
        SetCenter();
        // Starting from the target's own x scale makes the first UpdateScaling ratio 1, so the map
        // does not move on Init.
        SetNewScale(target.localScale.x);
        UpdateScaling();
    }

    /// <summary>
    /// 拡大・縮小の中心を画面の中央にする
    /// </summary>
    public void SetCenter()
    {
        center = Vector2.zero;
    }

    /// <summary>
    /// 倍率を設定する（演出用に上下限をかけない）
    /// </summary>
    public void SetNewScale(float newScale)
    {
        scale = newScale;
    }

    /// <summary>
    /// 現在の倍率を対象に反映する。中心の位置は画面上で動かない
    /// </summary>
    public void UpdateScaling()
    {
        float oldScale = target.localScale.x;
        Vector2 position = target.localPosition;
        // Positions scale about the center by the new/old ratio: at position (100, 0), center (0,
        // 0), old 1 and new 2, the target moves to (200, 0), so the point under the center stays
        // put.
        position = center + (position - center) * (scale / oldScale);

        target.localPosition = new Vector3(position.x, position.y, target.localPosition.z);
        target.localScale = new Vector3(scale, scale, 1f);
    }

    /// <summary>
    /// 操作できる間（enabled）は倍率を上下限の中に収める。演出中は触らない
    /// </summary>
    private void Update()
    {
        if (forceZoomOut)
        {
            return;
        }

        // With the defaults, a scale of 4 becomes 3 and 0.5 becomes 1; only a changed value
        // triggers UpdateScaling.
        float clamped = Mathf.Clamp(scale, minScale, maxScale);
        if (clamped != scale)
        {
            scale = clamped;
            UpdateScaling();
        }
    }
}
