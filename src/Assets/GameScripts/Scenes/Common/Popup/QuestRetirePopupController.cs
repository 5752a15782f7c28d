/*
 * Asks the player to confirm giving up the current quest, noting that a new quest takes time to
 * appear, and runs onRetire through the first callback slot of the shared selection popup.
 */
using UnityEngine;
using UnityEngine.UI;

using UniFramework.Generic;

public class QuestRetirePopupController : ScenePopupController
{
    [SerializeField]
    public Text confirmMessage;
    [SerializeField]
    public Text cautionMessage;
    [SerializeField]
    public Text positiveButton;
    [SerializeField]
    public Text negativeButton;

    /// <summary>
    /// ポップアップ表示
    /// </summary>
    /// <param name="onRetire">クエストを諦めた時に行うアクション</param>
    public void ShowPopup(System.Action onRetire)
    {
        confirmMessage.text = "今のクエストを本当にあきらめますか？";
        cautionMessage.text = "(クエストの発生には時間がかかります)";
        positiveButton.text = "あきらめる";
        negativeButton.text = "キャンセル";
        ShowSelectionPopup(onRetire, null, null, null);
    }
}
