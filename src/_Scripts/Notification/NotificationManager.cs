/*
 * Turns game events into notification messages, saves each one to user data, and shows it through
 * one shared notification UI object. ShowNotification builds the text for a NotificationType and
 * hands it to InstantiateNotificationObject, which saves the message and shows it at once only
 * outside the title scene when the scene has no active states. A message saved while display is
 * held back stays stored, and ShowNotificationAfterEvent can show it later. Reading and removing
 * messages goes through UserDataManager, and every removal is saved right away.
 */
using UnityEngine;
using UniFramework.Generic;
using System.Collections;

public class NotificationManager : SingletonMonoBehaviour<NotificationManager>
{
    /// <summary>
    /// Created lazily from a prefab on first use and then reused, so it stays under the parent of
    /// the first scene that needed it.
    /// </summary>
    private NotificationObjectController notificationController = null;
    private readonly string NOTIFICATION_PATH = "Prefabs/UI/NotificationObject";

    public void ShowNotification
        (
            BaseSceneController bsc,
            NotificationType type,
            int mapId = -1,
            int id = -1
        )
    {
        string message = null;
        string mapName = null;
        switch (type)
        {
            case NotificationType.CityAppear:
                mapName = MasterDataManager.Instance.GetMapName(mapId);
                string cityName = MasterDataManager.Instance.GetCityName(id);
                // A city notice needs both names; if either lookup comes back empty, nothing is
                // saved or shown.
                if (!string.IsNullOrEmpty(mapName) && !string.IsNullOrEmpty(cityName))
                {
                    message = string.Format("{0}で{1}が作られました", mapName, cityName);
                }
                break;
            case NotificationType.VendingMachineAppear:
                message = "不思議な自販機がどこかに生成されました";
                break;
            case NotificationType.EnablePartsCreate:
                message = "基地でパーツ製作が可能になりました";
                break;
            case NotificationType.EnableItemCreate:
                message = "基地でアイテム製作が可能になりました";
                break;
            case NotificationType.EnablePandora:
                message = "基地のパンドラメニューが解放されました";
                break;
            default:
                break;
        }

        // Types with no case above leave message null, so they add nothing to user data.
        if (!string.IsNullOrEmpty(message))
        {
            InstantiateNotificationObject(bsc, message);
        }
    }

    private void InitNotificationController(BaseSceneController bsc)
    {
        //まだロードされていない場合のみ
        if (notificationController == null)
        {
            //シーンに表示
            Transform parent = bsc.GetNotificationParent();
            notificationController = GameObject.Instantiate
                (Resources.Load<GameObject>(NOTIFICATION_PATH))
                .GetComponent<NotificationObjectController>();
            notificationController.transform.SetParent(parent);
        }
    }

    private void InstantiateNotificationObject(BaseSceneController bsc, string message)
    {
        // The controller must exist before ShowMessage runs, since the coroutine calls it
        // directly.
        InitNotificationController(bsc);

        //保存
        UserDataManager.Instance.AddNotificationMessage(message);
        // The message is saved before the display check, so it is kept even when the scene cannot
        // show it now.
        UserDataManager.Instance.SaveUserData();

        //タイトルシーンでないことと、各シーンのステートが0であることを確認してから表示
        if (bsc as TitleSceneController == null && bsc.stateDic.Count == 0)
        {
            // Neither start point checks whether a ShowMessage coroutine is already pending, so
            // two calls in the same frame both call Show.
            StartCoroutine(ShowMessage());
        }
    }

    public void ShowNotificationAfterEvent(BaseSceneController bsc)
    {
        InitNotificationController(bsc);
        // Shows only when saved messages are waiting, such as ones held back by the state check
        // during an event.
        if (GetMessageCount() > 0)
        {
            StartCoroutine(ShowMessage());
        }
    }

    private IEnumerator ShowMessage()
    {
        // Show is called only after the current frame has finished rendering.
        yield return new WaitForEndOfFrame();
        notificationController.Show();
    }

    public string GetMessage()
    {
        return UserDataManager.Instance.GetNotificationMessage();
    }

    public int GetMessageCount()
    {
        return UserDataManager.Instance.GetNotificationMessageCount();
    }

    public void RemoveMessage()
    {
        UserDataManager.Instance.RemoveCurrentNotificationMessage();
        // Saved at once so the removed message does not come back after a reload.
        UserDataManager.Instance.SaveUserData();
    }
}
