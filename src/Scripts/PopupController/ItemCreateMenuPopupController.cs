/*
 * Shows the item-crafting menu as a popup that scales in and out, in one of three views: a
 * normal-craft offer, a rapid-craft offer, or an in-progress view with a countdown.
 * ShowItemCreatePopup stores three callbacks and picks the view from isRapidMenu and the user's
 * crafting data. The create button goes through a confirm popup whose callback hides the panel
 * with close set to false, and only after the shrink tween finishes is the matching craft callback
 * run; the close button runs onClose instead. The two serializable text holders fill the labels of
 * the offer views and of the in-progress view.
 */
using DG.Tweening;
using System;
using UniFramework.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ItemCreateMenuPopupController : MonoBehaviour
{
    /// <summary>
    /// Set per instance; it selects the rapid view in ShowItemCreatePopup and decides which craft
    /// callback HidePanel runs after confirmation.
    /// </summary>
    public bool isRapidMenu;

    public Transform panel;

    public GameObject normalCreateObject;
    public GameObject rapidCreateObject;
    public GameObject creatingItemObject;

    public ItemCreateMenuTexts normalMenuTexts;
    public ItemCreateMenuTexts rapidMenuTexts;
    public ItemCreatingMenuTexts creatingMenuTexts;

    public ItemCreateConfirmPopupController confirmPopupController;

    /// <summary>
    /// Non-null only while a show or hide scale tween exists; ShowPanel and HidePanel ignore calls
    /// while it is playing, and InitPanelTween clears it when a tween completes.
    /// </summary>
    private Tweener panelTween;
    private Tweener menuSwitchTween;

    private Action normalCreate;
    private Action rapidCreate;
    private Action onClose;

    void Update()
    {
        // Refreshes the countdown every frame, but only while the in-progress view is shown;
        // SetLeftTimeValueText re-reads the user crafting data on each call.
        if (creatingItemObject.activeInHierarchy)
        {
            creatingMenuTexts.SetLeftTimeValueText();
        }
    }

    /// <summary>
    /// アイテム製作メニューの表示
    /// </summary>
    /// <param name="normalCreateCallback"></param>
    /// <param name="rapidCreateCallback"></param>
    /// <param name="onCloseCallback"></param>
    public void ShowItemCreatePopup(Action normalCreateCallback, Action rapidCreateCallback, Action onCloseCallback)
    {
        normalCreate = normalCreateCallback;
        rapidCreate = rapidCreateCallback;
        onClose = onCloseCallback;

        if (isRapidMenu == false)
        {
            rapidCreateObject.SetActive(false);
            var itemCreateData = SingletonMonoBehaviour<UserDataManager>.Instance.GetUserItemCreateData();
            // A non-empty created-item list means a normal craft is already under way, so the
            // in-progress view replaces the offer; a null or empty list shows the normal offer.
            if (itemCreateData.createdItemIdList != null && itemCreateData.createdItemIdList.Count > 0)
            {
                creatingMenuTexts.SetMenuText();
                creatingItemObject.SetActive(true);
                normalCreateObject.SetActive(false);
            }
            else
            {
                normalMenuTexts.SetMenuText(false);
                normalCreateObject.SetActive(true);
                creatingItemObject.SetActive(false);
            }
        }
        else
        {
            // The rapid view does not read the crafting data, so it is shown whatever state a
            // normal craft is in.
            rapidMenuTexts.SetMenuText(true);
            rapidCreateObject.SetActive(true);
            normalCreateObject.SetActive(false);
        }

        ShowPanel();
    }

    private void InitMenuSwitchTween()
    {
        menuSwitchTween.Kill(false);
        menuSwitchTween = null;
    }

    private void ShowPanel()
    {
        if (panelTween != null && panelTween.IsPlaying())
        {
            return;
        }

        // Scales from the current scale up to full size over 0.1 s; the objects are activated in
        // OnStart, so the panel becomes visible as the tween begins.
        panelTween = panel.DOScale(Vector2.one, 0.1f).SetEase(Ease.Linear).OnStart(() =>
        {
            gameObject.SetActive(true);
            panel.gameObject.SetActive(true);
        })
        .OnComplete(() =>
        {
            InitPanelTween();
        });
    }

    private void HidePanel(bool close = true)
    {
        if (panelTween != null && panelTween.IsPlaying())
        {
            return;
        }
        // The callbacks run in OnComplete, after the panel has shrunk and before the objects are
        // deactivated. With close false (the confirm path) isRapidMenu picks the normal or the
        // rapid craft callback; with close true onClose runs. A null callback is skipped.
        panelTween = panel.DOScale(Vector2.zero, 0.1f).SetEase(Ease.Linear).OnComplete(() =>
        {
            InitPanelTween();

            if (close == false)
            {
                if (!isRapidMenu && normalCreate != null)
                {
                    normalCreate();
                }
                else if (isRapidMenu && rapidCreate != null)
                {
                    rapidCreate();
                }
            }
            else
            {
                if (onClose != null)
                {
                    onClose();
                }
            }

            panel.gameObject.SetActive(false);
            gameObject.SetActive(false);
        });
    }

    private void InitPanelTween()
    {
        // Kill(false) stops the tween without forcing it to its end; it is called from OnComplete,
        // so the panel is already at its target scale, and nulling the field lets the next show or
        // hide pass the IsPlaying guard.
        panelTween.Kill(false);
        panelTween = null;
    }

    public void OnClickCreateItem()
    {
        if (menuSwitchTween != null && menuSwitchTween.IsPlaying())
        {
            return;
        }

        SoundManager.Instance.PlaySE(SEIndex.ButtonPositive);
        // The confirm popup receives OnClickCreateOnConfirmPopup, so confirming there closes this
        // menu through the craft path.
        confirmPopupController.ShowItemCreateConfirmPopup(isRapidMenu, OnClickCreateOnConfirmPopup);
    }

    public void OnClickClose()
    {
        SoundManager.Instance.PlaySE(SEIndex.ButtonNegative);
        HidePanel();
    }

    private void OnClickCreateOnConfirmPopup()
    {
        // Hides with close false, so the shrink completion runs the craft callback instead of
        // onClose.
        HidePanel(false);
    }
}

[Serializable]
public class ItemCreateMenuTexts
{
    public Text titleText;
    public Text explainText;
    public Text explainRandomText;
    public Text neededText;
    public Text neededValueText;
    public Text startCreateButtonText;

    /// <summary>
    /// The title, the explanation (with the craft amount) and the cost from GameSettings differ by
    /// mode; the random-item note, the cost label and the button label are the same for both.
    /// </summary>
    public void SetMenuText(bool isRapidMenu)
    {
        if (isRapidMenu == false)
        {
            titleText.text = "アイテム通常製作";
            explainText.text = string.Format("ガレキを消費して\nアイテムを製作します。\n（10分間で{0}個製作）", GameSettings.NORMAL_CREATE_AMOUNT);
            neededValueText.text = GameSettings.NORMAL_CREATE_COST.ToString();
        }
        else
        {
            titleText.text = "アイテム急速製作";
            explainText.text = string.Format("ガレキを消費してアイテムを\n<color=#FDA930>今すぐ{0}個</color>製作します。", GameSettings.RAPID_CREATE_AMOUNT);
            neededValueText.text = GameSettings.RAPID_CREATE_COST.ToString();
        }
        explainRandomText.text = "図鑑に登録済みの都市の特産品\nからランダムに製作されます。";
        neededText.text = "必要なガレキ";
        startCreateButtonText.text = "製作開始";
    }
}

[Serializable]
public class ItemCreatingMenuTexts
{
    public Text titleText;
    public Text explainText;
    public Text leftTimeText;
    public Text leftTimeValueText;
    public Text disableButtonText;

    public void SetMenuText()
    {
        titleText.text = "アイテム通常製作";
        explainText.text = "アイテム製作中...";
        leftTimeText.text = "残り時間";
        // The remaining-time value is left empty here and is filled by SetLeftTimeValueText on the
        // next Update.
        leftTimeValueText.text = string.Empty;
        disableButtonText.text = "製作開始";
    }

    public void SetLeftTimeValueText()
    {
        var userItemCreateData = SingletonMonoBehaviour<UserDataManager>.Instance.GetUserItemCreateData();
        // With no crafting data it returns and leaves the labels as they are.
        if (userItemCreateData.createdItemIdList == null || userItemCreateData.createdItemIdList.Count == 0)
        {
            return;
        }

        // When the list already holds createdCount ids, the craft is treated as finished; for
        // example, five ids with createdCount 5 show the finished text and 00:00 instead of a
        // countdown.
        if (userItemCreateData.createdItemIdList.Count == userItemCreateData.createdCount)
        {
            explainText.text = "製作終了";
            leftTimeValueText.text = "00:00";
            return;
        }

        // Otherwise the time remaining until endCreateTime is formatted by
        // GameCommon.GetLeftTimeString.
        var leftTimeString = GameCommon.GetLeftTimeString(userItemCreateData.endCreateTime);
        leftTimeValueText.text = leftTimeString;
    }
}
