/*
 * Plays one of two result tweens on this object's transform, chosen by isClaer, and runs the
 * caller's callback once it finishes. StartQuestResultAnimation stores the callback in onEnd
 * before branching, and both tween methods share the single tween field. While a tween is playing,
 * a new start is ignored. The fader starts when the tween begins, and on completion the tween is
 * killed and cleared before onEnd runs.
 */
using UnityEngine;
using DG.Tweening;

public class QuestResultAnimationController : MonoBehaviour
{
    /// <summary>クエストクリア判定</summary>
    public bool isClaer;

    /// <summary>画面フェード</summary>
    public FadeImageAnimationController fader;

    /// <summary>アニメーション終了時の処理</summary>
    private System.Action onEnd;

    /// <summary>DoTween</summary>
    private Tweener tween;

    /// <summary>
    /// クエスト結果アニメーション開始
    /// </summary>
    /// <param name="onEndCallback">アニメーション終了時の処理</param>
    public void StartQuestResultAnimation(System.Action onEndCallback)
    {
        // A second call replaces the callback even while a tween is still playing and the new
        // start is ignored, so the running tween's completion invokes the newer callback.
        onEnd = onEndCallback;

        if (isClaer)
        {
            StartClearAnimation();
        }
        else
        {
            StartFailAnimation();
        }
    }

    /// <summary>
    /// クエストクリア結果アニメーション開始
    /// </summary>
    public void StartClearAnimation()
    {
        // Returning early keeps a single result tween running at a time on this transform.
        if (tween != null && tween.IsPlaying())
        {
            return;
        }

        // Scales to (1, 1) over one second with a bouncing ease, and the fader is started with the
        // same arguments as in the fail path.
        tween = transform.DOScale(Vector2.one, 1f).SetEase(Ease.OutBounce).OnStart(() => {
            fader.StartAnimation(0f, 1f, 0.5f);
        }).OnComplete(() => {
            // The field is reset before the callback, so a start made from onEnd passes the
            // IsPlaying check and builds a fresh tween.
            InitTween();
            if (onEnd != null)
            {
                onEnd();
            }
        });
    }

    /// <summary>
    /// クエスト失敗結果アニメーション開始
    /// </summary>
    public void StartFailAnimation()
    {
        if (tween != null && tween.IsPlaying())
        {
            return;
        }

        // DOLocalMoveY targets an absolute local Y of 300, so repeating it from that position
        // produces no visible motion.
        tween = transform.DOLocalMoveY(300f, 0.8f).SetEase(Ease.OutCirc).OnStart(() => {
            fader.StartAnimation(0f, 1f, 0.5f);
        }).OnComplete(() => {
            InitTween();
            if (onEnd != null)
            {
                onEnd();
            }
        });
    }

    /// <summary>
    /// Tween初期化
    /// </summary>
    private void InitTween()
    {
        // Kill(false) stops without jumping to the end, and this is reached only from OnComplete,
        // after the tween has already finished.
        tween.Kill(false);
        tween = null;
    }
}
