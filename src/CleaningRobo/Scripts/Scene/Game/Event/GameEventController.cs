/*
 * Base controller for scripted event conversations. StartEvent resets the line counter, and
 * OnClickNextMessage advances talkIndex and clears the current line. Helpers open and close
 * tutorial and result popups with a short scale tween. Other helpers play a fade or a sound effect
 * and then advance on their own. EndEvent records the event as past, saves, and hands control back
 * to GameEventManager. Popup, fade and sound steps clear tapMessageEnable; fade and sound steps
 * set it again when they finish, and this class only writes it.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// イベント制御用コントローラーの基底クラス（エリアごとに継承する）
/// </summary>
public class GameEventController : MonoBehaviour
{
    /// <summary>
    /// ポップアップ（チュートリアル・リザルト）の拡大縮小時間
    /// </summary>
    private const float PANEL_ANIM_DURATION = 0.1f;

    /// <summary>
    /// 再生中のイベントID
    /// </summary>
    protected int currentEventId;

    /// <summary>
    /// 会話の進行番号
    /// </summary>
    protected int talkIndex;

    /// <summary>
    /// 表示するメッセージ
    /// </summary>
    protected string message;

    /// <summary>
    /// 話しているキャラクター
    /// </summary>
    protected EventCharaType charaType;

    /// <summary>
    /// 吹き出しの種類
    /// </summary>
    protected EventMessageBalloonType balloonType;

    /// <summary>
    /// メッセージ送り可能かどうか
    /// </summary>
    protected bool tapMessageEnable;

    /// <summary>
    /// 会話が終わりチュートリアルを表示するかどうか
    /// </summary>
    protected bool tutorial;

    /// <summary>
    /// 表示中の会話オブジェクト
    /// </summary>
    protected TalkObjectController currentTalkObject;

    /// <summary>
    /// 表示中のチュートリアル
    /// </summary>
    private GameObject currentTutorial;

    /// <summary>
    /// 表示中のチュートリアル用Panel
    /// </summary>
    private Transform currentTutorialPanel;

    /// <summary>
    /// チュートリアルを閉じた後の処理
    /// </summary>
    private Action onCloseTutorial;

    /// <summary>
    /// 表示中のリザルト
    /// </summary>
    private EventResultUIGroup currentResultGroup;

    /// <summary>
    /// リザルトを閉じた後の処理
    /// </summary>
    private Action onCloseResult;

    /// <summary>
    /// イベント開始
    /// </summary>
    /// <param name="eventId">開始するイベントのID</param>
    public virtual void StartEvent(int eventId)
    {
        // イベント用UIを表示
        gameObject.SetActive(true);

        currentEventId = eventId;
        talkIndex = 0;
        tutorial = false;
        tapMessageEnable = false;

        // Each line starts as an empty message from MainChara in a Normal balloon unless a
        // subclass sets otherwise.
        ResetMessage();
    }

    /// <summary>
    /// メッセージ送り
    /// </summary>
    /// <param name="playSE">SEの再生設定</param>
    public virtual void OnClickNextMessage(bool playSE = true)
    {
        // メッセージ送りSE再生
        if (playSE)
        {
            SoundManager.Instance.PlaySE(SEIndex.ButtonPositive);
        }

        // talkIndex is 0 after StartEvent, so the first call moves to 1. This method does not
        // check tapMessageEnable itself.
        talkIndex++;

        ResetMessage();
    }

    /// <summary>
    /// 次のセリフ用にメッセージ・キャラクター・吹き出しを初期化
    /// </summary>
    private void ResetMessage()
    {
        message = string.Empty;
        charaType = EventCharaType.MainChara;
        balloonType = EventMessageBalloonType.Normal;
    }

    /// <summary>
    /// 会話オブジェクトを生成
    /// </summary>
    /// <param name="parent">吹き出しセット</param>
    /// <param name="onReady">生成後の処理</param>
    protected void InitTalkObject(Transform parent, Action onReady)
    {
        parent.gameObject.SetActive(true);

        currentTalkObject = TalkObjectController.Create(parent);

        // Runs synchronously right after Create, so currentTalkObject already exists inside the
        // callback.
        if (onReady != null)
        {
            onReady();
        }
    }

    /// <summary>
    /// チュートリアル表示
    /// </summary>
    /// <param name="tutorialObject">チュートリアル</param>
    /// <param name="panel">チュートリアル用Panel</param>
    /// <param name="onClose">閉じた後の処理（無い場合はイベント終了）</param>
    protected void ShowTutorial(GameObject tutorialObject, Transform panel, Action onClose = null)
    {
        // Blocked while the popup is up; the close handler does not set it back.
        tapMessageEnable = false;

        currentTutorial = tutorialObject;
        currentTutorialPanel = panel;
        onCloseTutorial = onClose;

        OpenPanel(tutorialObject, panel);
    }

    /// <summary>
    /// チュートリアルのボタン押下時
    /// </summary>
    public void OnClickCloseTutorial()
    {
        // The reference is cleared before the shrink tween starts, so a second click during the
        // tween does nothing.
        if (currentTutorial == null)
        {
            return;
        }

        SoundManager.Instance.PlaySE(SEIndex.ButtonPositive);

        var tutorialObject = currentTutorial;
        var onClose = onCloseTutorial;
        // Copied to locals and cleared before closing, so a callback that opens another tutorial
        // keeps its new state.
        currentTutorial = null;
        onCloseTutorial = null;

        ClosePanel(tutorialObject, currentTutorialPanel, () =>
        {
            if (onClose != null)
            {
                onClose();
            }
            else
            {
                // No onClose was given, so closing the tutorial ends the whole event.
                EndEvent();
            }
        });
    }

    /// <summary>
    /// エリアクリア後のリザルト表示
    /// </summary>
    /// <param name="areaNo">エリア番号</param>
    /// <param name="group">リザルトウィンドウ</param>
    /// <param name="onEnd">閉じた後の処理</param>
    protected void ShowResult(int areaNo, EventResultUIGroup group, Action onEnd)
    {
        tapMessageEnable = false;

        currentResultGroup = group;
        onCloseResult = onEnd;

        // クリアジングル再生
        SoundManager.Instance.StopGameBGM();
        // The game BGM stops first, then the clear jingle plays. Nothing in this class restarts
        // the BGM.
        SoundManager.Instance.PlayJingle(SEIndex.AreaClear);

        group.SetResultInfo(areaNo);

        OpenPanel(group.resultObject, group.resultPanel);
    }

    /// <summary>
    /// リザルトのボタン押下時
    /// </summary>
    public void OnClickCloseResult()
    {
        if (currentResultGroup == null)
        {
            return;
        }

        SoundManager.Instance.PlaySE(SEIndex.ButtonPositive);

        var group = currentResultGroup;
        var onEnd = onCloseResult;
        currentResultGroup = null;
        onCloseResult = null;

        ClosePanel(group.resultObject, group.resultPanel, () =>
        {
            // Unlike the tutorial, a null onEnd does not end the event; the result just closes.
            if (onEnd != null)
            {
                onEnd();
            }
        });
    }

    /// <summary>
    /// ポップアップを拡大表示
    /// </summary>
    private void OpenPanel(GameObject root, Transform panel)
    {
        root.SetActive(true);

        // Scale starts at zero, so the panel grows to full size over PANEL_ANIM_DURATION (0.1 s)
        // after its root is made active.
        panel.localScale = Vector3.zero;
        panel.DOScale(Vector2.one, PANEL_ANIM_DURATION).SetEase(Ease.Linear);
    }

    /// <summary>
    /// ポップアップを縮小して非表示
    /// </summary>
    private void ClosePanel(GameObject root, Transform panel, Action onClosed)
    {
        panel.DOScale(Vector2.zero, PANEL_ANIM_DURATION)
            .SetEase(Ease.Linear)
            .OnComplete(() =>
            {
                // The root is hidden only after the shrink finishes, then onClosed runs. Both
                // callers in this class pass a lambda, so it is never null.
                root.SetActive(false);
                onClosed();
            });
    }

    /// <summary>
    /// フェード画像を暗転させ、明けるまでを再生
    /// </summary>
    /// <param name="fadeImage">フェード用画像</param>
    /// <param name="onFadeIn">暗転した時の処理</param>
    /// <param name="onFadeOut">暗転が明けた時の処理</param>
    /// <param name="duration">暗転・明けそれぞれの時間</param>
    protected void PlayFadeAnim(Image fadeImage, Action onFadeIn, Action onFadeOut, float duration)
    {
        // フェード中はメッセージ送り不可
        tapMessageEnable = false;

        StartCoroutine(FadeAnim(fadeImage, onFadeIn, onFadeOut, duration));
    }

    /// <summary>
    /// フェード再生
    /// </summary>
    private IEnumerator FadeAnim(Image fadeImage, Action onFadeIn, Action onFadeOut, float duration)
    {
        var color = fadeImage.color;
        // Alpha always starts at 0 whatever the image held before; only its RGB is kept.
        var alpha = 0f;

        fadeImage.color = new Color(color.r, color.g, color.b, alpha);
        fadeImage.gameObject.SetActive(true);

        // フェードイン（暗転）
        while (alpha < 1f)
        {
            // Yielding first means each step happens on the next frame. Example: duration 0.5 at
            // 60 fps adds about 0.033 per frame, so darkening takes about 30 frames. Clamp01 stops
            // at exactly 1, so the loop ends. A duration of 0 gives infinity, which clamps to 1 in
            // one frame.
            yield return null;

            alpha = Mathf.Clamp01(alpha + Time.deltaTime / duration);
            fadeImage.color = new Color(color.r, color.g, color.b, alpha);
        }

        if (onFadeIn != null)
        {
            // Runs while the screen is fully covered, between the two halves.
            onFadeIn();
        }

        // フェードアウト（明転）
        while (alpha > 0f)
        {
            yield return null;

            alpha = Mathf.Clamp01(alpha - Time.deltaTime / duration);
            fadeImage.color = new Color(color.r, color.g, color.b, alpha);
        }

        fadeImage.gameObject.SetActive(false);

        // Set before onFadeOut runs, so a callback such as OnNextAfterFadeOut advances with
        // tapping already enabled.
        tapMessageEnable = true;

        if (onFadeOut != null)
        {
            onFadeOut();
        }
    }

    /// <summary>
    /// フェード後に次のメッセージへ進める
    /// </summary>
    protected void OnNextAfterFadeOut()
    {
        // Can be passed as onFadeOut. It advances without the click sound.
        tapMessageEnable = true;

        OnClickNextMessage(false);
    }

    /// <summary>
    /// SEを再生し、指定時間後に次のメッセージへ進める
    /// </summary>
    /// <param name="seIndex">再生するSE</param>
    /// <param name="delay">次のメッセージまでの時間</param>
    protected void PlaySE(SEIndex seIndex, float delay)
    {
        // SE再生中はメッセージ送り不可
        tapMessageEnable = false;

        StartCoroutine(PlaySEAndNext(seIndex, delay));
    }

    /// <summary>
    /// SE再生後に待って次のメッセージへ
    /// </summary>
    private IEnumerator PlaySEAndNext(SEIndex seIndex, float delay)
    {
        SoundManager.Instance.PlaySE(seIndex);

        // WaitForSeconds counts scaled game time.
        yield return new WaitForSeconds(delay);

        tapMessageEnable = true;

        // Advances silently, so only the given SE is heard.
        OnClickNextMessage(false);
    }

    /// <summary>
    /// イベント終了
    /// </summary>
    protected void EndEvent()
    {
        tapMessageEnable = false;

        // 開催済みイベントとして記録
        UserDataManager.Instance.UpdatePastEventList(currentEventId);
        // Recorded and saved before the talk object is destroyed and before GameEventManager is
        // told, so the event is already stored as past when EndGameEvent runs.
        UserDataManager.Instance.SaveUserData();

        // 会話オブジェクトを破棄
        if (currentTalkObject != null)
        {
            // Destroys the object made by InitTalkObject; events that never called it skip this.
            Destroy(currentTalkObject.gameObject);
            currentTalkObject = null;
        }

        // イベント用UIを非表示
        gameObject.SetActive(false);

        // シーンにイベント終了を伝える
        GameEventManager.Instance.EndGameEvent(currentEventId);
    }
}
