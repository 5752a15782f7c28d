/*
 * Runs the in-game screen's UI and passes player input on to the scene controller. On Start it
 * loads a map-specific filter prefab, writes the bomb-mode messages, and shows the bomb button
 * only while the user owns bomb items. Button handlers ignore input while the bottom-menu slide is
 * running and cancel any bomb mode first. They call the scene controller only when it is a
 * MainSceneController. The map-clear and level-up effects chain DOTween scale tweens: bounce in,
 * hold three seconds, grow fivefold while fading, then reset and open a follow-up popup. Most
 * popup and status methods pass their arguments straight through.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UniFramework.Generic;

/// <summary>
/// ゲーム画面 UIコントローラー
/// </summary>
public class GameUIController : MonoBehaviour {

    /// <summary>
    /// シーンコントローラー
    /// </summary>
    public BaseMainSceneController sceneController;

    /// <summary>
    /// ステータスパネルコントローラー
    /// </summary>
    public UserStatusPanelController statusPanelController;

    /// <summary>
    /// 爆弾ボタンオブジェクト
    /// </summary>
    public GameObject bombButtonObject;

    /// <summary>
    /// 爆弾キャンセルボタンオブジェクト
    /// </summary>
    public GameObject bombCancelButtonObject;

    /// <summary>
    /// 爆弾モードオブジェクト
    /// </summary>
    public GameObject bombModeObject;

    /// <summary>
    /// 爆弾モード（タイル選択）メッセージオブジェクト
    /// </summary>
    public GameObject bombModeSelectTile;

    /// <summary>
    /// 爆弾モード（タップ・ブレイク）メッセージオブジェクト
    /// </summary>
    public GameObject bombModeTapAndBreak;

    /// <summary>
    /// 動画広告ボタンオブジェクト
    /// </summary>
    public GameObject adButtonObject;

    /// <summary>
    /// 動画広告ボタン 有効オブジェクト
    /// </summary>
    public GameObject adButtonEnable;

    /// <summary>
    /// 動画広告ボタン 無効オブジェクト
    /// </summary>
    public GameObject adButtonDisable;

    /// <summary>
    /// 動画広告ボタン クールタイムテキスト
    /// </summary>
    public Text adCoolTimeText;

    /// <summary>
    /// 下部メニュー RectTransform
    /// </summary>
    public RectTransform bottomMenu;

    /// <summary>
    /// 下部メニュー Open LampGameObject
    /// </summary>
    public GameObject bottomMenuLamp_Open;

    /// <summary>
    /// 下部メニュー CloseLamp GameObject
    /// </summary>
    public GameObject bottomMenuLamp_Close;

    /// <summary>
    /// フィルター親
    /// </summary>
    public Transform filterParent;

    /// <summary>
    /// マップクリア通知オブジェクト
    /// </summary>
    public GameObject mapClearObject;

    /// <summary>
    /// マップクリア通知エフェクト
    /// </summary>
    public Transform mapClearEffect;

    /// <summary>
    /// レベルアップオブジェクト
    /// </summary>
    public GameObject levelUpObject;

    /// <summary>
    /// レベルアップエフェクト
    /// </summary>
    public Transform levelUpEffect;

    /// <summary>
    /// ポップアップコントローラー
    /// </summary>
    public PopupController popupControllre;

    /// <summary>
    /// シティメニューポップアップコントローラー
    /// </summary>
    public CityMenuPopupController cityMenuPopupController;

    /// <summary>
    /// 遺跡メニューポップアップコントローラー
    /// </summary>
    public RuinMenuPopupController ruinMenuPopupController;

    /// <summary>
    /// バッテリー回復メニューポップアップコントローラー
    /// </summary>
    public BatteryRecoverPopupController batteryRecoverPopupController;

    /// <summary>
    /// 探索不可ポップアップコントローラー
    /// </summary>
    public DisableToCleanPopupController diableToCleanPopupController;

    /// <summary>
    /// クエストリタイアポップアップコントローラー
    /// </summary>
    public QuestRetirePopupController questRetirePopupController;

    /// <summary>
    /// 発掘バッテリー充電ポップアップコントローラー
    /// </summary>
    public DigBatteryChargePopupController digBatteryChargePopupController;

    /// <summary>
    /// お宝入手ポップアップコントローラー
    /// </summary>
    public TreasureItemPopupController treasureItemPopupController;

    /// <summary>
    /// 爆弾選択ポップアップコントローラー
    /// </summary>
    public BombSelectPopupController bombSelectPopupController;

    /// <summary>
    /// 自動販売機メニューポップアップコントローラー
    /// </summary>
    public VendingMachineMenuPopupController vendingMachineMenuPopupController;

    /// <summary>
    /// リワード広告ポップアップコントローラー
    /// </summary>
    public RewardAdPopupController rewardAdPopupController;

    /// <summary>
    /// マップ選択メニューポップアップコントローラー
    /// </summary>
    public MapSelectMenuPopupController mapSelectMenuPopupController;

    /// <summary>
    /// マップオープンポップアップ
    /// </summary>
    public MapOpenPopupController mapOpenPopupController;

    /// <summary>
    /// レベルアップポップアップコントローラー
    /// </summary>
    public LevelUpPopupController levelUpPopupController;

    /// <summary>
    /// イベント親オブジェクト
    /// </summary>
    public Transform eventParent;

    /// <summary>
    /// 下部メニュートゥイーン
    /// </summary>
    private Tweener bottomMenuTween;

    /// <summary>
    /// 下部メニューオープン中かどうか
    /// </summary>
    private bool bottomMenuOpen;

    /// <summary>
    /// デバッグメニューRectTransform
    /// </summary>
    public RectTransform debugMode;

    /// <summary>
    /// デバッグメニュー外見矢印テキスト
    /// </summary>
    public Text appearanceArrow;

    /// <summary>
    /// デバッグメニュートゥイーン
    /// </summary>
    private Tweener debugMenuTweener;

    /// <summary>
    /// デバッグメニュー表示中
    /// </summary>
    private bool appear;

    /// <summary>
    /// フィルター
    /// </summary>
    private readonly string FILTER_PATH = "Prefabs/UI/Filter/Filter";

    /// <summary>
    /// Awake
    /// </summary>
    private void Awake() {
    }

    /// <summary>
    /// Start
    /// </summary>
    private void Start() {
        // フィルター読み込み
        LoadFilter();

        // 下部メニューのランプを設定（閉じる）
        this.bottomMenuLamp_Open.SetActive(false);
        // The lamps start in the closed state to match bottomMenuOpen's default of false;
        // OpenBottomMenu and CloseBottomMenu switch them from then on.
        this.bottomMenuLamp_Close.SetActive(true);

        //爆弾用の文言を設定
        this.bombModeSelectTile.GetComponent<Text>().text = "爆弾を使用する場所を\n選択してください。";
        // Both bomb-mode messages are written here once. The later bomb-mode methods only toggle
        // which message object is active.
        this.bombModeTapAndBreak.GetComponent<Text>().text = "爆弾マークをタップすると\n爆発します。";

        // 爆弾メニュー表示設定
        this.bombButtonObject.SetActive(SingletonMonoBehaviour<UserDataManager>.Instance.ExistBombItemData());
        // Every method that activates the cancel button also hides the bomb button, so the two are
        // never meant to show together.
        this.bombCancelButtonObject.SetActive(false);
    }

    /// <summary>
    /// フィルター読み込み
    /// </summary>
    private void LoadFilter() {
        // The resource path is FILTER_PATH with the map id appended; for example, map id 3 gives
        // "Prefabs/UI/Filter/Filter3". Resources.Load returns null when nothing exists at that
        // path, and then no filter is created.
        var filterPrefab = Resources.Load<GameObject>(this.FILTER_PATH + this.sceneController.GetMapId());
        if(filterPrefab != null) {
            var filter = GameObject.Instantiate(filterPrefab, this.filterParent);
            // Position and scale are reset so the filter sits at the parent's origin at its
            // natural size, whatever transform the prefab was saved with.
            filter.transform.localPosition = Vector3.zero;
            filter.transform.localScale = Vector3.one;
        }
    }

    /// <summary>
    /// Update
    /// </summary>
    private void Update() {
        // The countdown text is refreshed every frame, but only while the disabled-state ad button
        // is active in the hierarchy. That check is also false when adButtonObject itself is
        // hidden through SetAdButtonVisibility(false).
        if(this.adButtonDisable.activeInHierarchy) {
            var enableTime = SingletonMonoBehaviour<UserDataManager>.Instance.GetAdEnableTime();
            this.adCoolTimeText.text = GameCommon.GetLeftTimeString(enableTime);
        }
    }

    //
    // 爆弾モード
    //

    /// <summary>
    /// 爆弾モード（タイル選択）
    /// </summary>
    public void SetBombModeSelectTileMessage() {
        // This is the first bomb-mode step. It shows the overlay with the tile-selection message
        // and swaps the bomb button for the cancel button.
        this.bombModeObject.SetActive(true);
        this.bombModeSelectTile.SetActive(true);
        this.bombButtonObject.SetActive(false);
        this.bombCancelButtonObject.SetActive(true);
    }

    /// <summary>
    /// 爆弾モード（タップ・ブレイク）
    /// </summary>
    public void SetBombModeTapAndBreakMessage() {
        // This is the second step. The overlay and the cancel button stay as
        // SetBombModeSelectTileMessage left them, so this step only swaps the message.
        this.bombModeSelectTile.SetActive(false);
        this.bombModeTapAndBreak.SetActive(true);
    }

    /// <summary>
    /// 爆弾モードUI初期化
    /// </summary>
    public void InitBombModeUI() {
        // All three bomb-mode objects are cleared together, so it does not matter which step bomb
        // mode was in when it ended.
        this.bombModeObject.SetActive(false);
        this.bombModeSelectTile.SetActive(false);
        this.bombModeTapAndBreak.SetActive(false);
        this.bombButtonObject.SetActive(SingletonMonoBehaviour<UserDataManager>.Instance.ExistBombItemData());
        this.bombCancelButtonObject.SetActive(false);
    }

    /// <summary>
    /// 動画広告ボタンの表示設定
    /// </summary>
    /// <param name="visible">表示するかどうか</param>
    public void SetAdButtonVisibility(bool visible) {
        this.adButtonObject.SetActive(visible);
    }

    /// <summary>
    /// 動画広告ボタンのステータス設定
    /// </summary>
    /// <param name="enable">有効状態かどうか</param>
    public void SetAdButtonStatus(bool enable) {
        // Exactly one of the two state objects is active at a time. Choosing the disabled one is
        // what starts the countdown updates in Update.
        this.adButtonEnable.SetActive(enable);
        this.adButtonDisable.SetActive(!enable);
    }

    /// <summary>
    /// 下部メニューボタンを押したとき
    /// </summary>
    public void OnClickBottomMenu() {
        // bottomMenuOpen changes only when the tween completes. A second tap during the slide
        // would therefore read the old flag and start a competing tween; this guard drops that
        // tap.
        if((this.bottomMenuTween != null) && this.bottomMenuTween.IsPlaying()) {
            return;
        }
        // Opening or closing the menu always cancels bomb mode first, so the menu never slides
        // over an active bomb selection.
        this.CancelBomb();
        if(this.bottomMenuOpen) {
            SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SEIndex.ButtonNegative);
            this.CloseBottomMenu();
        } else {
            SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SEIndex.ButtonPositive);
            this.OpenBottomMenu();
        }
    }

    /// <summary>
    /// 下部メニュー開く
    /// </summary>
    private void OpenBottomMenu() {
        if(this.bottomMenuOpen) {
            // すでに開いてるとき
            return;
        }
        // The menu slides to anchored x -190 over 0.1 seconds. The lamps and bottomMenuOpen change
        // only on completion, so the menu reads as closed during the slide.
        this.bottomMenuTween = this.bottomMenu.DOAnchorPosX(-190f, 0.1f).SetEase(Ease.Linear).OnComplete(() => {
            this.bottomMenuLamp_Open.SetActive(true);
            this.bottomMenuLamp_Close.SetActive(false);
            this.InitBottomMenuTween();
            this.bottomMenuOpen = true;
        });
    }

    /// <summary>
    /// 下部メニュー閉じる
    /// </summary>
    private void CloseBottomMenu() {
        if(!this.bottomMenuOpen) {
            // すでに閉じているとき
            return;
        }
        // The menu slides back to anchored x 85. The lamps switch to closed as soon as the tween
        // starts, but bottomMenuOpen stays true until it completes.
        this.bottomMenuTween = this.bottomMenu.DOAnchorPosX(85f, 0.1f).SetEase(Ease.Linear).OnStart(() => {
            this.bottomMenuLamp_Open.SetActive(false);
            this.bottomMenuLamp_Close.SetActive(true);
        }).OnComplete(() => {
            this.InitBottomMenuTween();
            this.bottomMenuOpen = false;
        });
    }

    /// <summary>
    /// 下部メニュートゥイーン初期化
    /// </summary>
    private void InitBottomMenuTween() {
        // This runs from inside OnComplete. Kill(false) ends the tween without forcing it to its
        // end state. Setting the field to null lets the IsPlaying guards pass on the next tap.
        this.bottomMenuTween.Kill(false);
        this.bottomMenuTween = null;
    }

    /// <summary>
    /// 足元ポップアップ呼び出し時の「ホーム」選択時の処理
    /// </summary>
    public void OnSelectGoHome() {
        // This routes through OnClickHomeButton without a sound, so the tween guard and the bomb
        // cancel still apply.
        this.OnClickHomeButton(false);
    }

    /// <summary>
    /// ホーム画面ボタンを押したとき
    /// </summary>
    /// <param name="playSE">Play SE</param>
    public void OnClickHomeButton(bool playSE = false) {
        if((this.bottomMenuTween != null) && this.bottomMenuTween.IsPlaying()) {
            return;
        }
        this.CancelBomb();
        if(playSE) {
            SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SEIndex.ButtonPositive);
        }
        // Home navigation happens only when the scene controller is a MainSceneController. For any
        // other scene controller, the click does nothing beyond the optional sound.
        var controller = this.sceneController as MainSceneController;
        if(controller != null) {
            controller.OnClickHome();
        }
    }

    /// <summary>
    /// マップボタンを押したとき
    /// </summary>
    public void OnClickMapButton() {
        if((this.bottomMenuTween != null) && this.bottomMenuTween.IsPlaying()) {
            return;
        }
        this.CancelBomb();
        SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SEIndex.ButtonPositive);
        // OnSelectMap is handed to the popup as its selection callback, so navigation happens only
        // after the player picks a map.
        this.mapSelectMenuPopupController.ShowMapSelectMenuPopup(this.OnSelectMap);
    }

    /// <summary>
    /// マップ選択時
    /// </summary>
    private void OnSelectMap() {
        var controller = this.sceneController as MainSceneController;
        if(controller != null) {
            controller.OnSelectMap();
        }
    }

    /// <summary>
    /// 爆弾ボタンを押したとき
    /// </summary>
    public void OnClickBomb() {
        var controller = this.sceneController as MainSceneController;
        if(controller != null) {
            // This method has no tween guard. CloseBottomMenu returns at once when the menu is
            // already closed, so the popup opens either way.
            this.CloseBottomMenu();
            SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SEIndex.ButtonPositive);
            // The scene controller's OnSelectBomb receives the chosen bomb as an int, straight
            // from the popup.
            this.ShowBombSelectPopup(controller.OnSelectBomb);
        }
    }

    /// <summary>
    /// 爆弾キャンセルボタンを押したとき
    /// </summary>
    public void OnClickCancelBomb() {
        // The negative sound plays even when the scene controller is not a MainSceneController and
        // nothing is cancelled.
        SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SEIndex.ButtonNegative);
        this.CancelBomb();
    }

    /// <summary>
    /// 爆弾キャンセル
    /// </summary>
    private void CancelBomb() {
        // CancelBomb is shared by every navigation handler. It has no effect when the scene
        // controller is not a MainSceneController.
        var controller = this.sceneController as MainSceneController;
        if(controller != null) {
            controller.CancelBombMode();
        }
    }

    /// <summary>
    /// 動画広告ボタンを押したとき
    /// </summary>
    public void OnClickAdButton() {
        SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SEIndex.ButtonPositive);
        this.ShowRewardAdPopup();
    }

    //
    // 演出
    //

    /// <summary>
    /// マップクリアエフェクトを表示
    /// </summary>
    /// <param name="clearedMapName">Cleared Map Name</param>
    public void ShowMapClearEffect(string clearedMapName, int newMapId) {
        this.mapClearObject.SetActive(true);
        this.mapClearEffect.transform.DOScale(Vector2.one, 1f).SetEase(Ease.OutBounce).OnStart(() => {
            foreach(var v in this.mapClearEffect.GetComponentsInChildren<FadeImageAnimationController>()) {
                v.StartAnimation(0f, 1f, 0.5f, null);
            }
        }).OnComplete(() => {
            // After a 3-second hold, the effect grows to five times its size over 0.2 seconds
            // while its children fade from 1 to 0.
            this.mapClearEffect.transform.DOScale(Vector2.one * 5f, 0.2f).SetEase(Ease.Linear).SetDelay(3f).OnStart(() => {
                foreach(var v in this.mapClearEffect.GetComponentsInChildren<FadeImageAnimationController>()) {
                    v.StartAnimation(1f, 0f, 0.2f, null);
                }
            }).OnComplete(() => {
                this.mapClearObject.SetActive(false);
                // Resetting the scale to zero lets the next call bounce in from nothing again.
                this.mapClearEffect.transform.localScale = Vector3.zero;

                var controller = this.sceneController as MainSceneController;
                if(controller != null) {
                    // The map-open popup appears only for a MainSceneController. Its close
                    // callback, OnEndClearState, hands control back to the scene.
                    this.ShowMapOpenPopup(clearedMapName, newMapId, controller.OnEndClearState);
                }
            });
        });
    }

    /// <summary>
    /// レベルアップエフェクトを表示
    /// </summary>
    /// <param name="rewardItemArray">Reward Item Array</param>
    /// <param name="rewardAmountArray">Reward Amount Array</param>
    /// <param name="oldBatteryValue">Old Battery Value</param>
    public void ShowLevelUpEffect(int[] rewardItemArray, int[] rewardAmountArray, int oldBatteryValue) {
        this.levelUpObject.SetActive(true);
        // This uses the same timing as the map-clear effect: bounce in over 1 second, hold 3
        // seconds, then a 0.2-second grow and fade.
        this.levelUpEffect.transform.DOScale(Vector2.one, 1f).SetEase(Ease.OutBounce).OnStart(() => {
            foreach(var v in this.levelUpEffect.GetComponentsInChildren<FadeImageAnimationController>()) {
                v.StartAnimation(0f, 1f, 0.5f, null);
            }
        }).OnComplete(() => {
            this.levelUpEffect.transform.DOScale(Vector2.one * 5f, 0.2f).SetEase(Ease.Linear).SetDelay(3f).OnStart(() => {
                foreach(var v in this.levelUpEffect.GetComponentsInChildren<FadeImageAnimationController>()) {
                    v.StartAnimation(1f, 0f, 0.2f, null);
                }
            }).OnComplete(() => {
                this.levelUpObject.SetActive(false);
                // The scale is reset to zero so the next level-up effect starts from nothing.
                this.levelUpEffect.transform.localScale = Vector3.zero;

                // Unlike the map-clear path, this step has no MainSceneController check;
                // ShowLevelUpPopup makes the cast itself.
                this.ShowLevelUpPopup(rewardItemArray, rewardAmountArray, oldBatteryValue);
            });
        });
    }

    //
    // ポップアップ
    //

    /// <summary>
    /// シティメニューポップアップ表示
    /// </summary>
    /// <param name="owner">タイルオーナー</param>
    /// <param name="onClearCallback">クリア時のコールバック</param>
    /// <param name="onFailedCallback">失敗時のコールバック</param>
    /// <param name="onRetireCallback">リタイア時のコールバック</param>
    /// <param name="onCloseCallback">クローズ時のコールバック</param>
    /// <param name="onCloseResultCallback">リザルトクローズ時のコールバック</param>
    public void ShowCityMenuPopup(BaseObjectTileController owner, System.Action<BaseObjectTileController> onClearCallback, System.Action<BaseObjectTileController> onFailedCallback, System.Action onRetireCallback, System.Action onCloseCallback, System.Action<BaseObjectTileController> onCloseResultCallback) {
        // All six callbacks go to the city popup unchanged; this controller keeps no reference to
        // them.
        this.cityMenuPopupController.ShowCityMenuPopup(owner, onClearCallback, onFailedCallback, onRetireCallback, onCloseCallback, onCloseResultCallback);
    }

    /// <summary>
    /// 遺跡メニューポップアップ表示
    /// </summary>
    /// <param name="mapId">マップID</param>
    /// <param name="owner">タイルオーナー</param>
    /// <param name="onDigCallback">発掘時のコールバック</param>
    /// <param name="onCloseCallback">クローズ時のコールバック</param>
    public void ShowRuinMenuPopup(int mapId, BaseObjectTileController owner, System.Action<BaseObjectTileController> onDigCallback, System.Action onCloseCallback) {
        this.ruinMenuPopupController.ShowRuinMenuPopup(mapId, owner, onDigCallback, onCloseCallback);
    }

    /// <summary>
    /// 遺跡リザルトポップアップ表示
    /// </summary>
    /// <param name="itemIds">アイテムIDリスト</param>
    /// <param name="newLevel">レベル</param>
    /// <param name="onClose">クローズ時のコールバック</param>
    public void ShowRuinResultPopup(List<int> itemIds, int newLevel, System.Action onClose) {
        this.ruinMenuPopupController.ShowRuinResultPopup(itemIds, newLevel, onClose);
    }

    /// <summary>
    /// 探索不可ポップアップ表示
    /// </summary>
    /// <param name="rubbleData">発掘予定の遺跡</param>
    /// <param name="lackOfParts">必要なパーツが足りているかどうか</param>
    /// <param name="onGoHome">ホームへ行く時のコールバック</param>
    public void ShowDisableToCleanPopup(RubbleData rubbleData, bool lackOfParts, System.Action onGoHome) {
        this.diableToCleanPopupController.ShowPopup(rubbleData, lackOfParts, onGoHome);
    }

    /// <summary>
    /// バッテリー回復ポップアップ表示
    /// </summary>
    /// <param name="batteryValue">バッテリー量</param>
    /// <param name="onRecover">回復時のコールバック</param>
    public void ShowBatteryRecoverPopup(int batteryValue, System.Action onRecover) {
        // This controller is passed along as a third argument, so the battery popup receives a
        // reference to it.
        this.batteryRecoverPopupController.ShowPopup(batteryValue, onRecover, this);
    }

    /// <summary>
    /// クエスト リタイアポップアップ
    /// </summary>
    /// <param name="onRetire">リタイア時のコールバック</param>
    public void ShowQuestRetirePopup(System.Action onRetire) {
        this.questRetirePopupController.ShowPopup(onRetire);
    }

    /// <summary>
    /// 発掘バッテリー充電ポップアップ表示
    /// </summary>
    /// <param name="onCharge">充電時のコールバック</param>
    public void ShowDigChargePopup(System.Action onCharge) {
        this.digBatteryChargePopupController.ShowPopup(onCharge);
    }

    /// <summary>
    /// お宝入手ポップアップ
    /// </summary>
    /// <param name="itemIdArray">Item Id Array</param>
    /// <param name="itemAmountArray">Item Amount Array</param>
    /// <param name="onClose">Close Callback</param>
    public void ShowTreasureItemPopup(int[] itemIdArray, int[] itemAmountArray, System.Action onClose) {
        this.treasureItemPopupController.ShowPopup(itemIdArray, itemAmountArray, onClose);
    }

    /// <summary>
    /// 爆弾選択ポップアップを表示
    /// </summary>
    /// <param name="onSelectCallback">選択時のコールバック</param>
    public void ShowBombSelectPopup(System.Action<int> onSelectCallback) {
        this.bombSelectPopupController.ShowPopup(onSelectCallback);
    }

    /// <summary>
    /// 自動販売機ポップアップを表示
    /// </summary>
    /// <param name="vendingMachineTile">Vending Machine Tile Controller</param>
    /// <param name="onPurchase">Purchase Callback</param>
    /// <param name="onClose">Close Callback</param>
    public void ShowVendingMachinePopup(BaseObjectTileController vendingMachineTile, System.Action<BaseObjectTileController, System.Action<int>, int> onPurchase,System.Action<BaseObjectTileController ,bool> onClose) {
        // The purchase callback gives the popup the tile, an Action<int> and an int; the close
        // callback receives the tile and a bool.
        this.vendingMachineMenuPopupController.ShowVendingMachineMenuPopup(vendingMachineTile, onPurchase,onClose);
    }

    /// <summary>
    /// リワード広告ポップアップ
    /// </summary>
    public void ShowRewardAdPopup() {
        var controller = this.sceneController as MainSceneController;
        if(controller != null) {
            // The popup opens only for a MainSceneController. Its reward, close and load-failure
            // callbacks all point at that scene controller.
            this.rewardAdPopupController.ShowPopup(controller.OnGetReward, controller.OnCloseRewardAd, controller.OnFailLoadRewardAd);
        }
    }

    /// <summary>
    /// マップオープンポップアップ
    /// </summary>
    /// <param name="clearedMapName">Cleared Map Name</param>
    /// <param name="openedMapId">Opened Map Id</param>
    /// <param name="closeCallback">Close Callback</param>
    public void ShowMapOpenPopup(string clearedMapName, int openedMapId, System.Action closeCallback) {
        this.mapOpenPopupController.ShowMapOpenPopup(clearedMapName, openedMapId, closeCallback);
    }

    /// <summary>
    /// レベルアップポップアップ表示
    /// </summary>
    /// <param name="rewardItemArray">Reward Item Array</param>
    /// <param name="rewardAmountArray">Reward Amount Array</param>
    /// <param name="oldBatteryValue">Old Battery Value</param>
    public void ShowLevelUpPopup(int[] rewardItemArray, int[] rewardAmountArray, int oldBatteryValue) {
        // The scene controller, cast to MainSceneController, supplies OnEndLevelUpState as the
        // popup's close callback.
        this.levelUpPopupController.ShowLevelUpPopup(rewardItemArray, rewardAmountArray, oldBatteryValue, (this.sceneController as MainSceneController).OnEndLevelUpState);
    }

    /// <summary>
    /// 広告報酬詳細ポップアップ
    /// </summary>
    /// <param name="id">Reward ItemId</param>
    /// <param name="amount">Amount</param>
    public void ShowAdRewardDetailPopup(int id, int amount) {
        // A single reward is wrapped in one-element arrays; for example, id 5 with amount 10
        // becomes {5} and {10}. Both callback arguments are null.
        this.popupControllre.ShowGetItemPopup(new int[] { id }, new int[] { amount }, null, null);
    }
    
    //
    // 共通ポップアップ
    //

    /// <summary>
    /// 共通ポップアップ表示（通信エラー、タイトルへ戻る、ゲームを終了する）
    /// </summary>
	/// <param name="type">ポップアップメニュー</param>
    public void ShowCommonPopup(CommonMessageType type) {
        // Both trailing arguments are null, so the popup gets no callbacks.
        this.popupControllre.ShowCommonReportPopup(type, null, null);
    }

    /// <summary>
    /// ユーザー経験値UI更新
    /// </summary>
    public void UpdateUserExpUI() {
        // This and the following Update methods forward to the status panel without adding
        // anything.
        this.statusPanelController.UpdateUserExpUI();
    }

    /// <summary>
    /// ユーザーレベルUI更新
    /// </summary>
    public void UpdateUserLevelUI() {
        this.statusPanelController.UpdateUserLevelUI();
    }

    /// <summary>
    /// ユーザー資産UI更新
    /// </summary>
    public void UpdateUserAssetsUI() {
        this.statusPanelController.UpdateUserAssetsUI();
    }

    /// <summary>
    /// ユーザー現在バッテリーUI更新
    /// </summary>
    public void UpdateUserCurrentBatteryUI() {
        this.statusPanelController.UpdateUserCurrentBatteryUI();
    }

    /// <summary>
    /// ユーザー最大バッテリーUI更新
    /// </summary>
    public void UpdateUserMaxBatteryUI() {
        this.statusPanelController.UpdateUserMaxBatteryUI();
    }

    /// <summary>
    /// バッテリー充電演出
    /// </summary>
    public void PlayBatteryChargeEffect() {
        // The coroutine runs on this MonoBehaviour, so it stops if this object is disabled or
        // destroyed, even while the status panel stays alive.
        this.StartCoroutine(this.statusPanelController.PlayBatteryChargeEffect());
    }

    //
    // デバッグメニュー
    //

    /// <summary>
    /// デバッグメニューの外見を切り替え
    /// </summary>
    public void SwitchDebugModeAppearance() {
        // A tap during the slide is ignored. Otherwise it would read appear before the running
        // tween flips it.
        if((this.debugMenuTweener != null) && this.debugMenuTweener.IsPlaying()) {
            return;
        }
        float moveTo = 150;
        if(!this.appear) {
            // appear false means a target of -150, and appear true means 150. For example,
            // starting with appear false, the panel moves to -150, then appear becomes true and
            // the arrow shows ">".
            moveTo = -150;
        }
        // appear and the arrow change only on completion. The tweener is cleared there so the
        // guard accepts the next tap.
        this.debugMenuTweener = this.debugMode.DOAnchorPosX(moveTo, 0.2f).SetEase(Ease.Linear).OnComplete(() => {
            this.appear = !this.appear;
            this.appearanceArrow.text = (this.appear) ? ">" : "<";
            this.debugMenuTweener = null;
        });
    }

    /// <summary>
    /// デバッグメニュー、バッテリー回復ボタンを押した時
    /// </summary>
    public void OnClickBatteryRecover() {
        // The current battery is set to the maximum that UserDataManager reports.
        SingletonMonoBehaviour<UserDataManager>.Instance.UpdateCurrentBattery(SingletonMonoBehaviour<UserDataManager>.Instance.GetMaxBattery());
    }
}
