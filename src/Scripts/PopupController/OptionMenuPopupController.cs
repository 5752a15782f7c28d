/*
 * Shows the options popup: BGM and SE volume sliders, the selected language, the user id, a gift
 * button, and buttons for the language, movie and store pages. ShowOptionMenuPopup loads the
 * option data from UserDataManager, fills the controls and scales the panel in; slider changes
 * write back into that data, apply the volume and save. Gift claiming grants up to four unclaimed
 * gifts per pass, shows them, and is passed as the callback of the got-item popup so that another
 * pass can follow. When a pass finds nothing left, the gift button is hidden.
 */
using DG.Tweening;
using System.Collections.Generic;
using UniFramework.Generic;
using UnityEngine;
using UnityEngine.UI;

public class OptionMenuPopupController : MonoBehaviour
{
    public Transform panel;

    public Slider bgmSlide;
    public Slider seSlider;

    public GameObject languageObject;
    public Text selectedLanguageText;
    public LanguageSelectionPopupController languagePopup;

    public MovieSelectionPopupController moviePopup;

    public GameObject giftButton;

    public Text userIdText;

    public PopupController popupController;

    private Tweener panelTween;

    /// <summary>
    /// Held from ShowOptionMenuPopup until the hide completes, when it is set to null;
    /// OnValueChange writes through it.
    /// </summary>
    private UserOptionData optionData;

    public void ShowOptionMenuPopup()
    {
        optionData = SingletonMonoBehaviour<UserDataManager>.Instance.GetOptionData();
        // optionData is assigned before the sliders are set, because setting Slider.value raises
        // onValueChanged when the value changes, and a handler that reads optionData then finds it
        // already assigned.
        bgmSlide.value = optionData.bgmVolume;
        seSlider.value = optionData.seVolume;
        SetSelectedLanguageInfo(optionData.selectedLanguage);

        userIdText.text = SingletonMonoBehaviour<AuthManager>.Instance.CurrentUserId;

        // The gift button is shown only when UserDataManager reports unclaimed gifts.
        giftButton.SetActive(SingletonMonoBehaviour<UserDataManager>.Instance.ExistGiftDataToGet());

        ShowPanel();
    }

    private void SetSelectedLanguageInfo(Language language)
    {
        string languageName = string.Empty;
        switch (language)
        {
            case Language.Japanese:
                languageName = "日本語";
                break;
            case Language.English:
                languageName = "English";
                break;
            case Language.Korean:
                languageName = "한글";
                break;
        }
        // A language outside the three cases leaves the label unchanged.
        if(string.IsNullOrEmpty(languageName) == false)
        {
            selectedLanguageText.text = languageName;
        }
    }

    private void ShowPanel()
    {
        if (panelTween != null && panelTween.IsPlaying())
        {
            return;
        }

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

    private void HidePanel()
    {
        if (panelTween != null && panelTween.IsPlaying())
        {
            return;
        }

        panelTween = panel.DOScale(Vector2.zero, 0.1f).SetEase(Ease.Linear).OnComplete(() =>
        {
            InitPanelTween();
            optionData = null;

            panel.gameObject.SetActive(false);
            gameObject.SetActive(false);
        });
    }

    private void InitPanelTween()
    {
        panelTween.Kill(false);
        panelTween = null;
    }

    public void OnValueChange(bool isBGM)
    {
        if (isBGM)
        {
            // isBGM selects the slider. Every change is saved at once, so dragging a slider saves
            // on each value change.
            optionData.bgmVolume = bgmSlide.value;
            SingletonMonoBehaviour<SoundManager>.Instance.SetBGMVolume(optionData.bgmVolume);
        }
        else
        {
            optionData.seVolume = seSlider.value;
            SingletonMonoBehaviour<SoundManager>.Instance.SetSEVolume(optionData.seVolume);
        }
        SingletonMonoBehaviour<UserDataManager>.Instance.SaveUserData();
    }

    public void OnClickLanguage()
    {
        SoundManager.Instance.PlaySE(SEIndex.ButtonPositive);
        languagePopup.ShowLanguageSelectPopup(OnChangeLanguage);
    }

    public void OnClickMovie()
    {
        SoundManager.Instance.PlaySE(SEIndex.ButtonPositive);
        moviePopup.ShowMoviePopup();
    }

    public void OnClickReview()
    {
        // Opens a fixed store page through Application.OpenURL.
        string url = "market://details?id=com.example.game";

        if (string.IsNullOrEmpty(url) == false)
        {
            SoundManager.Instance.PlaySE(SEIndex.ButtonPositive);
            Application.OpenURL(url);
        }
    }

    public void OnClickGetGift()
    {
        SoundManager.Instance.PlaySE(SEIndex.ButtonPositive);
        GetGift();
    }

    public void OnClickClose()
    {
        SoundManager.Instance.PlaySE(SEIndex.ButtonNegative);
        HidePanel();
    }

    private void OnChangeLanguage(Language newLanguage)
    {
        SetSelectedLanguageInfo(newLanguage);
    }

    /// <summary>
    /// プレゼントの受取
    /// </summary>
    private void GetGift()
    {
        var itemIdList = new List<int>();
        var itemAmountList = new List<int>();
        var count = 0;
        foreach (var giftData in SingletonMonoBehaviour<MasterDataManager>.Instance.GetGiftDataArray())
        {
            // Stops after four gifts have been granted in this pass; gifts that were already
            // claimed are skipped and not counted.
            if (count == 4)
            {
                break;
            }

            if (SingletonMonoBehaviour<UserDataManager>.Instance.ExistGiftId(giftData.giftId) == false)
            {
                itemIdList.Add(giftData.itemId);
                itemAmountList.Add(giftData.itemAmount);
                // Each gift is granted, its id is recorded as claimed and the data is saved before
                // the loop moves on, so a later pass skips that gift through ExistGiftId.
                SingletonMonoBehaviour<UserDataManager>.Instance.UpdateUserItemAmount(giftData.itemId, giftData.itemAmount);
                SingletonMonoBehaviour<UserDataManager>.Instance.AddGiftId(giftData.giftId);
                SingletonMonoBehaviour<UserDataManager>.Instance.SaveUserData();
                count += 1;
            }
        }

        if (count > 0)
        {
            // GetGift is passed as the got-item popup's last callback, so each time that popup
            // invokes it, another batch is granted. For example, six unclaimed gifts give passes
            // of 4 and 2, then a pass of 0 that hides the button.
            popupController.ShowGetItemPopup(itemIdList, itemAmountList, null, GetGift);
        }
        else
        {
            giftButton.SetActive(false);
        }
    }
}
