/*
 * Language picker built on the shared selection popup. It marks the saved language by activating
 * the frame at that enum's index. On a choice, it saves and reports the new language only if it
 * differs from the current one, then hides the panel and clears all frames.
 */
using UnityEngine;

using UniFramework.Generic;

public class LanguageSelectionPopupController : SelectionPopupController
{
    [SerializeField]
    public GameObject[] currentLanguageFrames;

    UserOptionData optionData;
    System.Action<Language> onChange;

    public void ShowLanguageSelectPopup(System.Action<Language> onChangeCallback)
    {
        optionData = SingletonMonoBehaviour<UserDataManager>.Instance.GetOptionData();
        onChange = onChangeCallback;
        // Frames are expected in the same order as the Language enum's integer values.
        currentLanguageFrames[(int)optionData.selectedLanguage].SetActive(true);
        ShowPanel();
    }

    void OnClose()
    {
        foreach (var frame in currentLanguageFrames)
        {
            frame.SetActive(false);
        }
    }

    public void OnClickLanguageButton(int btnIndex)
    {
        OnClickSelectionButton(btnIndex, OnClick);
    }

    // 選択肢選択時の処理とTweenCallbackのタイミングずれにより　再度言語選択のタップを受け取ってしまうことを防止する
    void OnClick(int btnIndex)
    {

        // Choosing the current language again skips saving and the callback but still closes the
        // panel.
        if (((int)optionData.selectedLanguage) != btnIndex)
        {
            optionData.selectedLanguage = (Language)btnIndex;
            SingletonMonoBehaviour<UserDataManager>.Instance.SaveUserData();
            if (onChange != null)
            {
                onChange(optionData.selectedLanguage);
            }
        }
        HidePanel(OnClose);
    }
}
