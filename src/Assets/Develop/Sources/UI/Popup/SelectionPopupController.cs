/*
 * Base popup that scales a panel in and out over 0.1 seconds with DOTween, keeping a single tween
 * reference as shared state. Showing, hiding and button clicks all return early while that tween
 * is playing, so a second open or close, or a click during an animation, is dropped. When a tween
 * completes, InitPanelTween kills and clears the reference so later calls can proceed.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UniFramework.Generic;

/// <summary>
/// 選択ポップアップコントローラー
/// </summary>
public class SelectionPopupController : MonoBehaviour {

    /// <summary>
    /// パネル
    /// </summary>
    public Transform panel;

    /// <summary>
    /// パネルトゥイーン
    /// </summary>
    private Tweener panelTween;

    /// <summary>
    /// ポップアップ表示
    /// </summary>
    protected void ShowPanel() {
        // Drops the request while a show or hide animation is running.
        if((this.panelTween != null) && this.panelTween.IsPlaying()) {
            return;
        }
        // The objects are activated when the tween starts, since HidePanel leaves both this object
        // and the panel inactive.
        this.panelTween = this.panel.DOScale(Vector2.one, 0.1f).SetEase(Ease.Linear).OnStart(() => {
            this.gameObject.SetActive(true);
            this.panel.gameObject.SetActive(true);
        }).OnComplete(() => {
            this.InitPanelTween();
        });
    }

    /// <summary>
    /// ポップアップ隠す
    /// </summary>
    protected void HidePanel(Action onCloseCallback = null) {
        if((this.panelTween != null) && this.panelTween.IsPlaying()) {
            return;
        }
        // The callback runs after the tween is cleared but before the objects are deactivated.
        this.panelTween = this.panel.DOScale(Vector2.zero, 0.1f).SetEase(Ease.Linear).OnComplete(() => {
            this.InitPanelTween();
            if(onCloseCallback != null) {
                onCloseCallback();
            }
            this.panel.gameObject.SetActive(false);
            this.gameObject.SetActive(false);
        });
    }

    /// <summary>
    /// パネルトゥイーン初期化
    /// </summary>
    private void InitPanelTween() {
        // Kill(false) stops the tween without jumping it to its end values.
        this.panelTween.Kill(false);
        this.panelTween = null;
    }

    /// <summary>
    /// 選択ボタンを押したとき
    /// </summary>
    /// <param name="btnIndex">ボタンインデックス</param>
    /// <param name="buttonFunction">クリック時のコールバック</param>
    protected void OnClickSelectionButton(int btnIndex, Action<int> buttonFunction) {
        if((this.panelTween != null) && this.panelTween.IsPlaying()) {
            return;
        }
        // With a null callback, no sound plays and nothing happens.
        if(buttonFunction != null) {
            SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SEIndex.ButtonPositive);
            buttonFunction(btnIndex);
        }
    }

    /// <summary>
    /// 閉じるボタンを押したとき
    /// </summary>
    public void OnClickClose() {
        // The negative sound plays even when HidePanel drops the close because a tween is playing.
        SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SEIndex.ButtonNegative);
        this.HidePanel(null);
    }
}
