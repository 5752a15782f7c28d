/*
 * Shows the marker and bobs it moveY down and back on local Y forever with a linear DOTween yoyo
 * loop. StopTapMessageEffect kills the loop and hides the marker. Start always calls Stop first,
 * so the rest position is restored before it is read again.
 */
using UnityEngine;
using DG.Tweening;

/// <summary>
/// メッセージ送りを促す三角マークの制御クラス
/// </summary>
public class EventMessageTriangleController : MonoBehaviour
{
    /// <summary>
    /// 上下に動く幅
    /// </summary>
    public float moveY = 10f;

    /// <summary>
    /// 片道の移動時間
    /// </summary>
    public float duration = 0.4f;

    /// <summary>
    /// 動き始める前の位置
    /// </summary>
    private Vector3 defaultPosition;

    /// <summary>
    /// DoTween
    /// </summary>
    private Tweener tweener;

    /// <summary>
    /// 三角マークを表示して上下に動かす
    /// </summary>
    public void StartTapMessageEffect()
    {
        StopTapMessageEffect();

        gameObject.SetActive(true);

        defaultPosition = transform.localPosition;
        tweener = transform.DOLocalMoveY(defaultPosition.y - moveY, duration)
            .SetEase(Ease.Linear)
            .SetLoops(-1, LoopType.Yoyo);
    }

    /// <summary>
    /// 三角マークを止めて非表示
    /// </summary>
    public void StopTapMessageEffect()
    {
        if (tweener != null)
        {
            tweener.Kill();
            tweener = null;

            // Restores the position only when a tween existed, because defaultPosition is captured
            // only on start.
            transform.localPosition = defaultPosition;
        }

        gameObject.SetActive(false);
    }
}
