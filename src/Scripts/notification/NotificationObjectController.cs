/*
 * Shows queued notifications one at a time. When the NotificationManager has messages, Show pops
 * the object in with the current one. Once the pop-in finishes, Show removes that message, plays
 * the notice sound and starts Hide. Hide waits 5 seconds, shrinks the object out, then calls Show
 * again, which continues until the queue is empty.
 */
using DG.Tweening;
using UniFramework.Generic;
using UnityEngine;
using UnityEngine.UI;

public class NotificationObjectController : MonoBehaviour
{
    public Text messageText;
    /// <summary>
    /// Non-null while an animation exists; Show and Hide return early while it plays.
    /// </summary>
    private Tweener tweener;

    private void Awake()
    {
        tweener = null;
        gameObject.SetActive(false);
    }

    public void Show()
    {
        if (tweener != null && tweener.IsPlaying())
        {
            return;
        }

        if (SingletonMonoBehaviour<NotificationManager>.Instance.GetMessageCount() > 0)
        {
            InitTransform();
            tweener = transform.DOScale(Vector2.one, 0.1f)
                .SetEase(Ease.Linear)
                .OnStart(() =>
                {
                    messageText.text = SingletonMonoBehaviour<NotificationManager>.Instance.GetMessage();
                    gameObject.SetActive(true);
                })
                .OnComplete(() =>
                {
                    InitTweener();
                    SingletonMonoBehaviour<NotificationManager>.Instance.RemoveMessage();
                    SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SEIndex.Notice, false, false);
                    Hide();
                });
        }
    }

    private void Hide()
    {
        if (tweener != null && tweener.IsPlaying())
        {
            return;
        }

        tweener = transform.DOScale(Vector2.zero, 0.1f)
            .SetEase(Ease.Linear)
            .SetDelay(5.0f)
            .OnComplete(() =>
            {
                gameObject.SetActive(false);
                InitTweener();
                Show();
            });
    }

    private void InitTransform()
    {
        // Each pop-in starts from this fixed anchored position at zero scale.
        transform.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(0.0f, -156.0f, 0.0f);
        transform.localScale = Vector3.zero;
    }

    private void InitTweener()
    {
        tweener.Kill();
        tweener = null;
    }
}
