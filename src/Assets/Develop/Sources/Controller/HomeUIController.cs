/*
 * Runs the home screen: it pulses a set of icons with looping scale tweens and opens the popup
 * that matches each button. The icon tweens are made once into tweenList; later starts resume
 * them, stops pause them, and OnDestroy kills them and clears the list. The parts-creation and
 * item-creation buttons check the same past event id in UserDataManager. When that id is missing,
 * they show a common report popup instead of the creation popup.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UniFramework.Generic;

/// <summary>
/// ホーム画面 UIコントローラー
/// </summary>
public class HomeUIController : MonoBehaviour {

    /// <summary>
    /// シーンコントローラー
    /// </summary>
    public HomeSceneController sceneController;

    /// <summary>
    /// アイコンGameObject
    /// </summary>
    public Transform[] animationIconArray;

    /// <summary>
    /// MCパーツポップアップコントローラー
    /// </summary>
    public MCPartsMenuPopupController mcPartsPopupController;

    /// <summary>
    /// パーツ体験ポップアップコントローラー
    /// </summary>
    public PandoraPartsMenuPopupController pandoraPartsPopupController;

    /// <summary>
    /// アイテム図鑑ポップアップコントローラー
    /// </summary>
    public ItemBookUserItemListPopupController itemBookPopupController;

    /// <summary>
    /// オプションポップアップコントローラー
    /// </summary>
    public OptionMenuPopupController optionPopupController;

    /// <summary>
    /// アイテム作成ポップアップコントローラー
    /// </summary>
    public ItemCreateMenuPopupController itemNormalCreatePopupController;

    /// <summary>
    /// アイテムラピッド作成ポップアップコントローラ
    /// </summary>
    public ItemCreateMenuPopupController itemRapidCreatePopupController;

    /// <summary>
    /// アイテム作成結果ポップアップコントローラー
    /// </summary>
    public ItemCreateResultPopupController itemCreateResultPopupController;

    /// <summary>
    /// ポップアップコントローラー
    /// </summary>
    public PopupController popupController;

    /// <summary>
    /// トゥイーンリスト
    /// </summary>
    private List<Tweener> tweenList = new List<Tweener>();

    /// <summary>
    /// OnDestroy
    /// </summary>
    private void OnDestroy() {
        // Killing and clearing here keeps the infinite tweens from running on icons after this
        // object is destroyed.
        this.StopIconTween(true);
    }
    
    /// <summary>
    /// アイコントゥイーン開始
    /// </summary>
    public void StartIconTween() {
        // A non-empty list means the tweens already exist, possibly paused. Resuming them avoids
        // stacking a second set of loops on the same icons.
        if(this.tweenList.Count > 0) {
            // トゥイーンがすでにある
            this.RestartIconTween();
            return;
        }
        foreach(var icon in this.animationIconArray) {
            // Each icon scales to 0.8 over 1 second. SetLoops(-1, Yoyo) repeats forever, swinging
            // between the icon's starting scale and 0.8.
            var tweener = icon.DOScale(Vector2.one * 0.8f, 1f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
            this.tweenList.Add(tweener);
        }
    }

    /// <summary>
    /// アイコントゥイーン再開
    /// </summary>
    private void RestartIconTween() {
        foreach(var tweener in this.tweenList) {
            tweener.Play();
        }
    }

    /// <summary>
    /// アイコントゥイーン停止
    /// </summary>
    /// <param name="kill">Kill</param>
    public void StopIconTween(bool kill = false) {
        foreach(var tweener in this.tweenList) {
            if(kill) {
                tweener.Kill(false);
            } else {
                // Pausing keeps each tween in the list, so RestartIconTween can resume it where it
                // stopped.
                tweener.Pause();
            }
        }
        // The list is cleared only after killing, so a later StartIconTween builds fresh tweens
        // instead of calling Play on killed ones.
        if(kill) {
            // 切る時はトゥイーンリストクリア
            this.tweenList.Clear();
        }
    }

    //
    // ボタン
    //
    
    /// <summary>
    /// D研究ボタンを押したとき
    /// </summary>
    public void OnClickPandora() {
        this.pandoraPartsPopupController.ShowPandoraPartsMenuPopup();
    }

    /// <summary>
    /// 開発室ボタンを押したとき
    /// </summary>
    /// <param name="onClose">クローズ時のコールバック</param>
    public void OnClickCreateParts(System.Action onClose) {
        // When the check fails, the DisablePartsCreate report popup appears and onClose is not
        // passed on.
        if(!this.CheckPartsCreateCondition()) {
            //ここで警告を表示
            this.popupController.ShowCommonReportPopup(CommonMessageType.DisablePartsCreate, null, null);
        } else {
            this.mcPartsPopupController.ShowMCPartsMenuPopup(onClose);
        }
    }

    /// <summary>
    /// アイテム作業場ボタンを押したとき
    /// </summary>
    /// <param name="normalCreateCallback">通常作成のコールバック</param>
    /// <param name="onClose">クローズ時のコールバック</param>
    public void OnClickCreateItemNormaly(System.Action normalCreateCallback, System.Action rapidCreateCallback, System.Action onClose) {
        if(!this.CheckItemCreateCondition()) {
            this.popupController.ShowCommonReportPopup(CommonMessageType.DisableItemCreate, null, null);
        } else {
            // The normal and rapid handlers share the same check and callbacks; they differ only
            // in which ItemCreateMenuPopupController opens.
            this.itemNormalCreatePopupController.ShowItemCreatePopup(normalCreateCallback, rapidCreateCallback, onClose);
        }
    }

    /// <summary>
    /// アイテムラピッド作業場を押したとき
    /// </summary>
    /// <param name="normalCreateCallback"></param>
    /// <param name="rapidCreateCallback"></param>
    /// <param name="onClose"></param>
    public void OnClickCreateItemRapidly(System.Action normalCreateCallback, System.Action rapidCreateCallback, System.Action onClose) {
        if(!this.CheckItemCreateCondition()) {
            this.popupController.ShowCommonReportPopup(CommonMessageType.DisableItemCreate, null, null);
        } else {
            this.itemRapidCreatePopupController.ShowItemCreatePopup(normalCreateCallback, rapidCreateCallback, onClose);
        }
    }

    /// <summary>
    /// パーツ体験室、MC作製ボタンの開放条件を満たしているかをチェック
    /// </summary>
    /// <returns>True:条件を満たしている、False:条件を満たしていない</returns>
    private bool CheckPartsCreateCondition() {
        // This check and CheckItemCreateCondition test the same event id, so parts creation and
        // item creation unlock together.
        return SingletonMonoBehaviour<UserDataManager>.Instance.ExistPastEventId(GameSettings.EVENT_AREA1_CITY_EVENT);
    }

    /// <summary>
    /// アイテム作業場、ラピッドボタンの開放条件を満たしているかをチェック
    /// </summary>
    /// <returns>True:条件を満たしている、False:条件を満たしていない</returns>
    private bool CheckItemCreateCondition() {
        return SingletonMonoBehaviour<UserDataManager>.Instance.ExistPastEventId(GameSettings.EVENT_AREA1_CITY_EVENT);
    }

    /// <summary>
    /// アイテム図鑑ボタンを押したとき
    /// </summary>
    public void OnClickItemBook() {
        this.itemBookPopupController.ShowUserItemListPopup();
    }

    /// <summary>
    /// オプションボタンを押したとき
    /// </summary>
    public void OnClickOption() {
        this.optionPopupController.ShowOptionMenuPopup();
    }

    /// <summary>
    /// アイテム作成結果ポップアップ
    /// </summary>
    /// <param name="itemIdList">Created ItemId List</param>
    /// <param name="onOpen">Open Callback</param>
    public void ShowItemCreateResult(List<int> itemIdList, Action onOpen) {
        this.itemCreateResultPopupController.ShowItemCreateResultPopup(itemIdList, onOpen);
    }

    /// <summary>
    /// パーツボタンバッジを非表示
    /// </summary>
    public void HidePandoraButtonBadge() {
        this.sceneController.HidePandoraButtonBadge();
    }
}
