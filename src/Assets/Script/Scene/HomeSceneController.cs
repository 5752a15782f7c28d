/*
 * Runs the home menu scene. Awake sets badge and button visibility from UserDataManager and builds
 * a state machine with Home and Event states. Menu clicks act only while Home is the current
 * state. Each frame it recomputes the item-creation badges and the unchecked-item count that the
 * normal-create click reads. Item creation takes up to three distinct rarities from the player's
 * city items, draws each item by weighted chance over those rarities, deducts money and saves.
 * Normal creation stores its results to collect later. Rapid creation grants items at once, then
 * plays an animation and shows the results while touchInterrupter is active.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UniFramework.Fsm;
using UniFramework.Utility;
using UniFramework.Generic;
using System.Linq;

public class HomeSceneController : BaseSceneController
{
	/// <summary>
	/// Each value is the index a button passes to OnClickMenuButton and the position of that
	/// button's label in buttonTexts.
	/// </summary>
	public enum MenuIndex
	{
		MCParts,
		ItemBook,
		ItemNormalCreate,
		ItemRapidCreate,
		PandoraParts,
	}

	public GameObject pandoraButton;
	public GameObject pandoraButtonBadge;
	public GameObject mcPartsButtonBadge;
    public GameObject itemCreateButtonBadge;
    public Text itemCreateBadgeValue;
    public GameObject itemCreateCompleteBadge;
    public Animator itemNormalCreateAnimator;
    public Animator itemRapidCreateAnimator;
    public HomeUIController uiController;
    public GameObject touchInterrupter;
    public Text[] buttonTexts;

	/// <summary>
	/// Recomputed in every Update and read when the normal-create button is clicked.
	/// </summary>
	int itemCreateUncheckedCount;

	protected override void Awake()
	{
		base.Awake();

		var userDataManager = UserDataManager.Instance;

		// パンドラパーツボタン制御
		pandoraButton.SetActive((userDataManager.GetPandoraPartsDataCount() > 0) && userDataManager.ExistPastEventId(GameSettings.EVENT_AREA6_PANDORA_EVENT));

		// パンドラパーツボタン未読バッチ
		pandoraButtonBadge.SetActive(userDataManager.ExistNewPandoraPartsData());

		// パーツ制作未読バッチ
		CheckMCPartsBadgeCondition();

        // アイテム制作未読バッジ
        itemCreateButtonBadge.SetActive(false);

        // アイテム制作完了バッジ
        itemCreateCompleteBadge.SetActive(false);

        // 汎用タッチ押下伝達阻害オブジェクト
        touchInterrupter.SetActive(false);

		// 初期化FSM
		InitFSM();
	}

	protected override void Start()
	{
		base.Start();

		// BGM再生
		PlayBGM();

		// ボタンテキストの上書き設定
		var i = 0;
		// The position i is cast to MenuIndex. Entries beyond PandoraParts match no case, get an
		// empty string, and keep their existing text.
		foreach(var text in buttonTexts)
		{
			var str = string.Empty;
			switch((MenuIndex)i)
			{
				case MenuIndex.MCParts:
					str = "パーツ製作";
					break;
				case MenuIndex.ItemBook:
					str = "図鑑";
					break;
				case MenuIndex.ItemNormalCreate:
					str = "アイテム\n通常製作";
					break;
				case MenuIndex.ItemRapidCreate:
					str = "アイテム\n急速製作";
					break;
				case MenuIndex.PandoraParts:
					str = "パンドラ";
					break;
			}

			if(!string.IsNullOrEmpty(str))
			{
				text.text = str;
			}

			i++;
		}
	}

	protected override void Update()
	{
		base.Update();
		UpdateItemCreateBadgeInfo();
	}

	void InitFSM()
	{
		// Built after base.Awake, so fsm is still null during the base Awake and the base Update's
		// null check covers it.
		fsm = new FSMSystem(this);

		// 初期化
		HomeState homeState = new HomeState();
		EventState eventState = new EventState();
		// States are registered under GameState enum names, the same strings PlayState sends as
		// events.
		fsm.AddState(homeState, GameState.Home.ToString());
		fsm.AddState(eventState, GameState.Event.ToString());

		// Build must come before Play.
		fsm.Build();
		fsm.Play();
	}

	public void StartIconTween()
	{
		uiController.StartIconTween();
	}

	public void StopIconTween()
	{
		uiController.StopIconTween(false);
	}

	public void OnClickMenuButton(int btnIndex)
	{
		// Clicks are ignored unless the current state is HomeState, for example while the Event
		// state runs.
		var homeState = fsm.CurrentState as HomeState;
		if(homeState != null)
		{
			var index = (MenuIndex)btnIndex;

			SoundManager.Instance.PlaySE(SEIndex.ButtonPositive, false, false);

			switch(index)
			{
				// パーツ制作
				case MenuIndex.MCParts:
					// Passes the badge check as a callback so the badge can be refreshed by the UI
					// controller.
					uiController.OnClickCreateParts(CheckMCPartsBadgeCondition);
					break;
                // 図鑑
                case MenuIndex.ItemBook:
                    uiController.OnClickItemBook();
                    break;
				// アイテム通常制作
				case MenuIndex.ItemNormalCreate:
                    var userCreateData = UserDataManager.Instance.GetUserItemCreateData();
                    // With unchecked results, GetRange takes itemCreateUncheckedCount ids starting
                    // at uncheckedIndex. Example: index 2 and count 3 give entries 2, 3 and 4, and
                    // each is granted one unit.
                    if((userCreateData.createdItemIdList != null) && (itemCreateUncheckedCount > 0))
                    {
                        // 未確認の制作結果が残っている場合は、結果を受け取って表示する
                        var itemList = userCreateData.createdItemIdList.GetRange(userCreateData.uncheckedIndex, itemCreateUncheckedCount);

                        // アイテム所持数増加
                        for(var i = 0; i < itemList.Count; i++)
                        {
                            UserDataManager.Instance.UpdateUserItemAmount(itemList[i], 1);
                        }

                        // 制作履歴情報更新
                        if(userCreateData.createdCount == GameSettings.NORMAL_CREATE_AMOUNT)
                        {
                            // 制作が全て完了していたら初期化
                            UserDataManager.Instance.InitItemCreateData();
                        }
                        else
                        {
                            UserDataManager.Instance.UpdateItemCreateUncheckedIndex();
                        }

                        // 保存処理
                        UserDataManager.Instance.SaveUserData();

                        // 制作結果表示
                        uiController.ShowItemCreateResult(itemList, OnOpenNormalCreateResult);
                    }
                    else
                    {
                        // Passes no close callback here, unlike the rapid button and OnOpenResult.
                        uiController.OnClickCreateItemNormaly(CreateItemsNormaly, CreateItemsRapidly, null);
                    }
					break;
				// アイテム急速制作
				case MenuIndex.ItemRapidCreate:
                    uiController.OnClickCreateItemRapidly(CreateItemsNormaly, CreateItemsRapidly, OnCloseCreateItem);
					break;
				// パンドラ
				case MenuIndex.PandoraParts:
					uiController.OnClickPandora();
					break;
			}
		}
	}

	public void OnClickExitHome()
	{
		var homeState = fsm.CurrentState as HomeState;
		if(homeState != null)
		{
			SoundManager.Instance.PlaySE(SEIndex.ButtonPositive, false, false);
			ChangeScene(GameSettings.SCENE_NAME_MAIN_SCENE);
		}
	}

    public void OnClickOption()
    {
        var homeState = fsm.CurrentState as HomeState;
        if(homeState != null)
        {
            SoundManager.Instance.PlaySE(SEIndex.ButtonPositive, false, false);
            uiController.OnClickOption();
        }
    }

	void CheckMCPartsBadgeCondition()
	{
		var existBlueprint = UserDataManager.Instance.ExistNewBlueprint();
		// The past-event check runs only when a new blueprint exists, so the badge needs both.
		var existPastEventId = existBlueprint && UserDataManager.Instance.ExistPastEventId(GameSettings.EVENT_AREA1_CITY_EVENT);

		mcPartsButtonBadge.SetActive(existBlueprint && existPastEventId);
	}

	public void HidePandoraButtonBadge()
	{
		pandoraButtonBadge.SetActive(false);
	}

    void UpdateItemCreateBadgeInfo()
    {
        var itemCreateData = UserDataManager.Instance.GetUserItemCreateData();
        // Once creation data exists, exactly one badge shows: the progress badge while
        // createdCount differs from NORMAL_CREATE_AMOUNT, and the complete badge when they are
        // equal.
        if((itemCreateData.createdItemIdList != null) && (itemCreateData.createdItemIdList.Count > 0))
        {
            // 未確認制作数を取得
            itemCreateUncheckedCount = UserDataManager.Instance.GetUncheckedCreatedItemCount();

            itemCreateButtonBadge.SetActive(itemCreateData.createdCount != GameSettings.NORMAL_CREATE_AMOUNT);
            itemCreateCompleteBadge.SetActive(itemCreateData.createdCount == GameSettings.NORMAL_CREATE_AMOUNT);

            // アイテム製作ボタンのバッジ数値を更新する
            itemCreateBadgeValue.text = (itemCreateButtonBadge.activeInHierarchy ? itemCreateUncheckedCount.ToString() : string.Empty);
            // activeInHierarchy reflects the SetActive calls just above. The count text is
            // therefore empty whenever the progress badge is hidden, and the animation flag is on
            // only while not complete.
            itemNormalCreateAnimator.SetBool("start", !itemCreateCompleteBadge.activeInHierarchy);
        }
        else
        {
            // A zero count sends the normal-create click to the creation dialog rather than to
            // collecting results.
            itemCreateUncheckedCount = 0;

            itemCreateButtonBadge.SetActive(false);
            itemCreateCompleteBadge.SetActive(false);
            itemNormalCreateAnimator.SetBool("start", false);
        }
    }

    // 通常制作追加アイテム取得
    void CreateItemsNormaly()
    {
        var userCityItemList = UserDataManager.Instance.GetUserCityItemList();

        var rarityList = GetRarityList(userCityItemList);

        var total = GetTotalWeight(rarityList);

        CreateItems(false, userCityItemList, rarityList, total);
    }

    void OnOpenNormalCreateResult()
    {
        OnOpenResult(false);
    }

    // 急速制作追加アイテム取得
    void CreateItemsRapidly()
    {
        // Blocks touches from here until OnCloseCreateItem turns the blocker off.
        touchInterrupter.SetActive(true);

        var userCityItemList = UserDataManager.Instance.GetUserCityItemList();

        var rarityList = GetRarityList(userCityItemList);

        var total = GetTotalWeight(rarityList);

        var itemList = CreateItems(true, userCityItemList, rarityList, total);

        StartCoroutine(PlayRapidCreateEffect(itemList));
    }

    IEnumerator PlayRapidCreateEffect(List<int> itemList)
    {
        SoundManager.Instance.PlaySE(SEIndex.CreateItem, false, false);
        itemRapidCreateAnimator.SetBool("start", true);

        // The animation runs for this fixed wait before it is stopped and the results are shown.
        yield return new WaitForSeconds(.8125f);
        itemRapidCreateAnimator.SetBool("start", false);

        uiController.ShowItemCreateResult(itemList, OnOpenRapidCreateResult);
    }

    void OnOpenRapidCreateResult()
    {
        OnOpenResult(true);
    }

    // アイテムレア度リスト取得
    List<ItemRarity> GetRarityList(List<UserItemData> cityItemDataList)
    {
        // Collects at most three distinct rarities in first-seen order and skips Unknown. Example:
        // rarities A, A, Unknown, B, C, D give [A, B, C].
        var rarityList = new List<ItemRarity>();
        var count = 0;

        foreach(var item in cityItemDataList)
        {
            if(count == 3)
            {
                break;
            }

            if((item.rarity != ItemRarity.Unknown) && !rarityList.Contains(item.rarity))
            {
                rarityList.Add(item.rarity);
                count++;
            }
        }

        return rarityList;
    }

    // 重み付け比率取得
    int GetTotalWeight(List<ItemRarity> rarityList)
    {
        var total = 0;

        foreach(var rarity in rarityList)
        {
            // The weight table is indexed by each rarity's enum integer value.
            total += GameSettings.CREATE_ITEM_RARITY_WEIGHT[(int)rarity];
        }

        return total;
    }

    // 作成するアイテムを指定した個数分リストで取得
    List<int> CreateItems(bool isRapid, List<UserItemData> cityItemDataList, List<ItemRarity> rarityList, int total)
    {
        var list = new List<int>();
        var max = isRapid ? GameSettings.RAPID_CREATE_AMOUNT : GameSettings.NORMAL_CREATE_AMOUNT;

        for(var i = 0; i < max; i++)
        {
            // Random.Range with ints excludes the upper bound, so r falls in 1..total. Example:
            // weights 60, 30, 10 give a total of 100. If r is 75, the first weight 60 is less than
            // 75, so r becomes 15; the second weight 30 is at least 15, so the second rarity is
            // picked.
            var r = Random.Range(1, total + 1);

            for(var j = 0; j < rarityList.Count; j++)
            {
                var weight = GameSettings.CREATE_ITEM_RARITY_WEIGHT[(int)rarityList[j]];
                if(weight >= r)
                {
                    // Cannot be empty, because every rarity in rarityList was taken from this same
                    // list.
                    var rarityItems = cityItemDataList.Where(o => o.rarity == rarityList[j]).ToArray();

                    // 所持指定レア度内のアイテムからランダムで
                    var addItemId = rarityItems[Random.Range(0, rarityItems.Length)].itemId;

                    // 急速制作の場合は、この時にアイテムを付与しておく
                    if(isRapid)
                    {
                        UserDataManager.Instance.UpdateUserItemAmount(addItemId, 1);
                    }

                    list.Add(addItemId);

                    break;
                }
                else
                {
                    r -= weight;
                }
            }
        }

        // 通常制作の場合は、制作アイテムのIDリストを登録する
        if(!isRapid)
        {
            // Normal creation only records the ids here; the items are granted later, when the
            // normal-create button is clicked with unchecked results.
            UserDataManager.Instance.CreateNewItemCreateData(list);
        }

        // 制作素材アイテムを消費する
        UserDataManager.Instance.UpdateUserItemAmount(GameSettings.MONEY_ID, isRapid ? -GameSettings.RAPID_CREATE_COST : -GameSettings.NORMAL_CREATE_COST);

        // Saves after the money for either mode is deducted, so the new items, the stored list and
        // the cost are written together.
        UserDataManager.Instance.SaveUserData();

        return list;
    }

    /// <summary>
    /// Reopens the matching creation dialog after a result screen, this time with OnCloseCreateItem
    /// as the close callback.
    /// </summary>
    void OnOpenResult(bool isRapid)
    {
        if(!isRapid)
        {
            uiController.OnClickCreateItemNormaly(CreateItemsNormaly, CreateItemsRapidly, OnCloseCreateItem);
        }
        else
        {
            uiController.OnClickCreateItemRapidly(CreateItemsNormaly, CreateItemsRapidly, OnCloseCreateItem);
        }
    }

    void OnCloseCreateItem()
    {
        // Releases the touch blocker that CreateItemsRapidly turned on.
        touchInterrupter.SetActive(false);
    }
}
