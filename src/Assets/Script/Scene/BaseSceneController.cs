/*
 * Base scene controller that subclasses extend. On Awake it starts a fade from an opaque panel and
 * registers itself with the user-status and cool-time managers. Each frame it advances any fade
 * and ticks the state machine that subclasses create. ChangeScene stores the target scene name,
 * fades the panel in to opaque, and loads the scene once the fade finishes. Game states wait in a
 * sorted queue: PlayState sends only the first one to the state machine, and notifications appear
 * only when that queue is empty.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UniFramework.Fsm;
using UniFramework.Utility;
using UniFramework.Event;
using UniFramework.Generic;

public class BaseSceneController : MonoBehaviour
{
    [SerializeField] protected BGMIndex bgmIndex;
    [SerializeField] protected Transform notificationParent;
    [SerializeField] protected Image fadePanelImage;
    /// <summary>
    /// Shown during the last part of a fade-in, just before the scene loads.
    /// </summary>
    [SerializeField] GameObject loading;

    /// <summary>
    /// Set by FadeOut and FadeIn and cleared when each fade ends. PlayFadeAnim checks fadeIn first,
    /// so it wins if both are set.
    /// </summary>
    private bool fadeOut;
    private bool fadeIn;
    /// <summary>
    /// Current panel opacity, shared by both fades.
    /// </summary>
    private float alpha;
    /// <summary>
    /// In seconds. At .5 the alpha changes by 2 per second, so a full fade takes half a second.
    /// </summary>
    private float fadeDuration = .5f;
    /// <summary>
    /// Written by Change and read by EndFadeIn when the fade-in completes.
    /// </summary>
    private string sceneNameToLoad;

    /// <summary>
    /// SortedDictionary iterates keys in GameState enum order, and PlayState relies on that to pick
    /// the first queued state.
    /// </summary>
    public SortedDictionary<GameState, object[]> stateDic = new SortedDictionary<GameState, object[]>();
    /// <summary>
    /// Stays null until a subclass builds it, which is why Update checks for null.
    /// </summary>
    protected FSMSystem fsm;

    protected virtual void Awake()
    {
        // Without a panel, the scene appears with no fade.
        if(fadePanelImage != null)
        {
            FadeOut();
        }

        InitGame();
    }

    protected virtual void Start()
    {

    }

    protected virtual void Update()
    {
        PlayFadeAnim();

        if(fsm != null)
        {
            fsm.Update();
        }
    }

    protected void InitGame()
    {
        Application.targetFrameRate = GameSettings.TARGET_FPS;
        UserStatusManager.Instance.SetSceneController(this);
        UserStatusManager.Instance.UpdateAll();

        CoolTimeManager.Instance.SetSceneController(this);
    }

    protected void PlayBGM()
    {
        SoundManager.Instance.PlayBGM(bgmIndex, true);
    }

    /// <summary>
    /// A duplicate state is ignored, so the parameters from the first AddState call are kept.
    /// </summary>
    public void AddState(GameState state, object[] param)
    {
        if(!stateDic.ContainsKey(state))
        {
            stateDic.Add(state, param);
        }
    }

    /// <summary>
    /// Sends only the lowest-ordered state, because of the break below. The entry is not removed
    /// here, so RemoveState must be called before the next state can play.
    /// </summary>
    public void PlayState()
    {
        if(stateDic.Count == 0)
        {
            return;
        }

        foreach(var key in stateDic.Keys)
        {
            if(stateDic[key] != null)
            {
                // The event name is the enum name, which matches the names subclasses use when
                // they register states.
                fsm.SendEvent(key.ToString(), stateDic[key]);
            }
            else
            {
                fsm.SendEvent(key.ToString());
            }

            break;
        }
    }

    public void RemoveState(GameState key)
    {
        if(stateDic.ContainsKey(key))
        {
            stateDic.Remove(key);
        }
    }

    /// <summary>
    /// Starts fully opaque; PlayFadeAnim then lowers alpha to reveal the scene.
    /// </summary>
    protected void FadeOut()
    {
        alpha = 1f;
        fadePanelImage.color = new Color(GameCommon.fadeAnimColor.r, GameCommon.fadeAnimColor.g, GameCommon.fadeAnimColor.b, alpha);
        fadePanelImage.gameObject.SetActive(true);
        fadeOut = true;
    }

    void FadeIn()
    {
        alpha = 0f;
        fadePanelImage.color = new Color(GameCommon.fadeAnimColor.r, GameCommon.fadeAnimColor.g, GameCommon.fadeAnimColor.b, alpha);
        fadePanelImage.gameObject.SetActive(true);
        fadeIn = true;
    }

    protected virtual void ChangeScene(string sceneName)
    {
        // GameCommon.fadeAnimColor is static, so the colour carries over and is used again when
        // the next scene's Awake calls FadeOut.
        GameCommon.fadeAnimColor = Color.black;
        Change(sceneName);
    }

    protected virtual void ChangeScene(string sceneName, Color fadePanelColor)
    {
        GameCommon.fadeAnimColor = fadePanelColor;
        Change(sceneName);
    }

    void Change(string sceneName)
    {
        // A null or empty name does nothing: no fade starts and no scene loads.
        if(String.IsNullOrEmpty(sceneName))
        {
            return;
        }

        sceneNameToLoad = sceneName;

        if(fadePanelImage != null)
        {
            FadeIn();
        }
        else
        {
            SceneManager.LoadScene(sceneName);
        }
    }

    void PlayFadeAnim()
    {
        if(fadeIn)
        {
            // Example: at 60 fps with a duration of .5, alpha rises about 0.033 per frame and
            // reaches 1 after about 30 frames.
            alpha += Time.deltaTime * (1 / fadeDuration);
            fadePanelImage.color = new Color(GameCommon.fadeAnimColor.r, GameCommon.fadeAnimColor.g, GameCommon.fadeAnimColor.b, alpha);

            // The loading indicator appears from alpha 0.85, which is about the last 0.075 seconds
            // of a half-second fade.
            if(alpha >= 1f)
            {
                EndFadeIn();
            }
            else if(alpha >= .85f && loading != null)
            {
                loading.SetActive(true);
            }
        }
        else if(fadeOut)
        {
            alpha -= Time.deltaTime * (1 / fadeDuration);
            fadePanelImage.color = new Color(GameCommon.fadeAnimColor.r, GameCommon.fadeAnimColor.g, GameCommon.fadeAnimColor.b, alpha);

            if(alpha <= 0f)
            {
                EndFadeOut();
            }
        }
    }

    void EndFadeIn()
    {
        fadeIn = false;
        // The scene loads in the same frame that alpha reaches 1, while the panel is opaque.
        SceneManager.LoadScene(sceneNameToLoad);
    }

    void EndFadeOut()
    {
        fadeOut = false;
        fadePanelImage.gameObject.SetActive(false);
        // Resets the colour after the panel is hidden.
        fadePanelImage.color = Color.black;
    }

    private void OnApplicationPause(bool pause)
    {
        if(pause)
        {
            // アプリがバックグラウンドに行った時
            SaveDataControl.Flush();
        }
    }

    private void OnApplicationQuit()
    {
        SaveDataControl.Flush();
    }

    public virtual Transform GetNotificationParent()
    {
        return notificationParent;
    }

    public virtual void CheckNotification()
    {
        StartCoroutine(ShowNotification());
    }

    IEnumerator ShowNotification()
    {
        // Waits until the end of the frame so that states queued during this frame count before
        // the queue is checked.
        yield return new WaitForEndOfFrame();

        if(stateDic.Count == 0)
        {
            NotificationManager.Instance.ShowNotificationAfterEvent(this);
        }
    }

    public virtual void StartEvent(int eventId)
    {
    }

    public virtual void EndEvent(int eventId)
    {
    }

    public virtual void OnEnterEventState(int eventId)
    {
    }

    public virtual void OnExitEventState(int eventId)
    {
    }

    public FSMState GetCurrentFSMState()
    {
        return fsm.CurrentState;
    }

    public virtual void UpdateUserExp()
    {
    }

    public virtual void UpdateUserLevel()
    {
    }

    public virtual void UpdateUserAssets()
    {
    }

    public virtual void UpdateUserCurrentBattery()
    {
    }

    public virtual void UpdateUserMaxBattery()
    {
    }

    public virtual void LevelUp(int oldValue, int newValue, int[] itemArray, int[] amountArray)
    {
    }
}
