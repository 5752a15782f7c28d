/*
 * Base class for scene popups that open and close by scaling a panel over 0.1 seconds with
 * DOTween. Subclasses fill in their texts and call ShowSingleButtonPopup or ShowSelectionPopup,
 * which store the callbacks and toggle the panel. The button handlers set the positive or negative
 * flag and toggle again to close. These flags are reset each time the popup opens, and they decide
 * which start and complete callbacks run during the closing tween.
 */
using UnityEngine;
using DG.Tweening;

using UniFramework.Generic;

public class ScenePopupController : MonoBehaviour
{
    [SerializeField]
    
    public Transform panel;

    /// <summary>
    /// Non-null only while an open or close tween is alive. SwitchPopupAppearance uses it to ignore
    /// toggles that arrive during an animation.
    /// </summary>
    protected Tween tweener;
    protected System.Action onStartClose;
    protected System.Action onCompleteClose;
    protected System.Action onStartPositive;
    protected System.Action onCompletePositive;
    protected System.Action onStartNegative;
    protected System.Action onCompleteNegative;
    protected bool positive;
    protected bool negative;

    /// <summary>
    /// ポップアップを表示(単一ボタン用)
    /// </summary>
    /// <param name="onStartCloseCallback"></param>
    /// <param name="onCompleteCloseCallback"></param>
    /// <param name="delay"></param>
    protected void ShowSingleButtonPopup(System.Action onStartCloseCallback = null, System.Action onCompleteCloseCallback = null, float delay = 0f)
    {
        onStartClose = onStartCloseCallback;
        onCompleteClose = onCompleteCloseCallback;

        SwitchPopupAppearance(delay);
    }

    /// <summary>
    /// ポップアップを表示(ポジティブ・ネガティブボタン用)
    /// </summary>
    /// <param name="onStartPositiveCallback"></param>
    /// <param name="onCompletePositiveCallback"></param>
    /// <param name="onStartNegativeCallback"></param>
    /// <param name="onCompleteNegativeCallback"></param>
    /// <param name="delay"></param>
    protected void ShowSelectionPopup(System.Action onStartPositiveCallback, System.Action onCompletePositiveCallback, System.Action onStartNegativeCallback, System.Action onCompleteNegativeCallback, float delay = 0f)
    {
        // The plain-close callbacks are cleared, so a close with no choice runs nothing unless
        // OnClickCloseWithCallback sets one.
        onStartClose = null;
        onCompleteClose = null;
        onStartPositive = onStartPositiveCallback;
        onStartNegative = onStartNegativeCallback;
        onCompletePositive = onCompletePositiveCallback;
        onCompleteNegative = onCompleteNegativeCallback;

        SwitchPopupAppearance(delay);
    }

    /// <summary>
    /// ポップアップの表示の切り替え
    /// </summary>
    /// <param name="delay"></param>
    protected void SwitchPopupAppearance(float delay = 0f)
    {
        // tweenが再生中なら処理しない
        if (tweener != null && tweener.IsPlaying())
        {
            // A toggle that arrives during the 0.1 second animation is dropped, so a double tap
            // cannot reopen or re-close the popup partway through.
            return;
        }

        gameObject.SetActive(true);
        // Open or closed is read from the panel's x and y scale. The panel must start at scale
        // zero for the first call to open it, and any other scale makes the call close it.
        bool isHidden = (Vector2)panel.localScale == Vector2.zero;

        // 消えている場合はポップアップを表示する
        if (isHidden)
        {
            tweener = panel
                .DOScale(Vector2.one, 0.1f)
                .SetEase(Ease.Linear)
                .SetDelay(delay)
                .OnStart(() =>
                {
                    // The flags from the last choice are cleared as opening starts, so the next
                    // close runs the plain-close callbacks unless a button sets a flag.
                    positive = false;
                    negative = false;
                    panel.gameObject.SetActive(true);
                })
                .OnComplete(() =>
                {
                    InitTweener();
                });
        }
        // 表示されている場合はポップアップを非表示にする
        else
        {
            tweener = panel
                .DOScale(Vector2.zero, 0.1f)
                .SetEase(Ease.Linear)
                .OnStart(() =>
                {
                    // ポジティブ選択時
                    if (positive)
                    {
                        // positive is checked before negative, so if both flags are set only the
                        // positive callbacks run.
                        if (onStartPositive != null)
                        {
                            onStartPositive();
                        }
                    }
                    // ネガティブ選択時
                    else if (negative)
                    {
                        if (onStartNegative != null)
                        {
                            onStartNegative();
                        }
                    }
                    // それ以外
                    else
                    {
                        if (onStartClose != null)
                        {
                            onStartClose();
                        }
                    }
                })
                .OnComplete(() =>
                {
                    InitTweener();
                    panel.gameObject.SetActive(false);
                    // The panel and the popup's own object are both deactivated before the
                    // complete callback runs, so a callback that shows this popup again starts
                    // from an inactive, zero-scale panel.
                    gameObject.SetActive(false);
                    // ポジティブ選択時
                    if (positive)
                    {
                        if (onCompletePositive != null)
                        {
                            onCompletePositive();
                        }
                    }
                    // ネガティブ選択時
                    else if (negative)
                    {
                        if (onCompleteNegative != null)
                        {
                            onCompleteNegative();
                        }
                    }
                    // それ以外
                    else
                    {
                        if (onCompleteClose != null)
                        {
                            onCompleteClose();
                        }
                    }
                });
        }
    }

    /// <summary>
    /// Kills the finished tween and clears the field, so the next SwitchPopupAppearance call is not
    /// blocked by the IsPlaying check.
    /// </summary>
    protected void InitTweener()
    {
        tweener.Kill();
        tweener = null;
    }


    public void OnClickNegative()
    {
        SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SEIndex.ButtonNegative);
        // The flag is set before toggling so that the closing tween's start and complete steps see
        // the negative choice.
        negative = true;
        SwitchPopupAppearance(0);
    }

    public void OnClickPositive()
    {
        SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SEIndex.ButtonPositive);
        positive = true;
        SwitchPopupAppearance(0);
    }

    public void OnClickClose()
    {
        SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SEIndex.ButtonPositive);
        SwitchPopupAppearance(0);
    }

    public void OnClickCloseWithCallback(System.Action onClose)
    {
        SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SEIndex.ButtonPositive);
        // Overwrites the plain-close callback. It runs after the hide animation ends because
        // neither choice flag is set.
        onCompleteClose = onClose;
        SwitchPopupAppearance(0);
    }
}
