/*
 * Runs a map selection popup that scales its panel open and shut and tells the caller when a
 * different map was picked. ShowMapSelectMenuPopup stores a callback and the current map id, loads
 * mission info for the latest map, then opens the panel. Picking a new map saves it to user data
 * and closes the popup. The callback runs once the closing animation ends, and the close button
 * clears it first. Map ids start at 1, so id 1 reads element 0 of each array.
 */
using DG.Tweening;
using UniFramework.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MapSelectMenuPopupController : MonoBehaviour
{
    public Transform panel;
    public Sprite[] openMapSprites;
    public Sprite[] closeMapSprites;

    public MapInformationController[] mapInformationArray;

    public MapMissionInformationController mapMissionInformation;

    private Tween tweener;

    private System.Action onSelect;

    private int selectedMapId;

    void Update()
    {
        var userVendingMachineData = SingletonMonoBehaviour<UserDataManager>.Instance.GetUserVendingMachineData();
        // The current map's information rechecks its vending machine condition every frame while
        // the popup is active.
        var info = mapInformationArray[userVendingMachineData.currentMap - 1];
        info.CheckVendingMachineCondition();
    }

    public void ShowMapSelectMenuPopup(System.Action onSelectCallback)
    {
        onSelect = onSelectCallback;

        selectedMapId = SingletonMonoBehaviour<UserDataManager>.Instance.GetCurrentMapId();
        mapMissionInformation.SetMissionInfo(SingletonMonoBehaviour<UserDataManager>.Instance.GetLatestMapId());

        Show();
    }

    private void Show()
    {
        // A call made while a show or hide tween is running is dropped, so repeated clicks cannot
        // start competing animations.
        if (tweener != null && tweener.IsPlaying())
        {
            return;
        }
        gameObject.SetActive(true);

        tweener = panel.DOScale(Vector2.one, 0.1f).SetEase(Ease.Linear).OnStart(() =>
        {
            panel.gameObject.SetActive(true);
        })
        .OnComplete(() =>
        {
            InitTweener();
        });
    }

    private void Hide()
    {
        if (tweener != null && tweener.IsPlaying())
        {
            return;
        }

        // The callback fires only after the panel has shrunk, and before the popup and its effect
        // objects are deactivated.
        tweener = panel.DOScale(Vector2.zero, 0.1f).SetEase(Ease.Linear).OnComplete(() =>
        {
            if (onSelect != null)
            {
                onSelect();
            }

            InitTweener();

            panel.gameObject.SetActive(false);
            gameObject.SetActive(false);

            foreach (var info in mapInformationArray)
            {
                info.effectController.gameObject.SetActive(false);
            }
        });
    }

    private void InitTweener()
    {
        // Nulling the field lets the next Show or Hide get past the IsPlaying guard.
        tweener.Kill(false);
        tweener = null;
    }

    public Sprite GetOpenMapSprite(int mapId)
    {
        return openMapSprites[mapId - 1];
    }

    public Sprite GetCloseMapSprite(int mapId)
    {
        return closeMapSprites[mapId - 1];
    }

    public void OnClickClose()
    {
        SoundManager.Instance.PlaySE(SEIndex.ButtonNegative);
        // With the callback cleared, closing reports no selection.
        onSelect = null;
        Hide();
    }

    public void OnSelectMapInformation(MapInformationType type)
    {
        foreach (var info in mapInformationArray)
        {
            info.SetMapInformation(type);
        }
        SoundManager.Instance.PlaySE(SEIndex.ButtonPositive);
    }

    public void OnSelectMap(int mapId)
    {
        SoundManager.Instance.PlaySE(SEIndex.ButtonPositive);

        // Choosing the map that is already selected plays the sound but neither saves nor closes.
        if(selectedMapId == mapId)
        {
            return;
        }

        selectedMapId = mapId;

        SingletonMonoBehaviour<UserDataManager>.Instance.UpdateNewFlag(selectedMapId);
        SingletonMonoBehaviour<UserDataManager>.Instance.UpdateCurrentMapId(selectedMapId);
        SingletonMonoBehaviour<UserDataManager>.Instance.SaveUserData();

        Hide();
    }
}
