/*
 * Shows the results of an item craft as a popup list of rows, three item ids per row, that scales
 * in and out. ShowItemCreateResultPopup builds the rows from the id list and then opens the panel.
 * Each row is given this controller, so a selection in a row comes back to OnSelectedItem, which
 * opens the item detail popup. Closing shrinks the panel, resets the list's scroll position and
 * destroys every row that was created, so the next show starts from an empty list.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using UniFramework.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ItemCreateResultPopupController : MonoBehaviour
{
    public Transform listPanel;
    public Transform itemListParent;
    public GameObject itemListRowPrefab;

    public Text titleText;

    public PopupController popupController;

    private Tween listTweener;

    private Action onOpen;

    /// <summary>
    /// Holds every instantiated row so that HideListPanel can destroy them all.
    /// </summary>
    private List<GameObject> itemListRows = new List<GameObject>();

    public void ShowItemCreateResultPopup(List<int> itemIdList, Action onOpenCallback)
    {
        onOpen = onOpenCallback;

        titleText.text = "次のアイテムを製作しました。";
        CreateList(itemIdList);
        ShowListPanel();
    }

    private void CreateList(List<int> itemIdList)
    {
        // An empty id list creates no rows, but the panel is still opened afterwards.
        if (itemIdList.Count == 0)
        {
            return;
        }

        // Integer division gives the number of full rows, and any remainder gets one short row;
        // for example, 7 ids give rowCount 2 and mod 1, so rows of 3, 3 and 1. index starts at -1
        // and is incremented before each read, so it walks from 0 to Count-1 across both loops.
        var rowCount = itemIdList.Count / 3;
        int index = -1;
        List<int> rowItemIds = new List<int>();

        for (var i = 0; i < rowCount; i++)
        {
            var prefab = InstantiateListRowPrefab();
            var rowController = GetRowController(prefab);
            // The same list instance is cleared and refilled for each row before being passed to
            // SetItemInfo.
            rowItemIds.Clear();

            for (var j = 0; j < 3; j++)
            {
                index++;
                rowItemIds.Add(itemIdList[index]);
            }

            rowController.SetItemInfo(rowItemIds);
        }

        // 余りがある場合は行を作って表示
        var mod = itemIdList.Count % 3;
        if (mod > 0)
        {
            var prefab = InstantiateListRowPrefab();
            var rowController = GetRowController(prefab);
            rowItemIds.Clear();

            for (var j = 0; j < mod; j++)
            {
                index++;
                rowItemIds.Add(itemIdList[index]);
            }

            rowController.SetItemInfo(rowItemIds);
        }
    }

    private GameObject InstantiateListRowPrefab()
    {
        // The row is parented to itemListParent, then its scale and local position are reset so it
        // follows the parent's layout rather than the prefab's transform.
        var instance = Instantiate<GameObject>(itemListRowPrefab);
        instance.transform.SetParent(itemListParent);
        instance.transform.localScale = Vector3.one;
        instance.transform.localPosition = Vector3.zero;
        itemListRows.Add(instance);
        return instance;
    }

    private ItemCreateResultRowController GetRowController(GameObject rowObject)
    {
        var controller = rowObject.GetComponent<ItemCreateResultRowController>();
        // Gives the row a back reference so that its selection can call OnSelectedItem.
        controller.popupController = this;
        return controller;
    }

    private void ShowListPanel()
    {
        if (listTweener != null && listTweener.IsPlaying())
        {
            return;
        }
        gameObject.SetActive(true);

        // onOpen runs in OnStart, as the panel starts growing; the success sound plays only once
        // the grow has finished.
        listTweener = listPanel.DOScale(Vector2.one, 0.1f).SetEase(Ease.Linear).OnStart(() => {
            listPanel.gameObject.SetActive(true);

            if (onOpen != null)
            {
                onOpen();
            }
        })
        .OnComplete(() => {
            SoundManager.Instance.PlaySE(SEIndex.Succeeded);
            InitListTweener();
        });
    }

    protected void HideListPanel()
    {
        if (listTweener != null && listTweener.IsPlaying())
        {
            return;
        }

        listTweener = listPanel.DOScale(Vector2.zero, 0.1f).SetEase(Ease.Linear).OnComplete(() => {
            InitListTweener();

            // Moves the list content back to y 0 so that the next list opens scrolled to the top.
            var rectTrans = itemListParent.GetComponent<RectTransform>();
            rectTrans.anchoredPosition = new Vector2(rectTrans.anchoredPosition.x, 0.0f);

            foreach (var row in itemListRows)
            {
                Destroy(row);
            }
            itemListRows.Clear();

            listPanel.gameObject.SetActive(false);
            gameObject.SetActive(false);
        });
    }

    private void InitListTweener()
    {
        listTweener.Kill(false);
        listTweener = null;
    }

    public void OnClickClose()
    {
        SoundManager.Instance.PlaySE(SEIndex.ButtonNegative);
        HideListPanel();
    }

    public void OnSelectedItem(int itemId)
    {
        popupController.ShowItemDetailPopup(itemId);
    }
}
