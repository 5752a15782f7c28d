/*
 * Shows a confirmation panel for creating a part, opened in one of two modes by the
 * ShowCreatePanel overloads: a battery or drill upgrade with an update callback, or a part
 * creation with its MCPartsInfoController. Both overloads store ids and callbacks, fill the texts
 * from master data through SetPanelInfo, and scale the panel in. On create, the stored cost is
 * checked against the user's money: if money is short, onFail runs and the panel stays; otherwise
 * the panel scales out, OnHidePanel runs whichever callback is set, and every stored field except
 * nextBlueprintId is reset. Cancel scales out without running any callback.
 */
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UniFramework.Generic;

public class MCPartsCreatePanelController : MonoBehaviour
{
    /// <summary>製作ポップアップ</summary>
    public Transform createPanel;

    /// <summary>確認テキスト</summary>
    public Text confirmText;

    /// <summary>アイテムアイコン</summary>
    public Image itemIcon;

    /// <summary>アイテム名テキスト</summary>
    public Text itemName;

    /// <summary>アイテム詳細テキスト</summary>
    public Text itemDetailText;

    /// <summary>製作ボタンテキスト</summary>
    public Text positiveBtnText;

    /// <summary>キャンセルボタンテキスト</summary>
    public Text negativeBtnText;

    /// <summary>確認テキスト設定文字</summary>
    private readonly string CONFIRM_TEXT_FORMAT = "ガレキ<color=#f8bb2b>{0}</color>を消費して\n次のアイテムを製作しますか？\n<color=#f8bb2b>(所持ガレキ数：{1})</color>";

    /// <summary>Dotween</summary>
    private Tweener createPanelTween;

    /// <summary>バッテリーまたはドリル選択時の処理</summary>
    private System.Action<bool, int, int> onUpdateBatteryOrDrill;

    /// <summary>選択した次のパーツ</summary>
    private int nextBlueprintId;

    /// <summary>次のアイテムID</summary>
    private int nextItemId;

    /// <summary>アイテム製作時の処理</summary>
    private System.Action<MCPartsInfoController, int, int> onCreateParts;

    /// <summary>バッテリーを選択した場合はtrue</summary>
    private bool isBatteryUpdate;

    /// <summary>選択したアイテム情報</summary>
    private MCPartsInfoController selectedParts;

    /// <summary>アイテムID</summary>
    private int selectedItemId;

    /// <summary>必要なガレキ数</summary>
    private int neededMoney;

    /// <summary>製作に失敗した場合の処理</summary>
    private System.Action onFail;

    /// <summary>
    /// MCPartsCreatePanelControllerの初期化
    /// </summary>
    private void Awake()
    {
        // The button labels are set once in Awake, not on each show.
        positiveBtnText.text = "製作";
        negativeBtnText.text = "キャンセル";
    }

    /// <summary>
    /// 製作ポップアップ表示
    /// </summary>
    /// <param name="isBattery">バッテリーを選択した場合はtrue</param>
    /// <param name="itemId">表示アイテムID</param>
    /// <param name="blueprintId">次の表示アイテムの設計図ID</param>
    /// <param name="updateCallback">更新時の処理</param>
    /// <param name="onFailCallback">製作に失敗した場合の処理</param>
    public void ShowCreatePanel
    (
        bool isBattery,
        int itemId,
        int blueprintId,
        System.Action<bool, int, int> updateCallback,
        System.Action onFailCallback
    )
    {
        // This overload does not clear onCreateParts; stored fields are reset only when a hide
        // tween completes.
        nextBlueprintId = blueprintId;
        onUpdateBatteryOrDrill = updateCallback;

        isBatteryUpdate = isBattery;
        nextItemId = itemId;

        onFail = onFailCallback;

        // ポップアップに情報セットを行う
        SetPanelInfo(nextItemId);

        // 製作ポップアップ表示
        ShowPanel();
    }

    /// <summary>
    /// 製作ポップアップ表示
    /// </summary>
    /// <param name="parts">製作アイテム</param>
    /// <param name="itemId">アイテムID</param>
    /// <param name="blueprintId">次の表示アイテムの設計図ID</param>
    /// <param name="onFailCallback">製作に失敗した場合の処理</param>
    public void ShowCreatePanel
    (
        MCPartsInfoController parts,
        int itemId,
        int blueprintId,
        System.Action<MCPartsInfoController, int, int> createCallback,
        System.Action onFailCallback
    )
    {
        // This overload does not clear onUpdateBatteryOrDrill, and OnHidePanel runs the update
        // callback first whenever it is set.
        nextBlueprintId = blueprintId;
        onCreateParts = createCallback;

        selectedParts = parts;
        selectedItemId = itemId;

        onFail = onFailCallback;

        // ポップアップに情報セットを行う
        SetPanelInfo(selectedItemId);

        // 製作ポップアップ表示
        ShowPanel();
    }

    /// <summary>
    /// ポップアップに必要情報セット
    /// </summary>
    /// <param name="itemId">アイテムID</param>
    private void SetPanelInfo(int itemId)
    {
        // 設置ガレキ取得
        neededMoney = SingletonMonoBehaviour<MasterDataManager>.Instance.GetNeededMoneyByPartsId(itemId);

        ItemData item = SingletonMonoBehaviour<MasterDataManager>.Instance.GetItemData(itemId);
        // The balance shown is read when the panel opens, while OnClickCreate compares the cached
        // neededMoney with a fresh read.
        confirmText.text = string.Format(CONFIRM_TEXT_FORMAT, neededMoney, SingletonMonoBehaviour<UserDataManager>.Instance.GetMoneyAmount());

        itemIcon.sprite = item.sprite;
        itemName.text = item.name;
        // Regex.Unescape turns escape sequences in the explanation, such as \n, into real
        // characters before display.
        itemDetailText.text = Regex.Unescape(item.explain);
    }

    /// <summary>
    /// 製作ポップアップ表示
    /// </summary>
    private void ShowPanel()
    {
        // A show request while a tween is playing, such as a running hide, is ignored.
        if (createPanelTween != null && createPanelTween.IsPlaying())
        {
            return;
        }
        
        // ポップアップ表示
        createPanelTween = createPanel.DOScale(Vector2.one, 0.10f).SetEase(Ease.Linear).OnStart(() => {
            gameObject.SetActive(true);
            createPanel.gameObject.SetActive(true);
        }).OnComplete(() => {
            InitCreatePanelTween();
        });
    }

    /// <summary>
    /// 製作ポップアップを非表示にする
    /// </summary>
    private void HidePanel(bool isCancel)
    {
        if (createPanelTween != null && createPanelTween.IsPlaying())
        {
            return;
        }

        // ポップアップ非表示
        createPanelTween = createPanel.DOScale(Vector2.zero, 0.10f).SetEase(Ease.Linear).OnComplete(() => {
            InitCreatePanelTween();

            // The creation callback runs only on confirm and only after the scale-out finishes,
            // before the fields it reads are reset below.
            if (!isCancel)
            {
                OnHidePanel();
            }

            createPanel.gameObject.SetActive(false);
            gameObject.SetActive(false);

            // 変数初期化
            onUpdateBatteryOrDrill = null;
            // Clearing the callbacks means a later show cannot run a callback left over from an
            // earlier one.
            onCreateParts = null;
            isBatteryUpdate = false;
            nextItemId = 0;
            selectedParts = null;
            selectedItemId = 0;
            neededMoney = 0;
            onFail = null;
        });

    }

    /// <summary>
    /// Tween初期化
    /// </summary>
    private void InitCreatePanelTween()
    {
        // Kill(false) stops without completing, and nulling the field lets the next show or hide
        // pass its guard.
        createPanelTween.Kill(false);
        createPanelTween = null;
    }

    /// <summary>
    /// ポップアップの製作ボタン押下時の処理
    /// </summary>
    public void OnClickCreate()
    {
        // 効果音再生
        SoundManager.Instance.PlaySE(SEIndex.ButtonPositive);

        // ガレキが足りない場合は強制終了
        if (neededMoney > SingletonMonoBehaviour<UserDataManager>.Instance.GetMoneyAmount())
        {
            // The positive sound has already played even on this path; onFail runs only if one was
            // given, and the panel stays open.
            if (onFail != null)
            {
                onFail();
            }
            return;
        }

        // ポップアップを非表示にす
        HidePanel(false);
    }

    /// <summary>
    /// ボタンのキャンセルボタン押下時の処理
    /// </summary>
    public void OnClickCancel()
    {
        // 効果音再生
        SoundManager.Instance.PlaySE(SEIndex.ButtonNegative);

        // ポップアップ非表示
        HidePanel(true);
    }

    /// <summary>
    /// 製作ボタン押下時の処理
    /// </summary>
    private void OnHidePanel()
    {
        // 処理が登録された場合は製作された場合
        if (onUpdateBatteryOrDrill == null && onCreateParts == null)
        {
            // If neither callback is set, nothing happens after hiding.
            return;
        }

        // バッテリーまたはドリルが更新された場合
        if (onUpdateBatteryOrDrill != null)
        {
            // The battery or drill update takes priority over part creation when both callbacks
            // are set.
            onUpdateBatteryOrDrill(isBatteryUpdate, nextItemId, nextBlueprintId);
        }
        // アイテム製作を行った場合
        else if (onCreateParts != null)
        {
            onCreateParts(selectedParts, selectedItemId, nextBlueprintId);
        }
    }
}
