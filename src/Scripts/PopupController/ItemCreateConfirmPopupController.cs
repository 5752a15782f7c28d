/*
 * Shows a confirmation popup before an item is created, in normal or rapid mode. The popup sets
 * the title, cost and current-money texts for the chosen mode, then scales the panel in with a
 * DOTween tween. ShowItemCreateConfirmPopup stores the mode flag and callback that OnClickCreate
 * reads later, so it must run before the create button is pressed. OnClickCreate checks the cost
 * against the user's money again: if money is short it opens a shortage popup and leaves this
 * panel open, otherwise it plays a sound, runs the callback and scales the panel out. A single
 * panelTween field guards both showing and hiding, so a request made while either tween is playing
 * is dropped.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UniFramework.Generic;

public class ItemCreateConfirmPopupController : MonoBehaviour
{
    /// <summary>製作ポップアップの背景</summary>
    public Transform panel;

    /// <summary>通常製作タイトルテキスト</summary>
    public Text normalTitleText;

    /// <summary>急速製作タイトルテキスト</summary>
    public Text rapidTitleText;

    /// <summary>確認テキスト</summary>
    public Text confrimText;

    /// <summary>必要ガレキテキスト</summary>
    public Text neededText;

    /// <summary>所持ガレキテキスト</summary>
    public Text possessionText;

    /// <summary>製作ボタンテキスト</summary>
    public Text positiveButtonText;

    /// <summary>キャンセルボタンテキスト</summary>
    public Text negativeButtonText;

    /// <summary>ポップアップ</summary>
    public PopupController popupController;

    /// <summary>必要ガレキ数設定テキスト</summary>
    private readonly string NEEDED_TEXT_FORMAT = "必要なガレキ数：<color=#FBDD72>{0}</color>";

    /// <summary>所持ガレキ数設定テキスト</summary>
    private readonly string POSSESSION_TEXT_FORMAT = "所持ガレキ数：<color=#FBDD72>{0}</color>";

    /// <summary>DoTween</summary>
    private Tweener panelTween;

    /// <summary>製作押下時の処理</summary>
    private System.Action onPositive;

    /// <summary>急速製作判定</summary>
    private bool isRapid;

    /// <summary>
    /// ポップアップ表示
    /// </summary>
    /// <param name="isRapidCreate">急速製作判定フラグ</param>
    /// <param name="onPositiveCallback">製作押下時の処理</param>
    public void ShowItemCreateConfirmPopup(bool isRapidCreate, System.Action onPositiveCallback)
    {
        // 引数登録
        isRapid = isRapidCreate;
        // The callback is overwritten on every show and is invoked only from OnClickCreate.
        onPositive = onPositiveCallback;

        // テキスト設置処理
        normalTitleText.gameObject.SetActive(false);
        // Both titles are hidden first so only the one for the current mode ends up visible;
        // without this, a rapid show after a normal one would leave both titles on.
        rapidTitleText.gameObject.SetActive(false);
        int needMoneyAmount = 0;
        if (!isRapid)
        {
            normalTitleText.text = "アイテム通常製作";
            normalTitleText.gameObject.SetActive(true);
            needMoneyAmount = GameSettings.NORMAL_CREATE_COST;
        }
        else
        {
            rapidTitleText.text = "アイテム急速製作";
            rapidTitleText.gameObject.SetActive(true);
            needMoneyAmount = GameSettings.RAPID_CREATE_COST;
        }

        confrimText.text = "ガレキを消費して\nアイテムを製作しますか？";
        neededText.text = string.Format(NEEDED_TEXT_FORMAT, needMoneyAmount);
        // The money shown here is read once, when the popup opens; OnClickCreate reads it again at
        // click time, so the check uses the current balance.
        possessionText.text = string.Format(POSSESSION_TEXT_FORMAT, SingletonMonoBehaviour<UserDataManager>.Instance.GetMoneyAmount().ToString());
        positiveButtonText.text = "製作";
        negativeButtonText.text = "キャンセル";

        // 製作ポップアップ表示
        ShowPanel();
    }

    /// <summary>
    /// 製作ポップアップ表示
    /// </summary>
    private void ShowPanel()
    {
        // If a tween is still playing, such as the 0.1 s hide, the show request is ignored, and
        // the panel ends in whatever state the running tween leads to.
        if (panelTween != null && panelTween.IsPlaying())
        {
            return;
        }

        // ポップアップ表示
        panelTween = panel.DOScale(Vector2.one, 0.10f).SetEase(Ease.Linear).OnStart(() => {
            // The objects are activated in OnStart so the scale-up is visible; the panel starts
            // from its current scale, which is zero after a finished hide.
            gameObject.SetActive(true);
            panel.gameObject.SetActive(true);
        }).OnComplete(() => {
            InitPanelTween();
        });
    }

    /// <summary>
    /// 製作ポップアップを非表示
    /// </summary>
    private void HidePanel()
    {
        if (panelTween != null && panelTween.IsPlaying())
        {
            return;
        }

        // ポップアップ非表示
        panelTween = panel.DOScale(Vector2.zero, 0.10f).SetEase(Ease.Linear).OnComplete(() => {
            // The tween is cleared before deactivating, so the guard in ShowPanel does not block
            // the next show.
            InitPanelTween();
            panel.gameObject.SetActive(false);
            gameObject.SetActive(false);
        });
    }

    /// <summary>
    /// Tween初期化
    /// </summary>
    private void InitPanelTween()
    {
        // Kill(false) stops the tween without jumping to its end values, and nulling the field
        // lets the IsPlaying guards pass on the next request.
        panelTween.Kill(false);
        panelTween = null;
    }

    /// <summary>
    /// ポップアップの製作ボタン押下時の処理
    /// </summary>
    public void OnClickCreate()
    {
        // 消費するガレキの数を取得
        int needAmount = isRapid ? GameSettings.RAPID_CREATE_COST : GameSettings.NORMAL_CREATE_COST;
        
        // 消費するガレキ数が所持しているガレキ数より多の場合、残高不足ポップアップを表示する
        if (needAmount > SingletonMonoBehaviour<UserDataManager>.Instance.GetMoneyAmount())
        {
            // When money is short, for example a rapid cost larger than the balance, the callback
            // is skipped and this panel stays open behind the shortage popup.
            popupController.ShowCommonReportPopup(CommonMessageType.LackOfMoney, null);
            return;
        }

        // アイテム製作を行う
        if (onPositive != null)
        {
            // The sound and callback run only when a callback was given, but the panel hides in
            // either case.
            SoundManager.Instance.PlaySE(SEIndex.ButtonPositive);
            onPositive();
        }

        // ポップアップを非表示にす
        HidePanel();
    }

    /// <summary>
    /// ボタンのキャンセルボタン押下時の処理
    /// </summary>
    public void OnClickCancel()
    {
        // 効果音再生
        SoundManager.Instance.PlaySE(SEIndex.ButtonNegative);

        // ポップアップ非表示
        HidePanel();
    }
}
