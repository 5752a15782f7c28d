/*
 * Shows the area-cleared popup with the cleared map's name, a fixed battery message and, when
 * there is one, the name of the newly opened map looked up by id.
 */
using UnityEngine;
using UnityEngine.UI;

using UniFramework.Generic;

public class MapOpenPopupController : ScenePopupController
{
    [SerializeField]
    public Text congratulationsText;
    [SerializeField]
    public Text areaClearText;
    [SerializeField]
    public Text batteryChargedText;
    [SerializeField]
    public Text newAreaText;
    [SerializeField]
    public Text closeButtonText;

    readonly string CLEARED_MAP_NAME_FORMAT = "<color=#FDAAED>{0}</color>をクリアしました！";
    readonly string NEW_MAP_NAME_FORMAT = "<color=#FDAAED>{0}</color>が開放されました。";
    public void ShowMapOpenPopup(string clearedMapName, int openedMapId, System.Action closeCallback)
    {
        congratulationsText.text = "おめでとうございます！";
        areaClearText.text = string.Format(CLEARED_MAP_NAME_FORMAT, clearedMapName);
        batteryChargedText.text = "バッテリー全回復";
        // An id above FINAL_MAP_ID skips the name lookup and hides the new-area line. For example,
        // FINAL_MAP_ID + 1 shows only the clear and battery lines.
        if (openedMapId <= GameSettings.FINAL_MAP_ID)
        {
            newAreaText.gameObject.SetActive(true);
            newAreaText.text = string.Format(NEW_MAP_NAME_FORMAT, SingletonMonoBehaviour<MasterDataManager>.Instance.GetMapName(openedMapId));
        }
        else
        {
            newAreaText.gameObject.SetActive(false);
        }
        closeButtonText.text = "確認";
        // closeCallback is the complete-close callback, so it runs after the close animation of a
        // close made with no positive or negative choice.
        ShowSingleButtonPopup(null, closeCallback);
    }
}
