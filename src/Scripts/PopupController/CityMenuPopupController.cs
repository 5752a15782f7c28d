/*
 * Builds the city popup, which shows the city's level, its development progress, its specialty
 * item icons, and either the active quest or a countdown to the next quest. ShowCityMenuPopup is
 * the entry point: it stores the owner tile and the callbacks, fills the UI from UserDataManager
 * and MasterDataManager, then scales the quest panel in. Button handlers set one of the clear,
 * failed or retire flags and then call HideQuestPanel. When that animation completes, it reads the
 * flags and either opens the result panel and calls onClear or onFailed, or calls onRetire or
 * onClose and closes. The tweener field is shared by every panel animation, and each show or hide
 * method returns early while it is playing. QuestUIGroup, its two subclasses and
 * QuestResultUIGroup are serializable bundles of fields that fill in the quest and result views.
 */
using DG.Tweening;
using System.Text.RegularExpressions;
using UniFramework.Extension;
using UniFramework.Generic;
using UnityEngine;
using UnityEngine.UI;
using Image = UnityEngine.UI.Image;

public class CityMenuPopupController : MonoBehaviour
{
    /* variables */
    public Transform questPanel;
    /// <summary>
    /// Works like questPanel: it is scaled from zero to one to show it and back to zero to hide it,
    /// and it holds the result view shown after a clear or a failure.
    /// </summary>
    public Transform resultPanel;
    /* objects */
    public CityQuestUserItemListPopupController userItemPopupController;
    /// <summary>
    /// Exactly one of regularGroup and questConfirmGroup is active, as set by
    /// InitQuestObjectVisibility and SwitchQuestGroupVisibiliy.
    /// </summary>
    public GameObject regularGroup;
    public GameObject questConfirmGroup;
    
    /* references */
    public PopupController popupController;
    public GameUIController uiController;
    
    /* UIs */
    public Text levelTitleText;
    public Text itemTitleText;
    public Text cityName;
    public Text cityLevel;
    public Image developmentProgressBar;
    public Text developmentProgressText;
    /// <summary>
    /// items and emptyIcons are used in parallel by slot index, and the reset loop runs over
    /// items.Length, so emptyIcons needs at least as many entries.
    /// </summary>
    public Image[] items;
    public Image[] emptyIcons;
    public GameObject noQuestObject;
    public Text noQuestText;
    public Text leftTimeText;

    public NormalQuestUIGroup nqGroup;
    public DevelopmentQuestUIGroup dqGroup;
    public QuestResultUIGroup qrGroup;
    private Transform clearedEffect;
    private Transform failedEffect;
    
    /* others */
    private int cityId;
    /// <summary>
    /// Set once per ShowCityMenuPopup call. It chooses which quest group is shown, and whether
    /// giving an item happens at once or goes through the item list popup.
    /// </summary>
    private bool developmentQuest;
    /// <summary>
    /// The one animation in flight for both the quest panel and the result panel. It is non-null
    /// from the moment a tween starts until InitTweener clears it, so the IsPlaying guards drop
    /// show or hide requests made in between.
    /// </summary>
    private Tween tweener;
    private BaseObjectTileController ownerObject;
    private System.Action<BaseObjectTileController> onClear;
    private System.Action<BaseObjectTileController> onFailed;
    private System.Action onRetire;
    private System.Action onClose;
    private System.Action<BaseObjectTileController> onCloseResult;
    /// <summary>
    /// clear, retire and failed are outcome flags that handlers set before calling HideQuestPanel.
    /// ShowQuestPanel resets them on start, and the hide completion checks them in the order clear,
    /// failed, retire.
    /// </summary>
    private bool clear;
    private bool retire;
    private bool failed;
    /// <summary>
    /// The value returned by GetQuestTime, passed to GameCommon.GetLeftTimeString. While it is null
    /// or empty, UpdateLeftTimeText does nothing.
    /// </summary>
    private string questEnableTime;
    /// <summary>
    /// Set to true only when the popup opens with no active quest. It is cleared when a quest
    /// becomes active or when hiding starts.
    /// </summary>
    private bool countLeftTime;
    /// <summary>
    /// Loaded by ShowNormalQuest or ShowDevelopmentQuest. Giving an item, adding rewards and
    /// showing results all read it, so a quest must have been shown first.
    /// </summary>
    private UserCityQuestData questData;
    
    /// <summary>
    /// For example, 2 clears out of 5 gives "2/5".
    /// </summary>
    private readonly string DEVELOPMENT_PROGRESS_FORMAT = "{0}/{1}";
    private readonly string CITY_LEVEL_MAX_FORMAT = "<color=#ffc660>{0}</color>";
    private readonly string LEFT_TIME_FORMAT = "発生まであと  <color=#FD697D>{0}</color>";
    
    /* methods */
    void Update()
    {
        // ローカルクエスト発生までの経過時間を表示
        if (countLeftTime)
        {
            UpdateLeftTimeText();
        }
    }
    
    /// <summary>
    /// Runs every frame while countLeftTime is true. Polling the wait-for-clear flag lets the popup
    /// switch to the new quest's view as soon as a quest becomes active while it is open, and the
    /// countdown then stops.
    /// </summary>
    private void UpdateLeftTimeText()
    {
        if (string.IsNullOrEmpty(questEnableTime))
        {
            return;
        }
        string dateStr = string.Empty;
        if (SingletonMonoBehaviour<UserDataManager>.Instance.GetWaitForQuestClearFlag(cityId))
        {
            // クエスト発注フラグが立っているときは、アクティブなクエストを表示して終了）
            countLeftTime = false;
            if (developmentQuest)
            {
                ShowDevelopmentQuest();
            }
            else
            {
                ShowNormalQuest();
            }
        }
        else
        {
            dateStr = GameCommon.GetLeftTimeString(questEnableTime);
        }
        // In the active-quest branch dateStr stays empty, so the label is written with an empty
        // time.
        leftTimeText.text = string.Format(LEFT_TIME_FORMAT, dateStr);
    }
    
    /// <summary>
    /// Visibility is reset first so that only the normal quest group ends up visible, then
    /// questData is reloaded from user data.
    /// </summary>
    private void ShowNormalQuest()
    {
        InitQuestObjectVisibility();
        questData = SingletonMonoBehaviour<UserDataManager>.Instance.GetQuestData(cityId);
        nqGroup.SetQuestInfo(questData);
    }
    
    private void ShowDevelopmentQuest()
    {
        InitQuestObjectVisibility();
        questData = SingletonMonoBehaviour<UserDataManager>.Instance.GetQuestData(cityId);
        // Passes the city name that ShowCityMenuPopup already put in cityName.text, so this must
        // run after that assignment.
        dqGroup.SetQuestInfo(questData, cityName.text);
    }
    
    /// <summary>
    /// Kills the tween and nulls the field, so the null checks in the show and hide guards let the
    /// next animation start.
    /// </summary>
    private void InitTweener()
    {
        tweener.Kill();
        tweener = null;
    }
    
    /// <summary>
    /// Entry point. Each call overwrites the owner, the city id and all five callbacks, so the
    /// popup can be reused for another city.
    /// </summary>
    public void ShowCityMenuPopup(BaseObjectTileController owner,
                                  System.Action<BaseObjectTileController> onClearCallback,
                                  System.Action<BaseObjectTileController> onFailedCallback,
                                  System.Action onRetireCallback,
                                  System.Action onCloseCallback,
                                  System.Action<BaseObjectTileController> onCloseResultCallback)
    {
        ownerObject = owner;
        // cityId is the key for every user data and master data lookup in this class.
        cityId = ownerObject.CityMapId;
        developmentQuest = SingletonMonoBehaviour<UserDataManager>.Instance.IsDevelopmentQuest(cityId);
        onClear = onClearCallback;
        onFailed = onFailedCallback;
        onRetire = onRetireCallback;
        onClose = onCloseCallback;
        onCloseResult = onCloseResultCallback;
        
        // UIを整える
        levelTitleText.text = "発展LV";
        itemTitleText.text = "特産品";
        cityName.text = SingletonMonoBehaviour<MasterDataManager>.Instance.GetCityName(cityId);
        
        int currentCityLevel = SingletonMonoBehaviour<UserDataManager>.Instance.GetCityLevel(cityId);
        cityLevel.text = currentCityLevel.ToString();
        // At the maximum level the progress reads "MAX" with a full bar. Below it, the progress is
        // clears counted against the threshold for the current level.
        if (currentCityLevel == GameSettings.CITY_MAX_LEVEL)
        {
            developmentProgressText.text = string.Format(CITY_LEVEL_MAX_FORMAT, "MAX");
            developmentProgressBar.fillAmount = 1.0f;
        }
        else
        {
            int currentClearCount = SingletonMonoBehaviour<UserDataManager>.Instance.GetQuestClearCount(cityId);
            int maxClearCount = 0;
            // Only levels 1, 2 and 3 map to a growth threshold. Any other level leaves
            // maxClearCount at zero.
            switch (currentCityLevel)
            {
                case 1:
                    maxClearCount = GameSettings.CITY_QUEST_COUNT_TO_GROW_1;
                    break;
                case 2:
                    maxClearCount = GameSettings.CITY_QUEST_COUNT_TO_GROW_2;
                    break;
                case 3:
                    maxClearCount = GameSettings.CITY_QUEST_COUNT_TO_GROW_3;
                    break;
            }
            // For a zero threshold, both values become the level-3 threshold. For example, a
            // threshold of 10 shows "10/10" with fillAmount 1, and the division below never
            // divides by zero.
            if (maxClearCount == 0) // もし万が一0だった場合は１００％拡大させる
            {
                currentClearCount = maxClearCount = GameSettings.CITY_QUEST_COUNT_TO_GROW_3;
            }
            developmentProgressText.text = string.Format(DEVELOPMENT_PROGRESS_FORMAT, currentClearCount, maxClearCount);
            // For example, 3 clears out of a threshold of 5 gives "3/5" and a fillAmount of 0.6.
            developmentProgressBar.fillAmount = (float)currentClearCount / maxClearCount;
        }
        
        // Every slot is reset to its empty icon before the unlocked ones are filled, so icons from
        // a city shown earlier do not remain.
        for (int i = 0; i < items.Length; i++)
        {
            items[i].gameObject.SetActive(false);
            emptyIcons[i].gameObject.SetActive(true);
        }
        
        // 特産品のアイコンを表示する
        int[] itemIdArray = SingletonMonoBehaviour<MasterDataManager>.Instance.GetCityItemArray(cityId);
        
        // One specialty item is unlocked per city level: level 2 shows the first two items, and
        // the break caps the count at three. itemIdArray needs at least that many entries.
        for (int i = 0; i < currentCityLevel; i++)
        {
            if (i == 3)
            {
                break;
            }
            
            items[i].gameObject.SetActive(true);
            items[i].sprite = SingletonMonoBehaviour<MasterDataManager>.Instance.GetItemSprite(itemIdArray[i]);
            emptyIcons[i].gameObject.SetActive(false);
        }
        
        // Hides both quest groups and the no-quest object before one of them is chosen below.
        InitQuestObjectVisibility();
        
        // クエスト状態によって表示エリアを変更する
        if (SingletonMonoBehaviour<UserDataManager>.Instance.GetWaitForQuestClearFlag(cityId))
        {
            if (developmentQuest)
            {
                ShowDevelopmentQuest();
            }
            else
            {
                ShowNormalQuest();
            }
        }
        else
        {
            // クエストが無い時
            countLeftTime = true;
            // The label is cleared and then filled at once, so the countdown text is already
            // current on the first frame.
            questEnableTime = SingletonMonoBehaviour<UserDataManager>.Instance.GetQuestTime(cityId);
            leftTimeText.text = string.Empty;
            UpdateLeftTimeText();

            noQuestText.text = "現在クエストはありません。";
            noQuestObject.SetActive(true);
        }
        
        // The panel is scaled in last, after all of its content has been filled.
        ShowQuestPanel();
    }
    
    /// <summary>
    /// Dropped while a tween is playing. Otherwise it activates the popup and scales the quest
    /// panel to full size over 0.1 seconds. OnStart clears the outcome flags so that an earlier
    /// outcome cannot affect this session.
    /// </summary>
    private void ShowQuestPanel()
    {
        if (tweener != null && tweener.IsPlaying())
        {
            return;
        }
		
        this.gameObject.SetActive(true);
        tweener = questPanel.DOScale(Vector2.one, 0.1f)
                            .SetEase(Ease.Linear)
                            .OnStart(() =>
                                     {
                                         questPanel.gameObject.SetActive(true);
                                         clear = false;
                                         retire = false;
                                         failed = false;
                                     })
                            .OnComplete(() =>
                                        {
                                            InitTweener();
                                        });
    }
    
    /// <summary>
    /// Scales the quest panel to zero. On completion it acts on the outcome flags: clear opens a
    /// cleared result and calls onClear, failed opens a failed result and calls onFailed, retire
    /// calls onRetire and deactivates the popup, and otherwise onClose is called. The popup stays
    /// active in the clear and failed cases because HideQuestResultPopup deactivates it later.
    /// </summary>
    private void HideQuestPanel()
    {
        if (tweener != null && tweener.IsPlaying())
        {
            return;
        }
        
        tweener = questPanel.DOScale(Vector2.zero, 0.1f)
                            .SetEase(Ease.Linear)
                            .OnStart(() =>
                                     {
                                         countLeftTime = false;
                                     })
                            .OnComplete(() =>
                                        {
                                            // The tweener is released before ShowQuestResultPopup
                                            // runs, so that method's IsPlaying guard sees no
                                            // tween.
                                            InitTweener();
                                            questPanel.gameObject.SetActive(false);
                                            if (clear)
                                            {
                                                ShowQuestResultPopup(true);
                                                if (onClear != null)
                                                {
                                                    onClear(ownerObject);
                                                }
                                            }
                                            else if (failed)
                                            {
                                                ShowQuestResultPopup(false);
                                                if (onFailed != null)
                                                {
                                                    onFailed(ownerObject);
                                                }
                                            }
                                            else if (retire)
                                            {
                                                if (onRetire != null)
                                                {
                                                    onRetire();
                                                }
                                                this.gameObject.SetActive(false);
                                            }
                                            else
                                            {
                                                if (onClose != null)
                                                {
                                                    onClose();
                                                }
                                                this.gameObject.SetActive(false);
                                            }
                                        });
    }
    
    /// <summary>
    /// Puts the quest area into its default state: the regular group is shown and all quest content
    /// is hidden, so that callers can then activate just one view.
    /// </summary>
    private void InitQuestObjectVisibility()
    {
        regularGroup.SetActive(true);
        questConfirmGroup.SetActive(false);
        noQuestObject.SetActive(false);
        nqGroup.questObject.SetActive(false);
        dqGroup.questObject.SetActive(false);
    }
    
    /// <summary>
    /// SetResultInfo fills the view when the scale-in starts. After the scale-in, the matching
    /// effect animation plays, and InitTweener is passed as its completion callback, so the tweener
    /// stays set and OnClickCloseResult stays blocked until the effect finishes.
    /// </summary>
    private void ShowQuestResultPopup(bool questClear)
    {
        if (tweener != null && tweener.IsPlaying())
        {
            return;
        }
        
        tweener = resultPanel.DOScale(Vector2.one, 0.1f)
							 .SetEase(Ease.Linear)
							 .OnStart(() =>
									  {
										  resultPanel.gameObject.SetActive(true);
                                          qrGroup.SetResultInfo(questClear, cityId, questData, developmentQuest);
									  })
							 .OnComplete(() =>
                                         {
                                             QuestResultAnimationController resultAnimation = null;
                                             if (questClear)
                                             {
                                                 // GetClearedAnimation depends on which clear
                                                 // subgroup SetResultInfo activated. When it returns
                                                 // null, the tweener is released at once.
                                                 resultAnimation = qrGroup.GetClearedAnimation();
                                             }
                                             else
                                             {
                                                 resultAnimation = qrGroup.GetFailedAnimation();
                                             }
                                             if (resultAnimation != null)
                                             {
                                                 resultAnimation.StartQuestResultAnimation(InitTweener);
                                             }
                                             else
                                             {
                                                 InitTweener();
                                             }
                                         });
    }
    
    /// <summary>
    /// onCloseResult is called only while the clear object is showing, that is, after a clear. The
    /// effects are then reset for next time, and the whole popup is deactivated.
    /// </summary>
    private void HideQuestResultPopup()
    {
        if (tweener != null && tweener.IsPlaying())
        {
            return;
        }
        
        tweener = resultPanel.DOScale(Vector2.zero, 0.1f)
							 .SetEase(Ease.Linear)
							 .OnComplete(() =>
                                          {
                                              InitTweener();
                                              if (onCloseResult != null && qrGroup.clearObject.activeInHierarchy)
                                              {
                                                  onCloseResult(ownerObject);
                                              }
                                              qrGroup.InitResultAnimation();
                                              resultPanel.gameObject.SetActive(false);
                                              this.gameObject.SetActive(false);
                                          });
    }
    
    /// <summary>
    /// 街の特産品を表示
    /// </summary>
    public void OnClickCityItemIcon(int buttonIndex)
    {
        // SE
        SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SEIndex.ButtonPositive);
        
        int[] itemIdArray = SingletonMonoBehaviour<MasterDataManager>.Instance.GetCityItemArray(cityId);
        // buttonIndex is a slot position and is used as an index into the city's item id array.
        popupController.ShowItemDetailPopup(itemIdArray[buttonIndex]);
    }
    
    /// <summary>
    /// 街ポップアップを閉じる
    /// </summary>
    public void OnClickClose()
    {
        // SE
        SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SEIndex.ButtonNegative);

        // If no outcome flag is set, the hide completion ends in the onClose branch.
        HideQuestPanel();
    }
    
    // クエストパネル：アイテムを渡すボタン
    public void OnClickGiveItem()
    {
        // SE
        SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SEIndex.ButtonPositive);
        
        // A normal quest is completed right here. A development quest opens the item list, which
        // reports its outcome through EndDevelopmentQuest.
        if (developmentQuest)
        {
            // 街発展クエストの場合はアイテム選択画面を経てから成果発表画面がでるため、この場ではSaveしない
            userItemPopupController.ShowUserItemListPopup(questData, EndDevelopmentQuest);
        }
        else
        {
            // 通常クエストはここで成功を確定する
            // 所持アイテムからクエストで依頼されているアイテムを消費する
            SingletonMonoBehaviour<UserDataManager>.Instance.UpdateUserItemAmount(questData.itemId, -questData.itemAmount);
            // User Dataを更新
            AddRewards();
            SingletonMonoBehaviour<UserDataManager>.Instance.SaveUserData();
            // The flag is set before HideQuestPanel so that its completion callback opens the
            // cleared result and calls onClear.
            clear = true;
            HideQuestPanel();
        }
    }
    
    // クエストパネル：クエストを放棄する
    public void OnClickRetire()
    {
        // SE
        SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SEIndex.ButtonPositive);
        
        // RetireQuest is handed to the retire popup as its callback instead of being run here.
        uiController.ShowQuestRetirePopup(RetireQuest);
    }
    
    // リザルト画面：ポップアップを閉じる
    public void OnClickCloseResult()
    {
        // tweenの途中の場合はクリックさせない
        if (tweener != null && tweener.IsPlaying())
        {
            return;
        }
        
        // SE
        SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SEIndex.ButtonNegative);

        // After a clear that gives reward items, the get-item popup is shown first and receives
        // HideQuestResultPopup as its close callback. Otherwise the result panel closes directly.
        if (clear && questData.rewardItemIdArray != null && questData.rewardItemIdArray.Length > 0)
        {
            popupController.ShowGetItemPopup(
                questData.rewardItemIdArray,
                questData.rewardItemAmountArray,
                HideQuestResultPopup,
                null);
        }
        else
        {
            HideQuestResultPopup();
        }
    }

    /// <summary>
    /// アイテムを渡す画面にジャンプする
    /// </summary>
    /// <param name="regular">If set to <c>true</c> regular.</param>
    public void SwitchQuestGroupVisibiliy(bool regular)
    {
        // true shows the regular group and false shows the confirm group. Each choice plays its
        // own sound effect.
        if (regular)
        {
            // SE
            SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SEIndex.UIEffectOn_A);

            regularGroup.SetActive(true);
            questConfirmGroup.SetActive(false);
        }
        else
        {
            // SE
            SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SEIndex.UIEffectOn_B);

            regularGroup.SetActive(false);
            questConfirmGroup.SetActive(true);
        }
    }
    
    /// <summary>
    /// Saves the retirement, then sets retire so that the hide completion calls onRetire and closes
    /// the popup.
    /// </summary>
    private void RetireQuest()
    {
        SingletonMonoBehaviour<UserDataManager>.Instance.RetireCityQuest(ownerObject.CityMapId);
        SingletonMonoBehaviour<UserDataManager>.Instance.SaveUserData();
        retire = true;
        HideQuestPanel();
    }
    
    /// <summary>
    /// Exactly one of clear and failed is set, which chooses the result view shown after hiding.
    /// Rewards are added only on success. Any item was already deducted and saved by the item list
    /// popup.
    /// </summary>
    private void EndDevelopmentQuest(bool success)
    {
        clear = success;
        failed = !success;
        
        if (clear)
        {
            // 成功したらUser Dataを更新
            AddRewards();
            SingletonMonoBehaviour<UserDataManager>.Instance.SaveUserData();
        }
        
        HideQuestPanel();
    }

    /// <summary>
    /// Adds the quest's EXP, then each reward item with the amount at the same index, so
    /// rewardItemAmountArray needs at least as many entries as rewardItemIdArray. This method does
    /// not save; callers call SaveUserData afterwards.
    /// </summary>
    private void AddRewards()
    {
        // 所持EXPを加算
        SingletonMonoBehaviour<UserDataManager>.Instance.UpdateExp(questData.exp);

        // アイテム付与ならアイテムを所持アイテムに加算する
        if (questData.rewardItemIdArray != null)
        {
            for (int i = 0; i < questData.rewardItemIdArray.Length; i++)
            {
                SingletonMonoBehaviour<UserDataManager>.Instance.UpdateUserItemAmount(questData.rewardItemIdArray[i], questData.rewardItemAmountArray[i]);
            }
        }
    }
}

/// <summary>
/// Shared quest view. SetQuestInfo activates questObject, sets the NPC's sprite and name, and
/// builds the explanation text from master data.
/// </summary>
[System.Serializable]
public class QuestUIGroup
{
    public GameObject questObject;
    public Image npc;
    public Text npcName;
    public Text explain;

    protected readonly string EXP_FORMAT = "EXP +{0}";
    protected readonly string EXPLAIN_ITEM_NAME_FORMAT = "<color=#F67D9A>{0}</color>";
    protected readonly string EXPLAIN_ITEM_AMOUNT_FORMAT = "<color=#F67D9A>{0}</color>";

    public virtual void SetQuestInfo(UserCityQuestData data, string cityName = null)
    {
        questObject.SetActive(true);
        
        int npcId = data.npcId;
        npc.sprite = SingletonMonoBehaviour<MasterDataManager>.Instance.GetNPCSprite(npcId);
        npcName.text = SingletonMonoBehaviour<MasterDataManager>.Instance.GetNPCName(npcId);
        
        // questExplainText is a composite format string: {0} receives the colored item name and
        // {1} the colored amount, and the escape sequences are then turned into real characters.
        string itemName = string.Format(EXPLAIN_ITEM_NAME_FORMAT, SingletonMonoBehaviour<MasterDataManager>.Instance.GetItemName(data.itemId));
        string itemAmount = string.Format(EXPLAIN_ITEM_AMOUNT_FORMAT, data.itemAmount);
        // MasterDataのデータには"\n"がはいっているので、Unescapeで逆エスケーブして"\\n"を検索させる
        explain.text = Regex.Unescape(string.Format(data.questExplainText, itemName, itemAmount));
    }
}

/// <summary>
/// Normal quest view. It adds the EXP and reward labels, and a disabled-button overlay that depends
/// on how many of the requested item the player owns.
/// </summary>
[System.Serializable]
public class NormalQuestUIGroup : QuestUIGroup
{
    public Text rewardTitle;
    public Text enableButtonText;
    public Text disableButtonText;
    public Text retireButtonText;
    public Text exp;
    public GameObject reward2Object;
    public Text reward;
    public GameObject disableButton;
    
    public override void SetQuestInfo(UserCityQuestData data, string cityName = null)
    {
        base.SetQuestInfo(data, cityName);
        
        rewardTitle.text = "リワード";
        enableButtonText.text = disableButtonText.text = "渡す";
        retireButtonText.text = "放棄";
        exp.text = string.Format(EXP_FORMAT, data.exp);
        reward2Object.SetActive(false);
        // The second reward row is shown only when reward items exist, and it names only the first
        // one.
        if (data.rewardItemIdArray != null && data.rewardItemIdArray.Length > 0) {
            reward2Object.SetActive(true);
            reward.text = SingletonMonoBehaviour<MasterDataManager>.Instance.GetItemName(data.rewardItemIdArray[0]);
        }
        
        int hasItemAmount = SingletonMonoBehaviour<UserDataManager>.Instance.GetItemAmount(data.itemId);
        // For example, owning 2 when 3 are requested activates disableButton. Owning 3 or more
        // hides it.
        disableButton.SetActive(hasItemAmount < data.itemAmount);
    }
}

/// <summary>
/// Development quest view, with an extra confirm screen. Its NPC sprite and name are copied from
/// fields the base call has just set, so the base call must come first.
/// </summary>
[System.Serializable]
public class DevelopmentQuestUIGroup : QuestUIGroup
{
    public Text start;
    public Text confirmButtonText;
    public Text cityNameText;
    public Image confirmNpc;
    public Text confirmNpcName;
    public Text giveItemButtonText;

    public override void SetQuestInfo(UserCityQuestData data, string cityName = null)
    {
        base.SetQuestInfo(data, cityName);
        
        // MasterDataのデータには"\n"がはいっているので、Unescapeで逆エスケーブして"\\n"を検索させる
        start.text = Regex.Unescape(data.questStartText);
        confirmButtonText.text = "クエスト確認";
        cityNameText.text = cityName;
        confirmNpc.sprite = npc.sprite;
        confirmNpcName.text = npcName.text;
        giveItemButtonText.text = "アイテムを渡す";
    }
}

/// <summary>
/// Fills in the cleared or failed result screen for either kind of quest, and gives out and resets
/// the matching effect animations.
/// </summary>
[System.Serializable]
public class QuestResultUIGroup
{
    /* common */
    public Text cityName;
    
    /* result objects */
    public GameObject clearObject;
    public GameObject normalQuestClear;
    public GameObject developmentQuestClear;

    public Text normalQuestClearTitle;
    public Text normalQuestNpcName;
    public Image normalQuestNpcImage;
    public Text normalQuestMessage;
    public Text normalQuestExp;
    public Text normalQuestRewardText;
    public QuestResultAnimationController normalQuestClearEffect;

    public Text developmentQuestLevelTitle;
    public Text developmentQuestLevel;
    public Text developmentQuestNpcName;
    public Image developmentQuestNpcImage;
    public Text developmentQuestMessage;
    public Text developmentQuestExp;
    public Text developmentQuestRewardText;
    public QuestResultAnimationController developmentQuestClearEffect;

    public GameObject failedObject;
    public Text failedTitle;
    public Text failedNpcName;
    public Image failedNpcImage;
    public Text failedMessage;
    public QuestResultAnimationController failedEffect;
    
    private readonly string EXP_FORMAT = "+{0}";

    /* methods */
    public void SetResultInfo(bool clear, int cityId, UserCityQuestData questData, bool developmentQuest)
    {
        // Everything is deactivated first. Then clear or failed is activated, and for a clear, the
        // normal or development subgroup. GetClearedAnimation depends on which subgroup is active.
        clearObject.SetActive(false);
        failedObject.SetActive(false);
        normalQuestClear.SetActive(false);
        developmentQuestClear.SetActive(false);
        
        cityName.text = SingletonMonoBehaviour<MasterDataManager>.Instance.GetCityName(cityId);
        
        clearObject.SetActive(clear);
        failedObject.SetActive(!clear);
        
        if (clear)
        {
            normalQuestClear.SetActive(!developmentQuest);
            developmentQuestClear.SetActive(developmentQuest);
            
            if (developmentQuest)
            {
                SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SEIndex.LevelUp);
                developmentQuestLevelTitle.text = "発展LV";
                developmentQuestLevel.text = SingletonMonoBehaviour<UserDataManager>.Instance.GetCityLevel(cityId).ToString();
                NPCData npcData = SingletonMonoBehaviour<MasterDataManager>.Instance.GetNPCData(questData.npcId);
                // In the development branch, the NPC, message and reward texts are written only
                // when NPC data is found. The normal branch writes its message and EXP either way.
                if (npcData != null)
                {
                    developmentQuestNpcName.text = npcData.name;
                    developmentQuestNpcImage.sprite = npcData.sprite;
                    // MasterDataのデータには"\n"がはいっているので、Unescapeで逆エスケーブして"\\n"を検索させる
                    developmentQuestMessage.text = Regex.Unescape(string.Format(
                        questData.questClearText,
                        SingletonMonoBehaviour<MasterDataManager>.Instance.GetItemName(questData.itemId)));
                    developmentQuestRewardText.text = "リワード";
                    developmentQuestExp.text = string.Format(EXP_FORMAT, questData.exp);
                }
            }
            else
            {
                SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SEIndex.Succeeded);
                normalQuestClearTitle.text = "クエストクリア！";
                NPCData npcData = SingletonMonoBehaviour<MasterDataManager>.Instance.GetNPCData(questData.npcId);
                if (npcData != null)
                {
                    normalQuestNpcName.text = npcData.name;
                    normalQuestNpcImage.sprite = npcData.sprite;
                }
                // MasterDataのデータには"\n"がはいっているので、Unescapeで逆エスケーブして"\\n"を検索させる
                normalQuestMessage.text = Regex.Unescape(string.Format(
                    questData.questClearText,
                    SingletonMonoBehaviour<MasterDataManager>.Instance.GetItemName(questData.itemId)));
                normalQuestRewardText.text = "リワード";
                normalQuestExp.text = string.Format(EXP_FORMAT, questData.exp);
            }
        }
        else
        {
            // SE
            SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SEIndex.Failed);
            NPCData npcData = SingletonMonoBehaviour<MasterDataManager>.Instance.GetNPCData(questData.npcId);
            failedTitle.text = "クエスト失敗...";
            failedNpcName.text = npcData.name;
            failedNpcImage.sprite = npcData.sprite;
            // MasterDataのデータには"\n"がはいっているので、Unescapeで逆エスケーブして"\\n"を検索させる
            failedMessage.text = Regex.Unescape(questData.questFailText);
        }
    }

    /// <summary>
    /// Returns the effect of whichever clear subgroup is active in the hierarchy, checking normal
    /// first. It returns null if neither is, which includes the case where a parent object is
    /// inactive.
    /// </summary>
    public QuestResultAnimationController GetClearedAnimation()
    {
        if (normalQuestClear.activeInHierarchy)
        {
            return normalQuestClearEffect;
        }
        else if(developmentQuestClear.activeInHierarchy)
        {
            return developmentQuestClearEffect;
        }

        return null;
    }

    public QuestResultAnimationController GetFailedAnimation()
    {
        return failedEffect;
    }
    
    /// <summary>
    /// Puts each effect image back at its fixed starting scale or position with zero alpha, so the
    /// next result animation starts from the same state. Called when the result popup closes.
    /// </summary>
    public void InitResultAnimation()
    {
        normalQuestClearEffect.transform.localScale = Vector2.one * 5f;
        Image clearedImage = normalQuestClearEffect.GetComponent<Image>();
        clearedImage.color = new Color(clearedImage.color.r, clearedImage.color.g, clearedImage.color.b, 0f);
        
        developmentQuestClearEffect.transform.localScale = Vector2.one * 5f;
        Image developmentClearedImage = developmentQuestClearEffect.GetComponent<Image>();
        developmentClearedImage.color = new Color(developmentClearedImage.color.r, developmentClearedImage.color.g, developmentClearedImage.color.b, 0f);
        
        failedEffect.transform.localPosition = new Vector2(0f, 542f);
        Image failedImage = failedEffect.GetComponent<Image>();
        failedImage.color = new Color(failedImage.color.r, failedImage.color.g, failedImage.color.b, 0f);
    }
}
