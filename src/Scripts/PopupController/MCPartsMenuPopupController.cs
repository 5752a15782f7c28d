/*
 * Shows the machine parts menu: a battery panel, a drill panel and a set of part panels, each
 * wired with callbacks into this controller. Clicking a current item opens its detail popup;
 * clicking an upgrade or an unowned part opens the create panel with a success callback and a
 * failure callback. On success the user data is updated (level or part count raised, money
 * deducted, blueprint added) and saved, and the clicked panel is redrawn with an effect; on
 * failure a lack-of-money report is shown. The panel scales in and out, and onClose fires as the
 * closing shrink starts.
 */
using DG.Tweening;
using System;
using UniFramework.Generic;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class MCPartsMenuPopupController : MonoBehaviour
{
    public Transform mainPanel;

    public MCBatteryAndDrillInfoController batteryInfoController;
    public MCBatteryAndDrillInfoController drillInfoController;
    public MCPartsInfoController[] partsInfoArray;
    public MCPartsCreatePanelController createPanelController;

    public PopupController popupController;

    private Tweener mainPanelTween;

    private Action onClose;

    public void ShowMCPartsMenuPopup(Action onCloseCallback)
    {
        onClose = onCloseCallback;

        // The battery and drill panels share the same two handlers; the isBattery flag passed back
        // to OnClickNextInfo tells them apart.
        batteryInfoController.SetInfo(OnClickCurrentInfo, OnClickNextInfo);
        drillInfoController.SetInfo(OnClickCurrentInfo, OnClickNextInfo);
        foreach (var info in partsInfoArray)
        {
            // Every part panel gets the same handler, which receives the clicked panel itself so
            // that only that panel is redrawn after creation.
            info.SetInfo(OnClickPartsInfo);
        }

        ShowMainPanel();
    }

    private void ShowMainPanel()
    {
        if (mainPanelTween != null && mainPanelTween.IsPlaying())
        {
            return;
        }

        mainPanelTween = mainPanel.DOScale(Vector2.one, 0.1f).SetEase(Ease.Linear).OnStart(() =>
        {
            gameObject.SetActive(true);
            mainPanel.gameObject.SetActive(true);
        })
        .OnComplete(() =>
        {
            InitMainPanelTween();
        });
    }

    private void HideMainPanel()
    {
        if (mainPanelTween != null && mainPanelTween.IsPlaying())
        {
            return;
        }
        // onClose runs in OnStart, at the beginning of the shrink rather than after it.
        mainPanelTween = mainPanel.DOScale(Vector2.zero, 0.1f).SetEase(Ease.Linear).OnStart(() => { 
            if(onClose != null)
            {
                onClose();
            }
        }).OnComplete(() =>
        {
            InitMainPanelTween();

            mainPanel.gameObject.SetActive(false);
            gameObject.SetActive(false);
        });
    }

    private void InitMainPanelTween()
    {
        // Called from OnComplete; clearing the field lets the next show or hide pass the IsPlaying
        // guard.
        mainPanelTween.Kill(false);
        mainPanelTween = null;
    }

    public void OnClickCloseMain()
    {
        SoundManager.Instance.PlaySE(SEIndex.ButtonNegative);
        HideMainPanel();
    }

    private void OnClickCurrentInfo(int itemId)
    {
        popupController.ShowItemDetailPopup(itemId);
    }

    private void OnClickNextInfo(bool isBattery, int itemId, int blueprintId)
    {
        // The create panel is given OnCompleteUpdate for success and OnFailed for failure.
        createPanelController.ShowCreatePanel(isBattery, itemId, blueprintId, OnCompleteUpdate, OnFailed);
    }

    private void OnCompleteUpdate(bool isBattery, int itemId, int blueprintId)
    {
        // The cost is looked up by itemId before any level changes.
        var neededMoney = SingletonMonoBehaviour<MasterDataManager>.Instance.GetNeededMoneyByPartsId(itemId);
        if (isBattery)
        {
            // Raises the battery level (or the drill power when isBattery is false) and then
            // redraws that panel with an effect.
            SingletonMonoBehaviour<UserDataManager>.Instance.UpdateBatteryLevel();
            batteryInfoController.SetInfoWithEffect(OnClickCurrentInfo, OnClickNextInfo);
        }
        else
        {
            SingletonMonoBehaviour<UserDataManager>.Instance.UpdatePower();
            drillInfoController.SetInfoWithEffect(OnClickCurrentInfo, OnClickNextInfo);
        }

        // ガレキを減らす
        SingletonMonoBehaviour<UserDataManager>.Instance.UpdateUserItemAmount(GameSettings.MONEY_ID, -neededMoney);

        // 製作部品IDを設計図リストに追加して、 MC上視聴可能状態にする
        SingletonMonoBehaviour<UserDataManager>.Instance.AddBlueprint(blueprintId);
        // Saved once, after every change for this upgrade has been applied.
        SingletonMonoBehaviour<UserDataManager>.Instance.SaveUserData();

        // After the upgrade, the charge time is recomputed from the missing charge, maximum
        // battery minus current battery, both read after the level change.
        SingletonMonoBehaviour<CoolTimeManager>.Instance.UpdateFullChargeTime(SingletonMonoBehaviour<UserDataManager>.Instance.GetMaxBattery() - SingletonMonoBehaviour<UserDataManager>.Instance.GetCurrentBattery());
    }

    private void OnClickPartsInfo(MCPartsInfoController selectedParts, bool alreadyGet, int itemId, int blueprintId)
    {
        // An owned part only opens its detail popup; an unowned one opens the create panel.
        if (alreadyGet)
        {
            popupController.ShowItemDetailPopup(itemId);
        }
        else
        {
            createPanelController.ShowCreatePanel(selectedParts, itemId, blueprintId, OnCompleteCreateParts, OnFailed);
        }
    }

    private void OnCompleteCreateParts(MCPartsInfoController selectedParts, int itemId, int blueprintId)
    {
        // 部品を1個獲得
        SingletonMonoBehaviour<UserDataManager>.Instance.UpdateUserItemAmount(itemId, 1);

        // ガレキを減らす
        var neededMoney = SingletonMonoBehaviour<MasterDataManager>.Instance.GetNeededMoneyByPartsId(itemId);
        SingletonMonoBehaviour<UserDataManager>.Instance.UpdateUserItemAmount(GameSettings.MONEY_ID, -neededMoney);

        // 製作部品IDを設計図リストに追加して、MC上視聴可能状態にする
        SingletonMonoBehaviour<UserDataManager>.Instance.AddBlueprint(blueprintId);
        SingletonMonoBehaviour<UserDataManager>.Instance.SaveUserData();

        // Redraws only the clicked part panel, passing the handler again so that further clicks
        // keep routing here.
        selectedParts.SetInfoWithEffect(OnClickPartsInfo);
    }

    private void OnFailed()
    {
        // Shared by both create paths, and it always reports a lack of money.
        popupController.ShowCommonReportPopup(CommonMessageType.LackOfMoney);
    }
}
