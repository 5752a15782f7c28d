/*
 * Drives the ruin menu popup and the dig result popup that live on the same object.
 * ShowRuinMenuPopup fills in the name, level, dig progress, relic icons and charge/dig button
 * states from master and user data, then scales the panel in. While the ruin is not charged,
 * Update refreshes the remaining-time text every frame until the user data reports it charged.
 * Closing through Hide invokes either the dig callback with the owner tile or the close callback,
 * depending on whether the dig button was pressed. ShowRuinResultPopup fills the result group,
 * adds one of each dug relic to the user's items, saves, then opens the result panel. All four
 * open and close animations share one tween field, so any of them called while another is playing
 * returns without effect.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UniFramework.Generic;

public class RuinMenuPopupController : MonoBehaviour
{
	// ポップアップパネル
	public Transform panel;

	// 結果ポップアップパネル
	public Transform resultPanel;

	// ポップアップコントローラ
	public PopupController popupController;

	// UIコントローラ
	public GameUIController uiController;

	// 名前テキスト
	public Text ruinName;

	// 遺跡レベル項目
	public Text ruinLevelTitle;

	// 遺跡レベル
	public Text ruinLevel;

	// 発掘回数プログレスバー
	public Image digProgressBar;

	// 発掘回数テキスト
	public Text digProgressText;

	// 遺物項目
	public Text itemTitle;

	// 遺物画像
	public Image[] items;

	// 遺物画像空
	public Image[] emptyIcons;

	// 遺跡画像リスト
	public Sprite[] ruinImages;

	// 遺跡画像
	public Image ruinImage;

	// バッテリー充電ボタン失効状態
	public GameObject chargeButtonDisableObject;

	// 発掘ボタン失効状態
	public GameObject digDisableObject;

	// 発掘ボタン有効状態
	public GameObject digEnableObject;

	// 発掘可能までの残り時間テキスト
	public Text leftTimeText;

	// フル充電エフェクト
	public GameObject fullChargeEffect;

	// バッテリー充電ボタンテキスト
	public Text enableChargeButtonText;
	/// <summary>
	/// Both charge button texts, for the enabled and disabled button states, receive the same label
	/// in ShowRuinMenuPopup; the dig button pair below is handled the same way.
	/// </summary>
	public Text disableChargeButtonText;

	// 発掘ボタンテキスト
	public Text enableDigButtonText;
	public Text disableDigButtonText;

	// 結果UIグループ
	public RuinResultUIGroup resultGroup;

	// 遺跡ID
	private int ruinId;

	// トゥイーン情報
	private Tween tweener;

	// オーナーオブジェクト
	private BaseObjectTileController ownerObject;

	// 発掘開始コールバック
	private System.Action<BaseObjectTileController> onDig;

	// ポップアップ終了コールバック
	private System.Action onClose;

	// 結果ポップアップ終了コールバック
	private System.Action onCloseResult;

	// 発掘ボタン押下フラグ
	private bool dig;

	// 発掘可能日時
	private string digEnableTime;

	// フレーム毎に発掘可能までの残り時間を更新する
	private bool countLeftTime;

	// フォーマット
	private readonly string DIG_PROGRESS_FORMAT = "{0}/{1}";
	/// <summary>
	/// Wraps the MAX label in a rich-text color tag, which a Text component renders only when rich
	/// text is enabled on it.
	/// </summary>
	private readonly string RUIN_LEVEL_MAX_FORMAT = "<color=#ffc660>{0}</color>";
	private readonly string LEFT_TIME_FORMAT = "あと{0}";

	/// <summary>
	/// Runs every frame while countLeftTime is true; ShowRuinMenuPopup sets it for an uncharged
	/// ruin, and it is cleared by OnCharge, by Hide's start and by the charged branch of
	/// UpdateLeftTimeText.
	/// </summary>
	private void Update()
	{
		if (countLeftTime)
		{
			UpdateLeftTimeText();
		}
	}

	private void UpdateLeftTimeText()
	{
		// digEnableTime is only filled in the uncharged branch of ShowRuinMenuPopup, so until then
		// there is no time to count down from.
		if (string.IsNullOrEmpty(digEnableTime))
		{
			return;
		}

		// 発掘可能かどうか
		if (SingletonMonoBehaviour<UserDataManager>.Instance.GetWaitForDiggingFlag(ruinId))
		{
			// Once the ruin reads as charged, the countdown stops and the buttons switch to the
			// same layout OnCharge sets (charge disabled, dig enabled), and the full-charge effect
			// plays once.
			countLeftTime = false;

			leftTimeText.text = "充電完了";

			chargeButtonDisableObject.SetActive(true);
			digDisableObject.SetActive(false);
			digEnableObject.SetActive(true);

			// フル充電テキスト更新・エフェクト再生
			SetFullChargedText(true);
		}
		else
		{
			// Redrawn each frame with the time left until digEnableTime, as formatted by
			// GameCommon.
			leftTimeText.text = string.Format(LEFT_TIME_FORMAT, GameCommon.GetLeftTimeString(digEnableTime));
		}
	}

	/// <summary>
	/// 遺跡メニューポップアップ情報設定
	/// </summary>
	/// <param name="mapId">マップID</param>
	/// <param name="owner">オーナーになるマップオブジェクト（発掘後に削除するため）</param>
	/// <param name="onDigCallback">発掘開始アニメーション再生コールバック</param>
	/// <param name="onCloseCallback">ポップアップクローズコールバック</param>
	public void ShowRuinMenuPopup(int mapId, BaseObjectTileController owner, System.Action<BaseObjectTileController> onDigCallback, System.Action onCloseCallback)
	{
		// オーナー情報と発掘開始コールバックを保持
		ownerObject = owner;
		// The ruin id comes from the map and the owner's base object id; every later lookup in
		// this popup, including OnCharge and OnClickItem, uses it.
		ruinId = SingletonMonoBehaviour<MasterDataManager>.Instance.GetMapObjectSubId(mapId, ownerObject.ObjectBaseId);
		onDig = onDigCallback;
		onClose = onCloseCallback;

		// テキスト
		ruinName.text = SingletonMonoBehaviour<MasterDataManager>.Instance.GetRuinName(ruinId);
		ruinLevelTitle.text = "発掘LV";

		// 遺跡発掘レベル
		int level = SingletonMonoBehaviour<UserDataManager>.Instance.GetRuinLevel(ruinId);
		ruinLevel.text = level.ToString();

		// 遺跡発掘回数
		int diggedCount = SingletonMonoBehaviour<UserDataManager>.Instance.GetDigCount(ruinId);
		int destCount = 0;
		// Only levels 1 to 3 have a dig-count threshold; any other level leaves destCount at 0.
		switch (level)
		{
			case 1: destCount = GameSettings.RUIN_DIG_COUNT_TO_LEVELUP_1; break;
			case 2: destCount = GameSettings.RUIN_DIG_COUNT_TO_LEVELUP_2; break;
			case 3: destCount = GameSettings.RUIN_DIG_COUNT_TO_LEVELUP_3; break;
			default: break;
		}

		// At max level the bar is full and the count text is replaced by the MAX label.
		if (level == GameSettings.RUIN_MAX_LEVEL)
		{
			// レベルMAX
			digProgressText.text = string.Format(RUIN_LEVEL_MAX_FORMAT, "MAX");
			// プログレスバー最大
			digProgressBar.fillAmount = 1;
		}
		else
		{
			// A non-max level with no threshold would divide by zero below, so both counts are set
			// to the level-3 threshold; the text then reads N/N and fillAmount is 1. Otherwise,
			// for example, 4 digs against a threshold of 10 shows 4/10 and fillAmount 0.4.
			if (destCount == 0)
			{
				// プログレスバー表示用
				diggedCount = destCount = GameSettings.RUIN_DIG_COUNT_TO_LEVELUP_3;
			}
			digProgressText.text = string.Format(DIG_PROGRESS_FORMAT, diggedCount, destCount);
			digProgressBar.fillAmount = (float)diggedCount / (float)destCount;
		}

		// 遺物発掘レベル
		itemTitle.text = "遺物";
		// Every relic slot is reset to its empty icon first, so slots above the current level stay
		// empty; items and emptyIcons are indexed together and must be the same length.
		for (int i = 0; i < items.Length; i++)
		{
			items[i].gameObject.SetActive(false);
			emptyIcons[i].gameObject.SetActive(true);
		}
		int[] itemArray = SingletonMonoBehaviour<MasterDataManager>.Instance.GetRuinItemArray(ruinId);
		// One relic is revealed per level. For example, level 2 shows itemArray[0] and
		// itemArray[1]. The loop stops after three slots even when the level is higher.
		for (int i = 0; i < level; i++)
		{
			if (i == 3)
			{
				// バッテリーのデータを入れないため、最大は3
				break;
			}

			items[i].gameObject.SetActive(true);
			items[i].sprite = SingletonMonoBehaviour<MasterDataManager>.Instance.GetItemSprite(itemArray[i]);
			emptyIcons[i].gameObject.SetActive(false);
		}

		// 遺跡画像
		ruinImage.sprite = ruinImages[mapId - 1];

		// 発掘（バッテリー充電）
		chargeButtonDisableObject.SetActive(true);
		// All button states and the effect are reset before the charged or uncharged layout is
		// chosen, so nothing from a previously shown ruin stays visible.
		digDisableObject.SetActive(false);
		digEnableObject.SetActive(false);
		fullChargeEffect.SetActive(false);
		// An already charged ruin gets the completed text without replaying the effect. An
		// uncharged one starts the per-frame countdown and draws its first value immediately.
		if (SingletonMonoBehaviour<UserDataManager>.Instance.GetWaitForDiggingFlag(ruinId))
		{
			// 充電済み・発掘可能
			SetFullChargedText(false);

			digEnableObject.SetActive(true);
		}
		else
		{
			// 残り時間
			countLeftTime = true;
			digEnableTime = SingletonMonoBehaviour<UserDataManager>.Instance.GetDigTime(ruinId);
			UpdateLeftTimeText();

			digDisableObject.SetActive(true);
			chargeButtonDisableObject.SetActive(false);
		}

		// 発掘ボタンテキスト
		enableChargeButtonText.text = disableChargeButtonText.text = "すぐ充電";
		enableDigButtonText.text = disableDigButtonText.text = "発掘";

		// ポップアップ情報を表示する
		Show();
	}

	/// <summary>
	/// ポップアップを開く
	/// </summary>
	private void Show()
	{
		// 再生中の場合は中止する
		if (tweener != null && tweener.IsPlaying())
		{
			return;
		}

		// The root object is activated before the tween so it can run; the panel itself is
		// activated in OnStart.
		gameObject.SetActive(true);

		tweener =
			panel.DOScale(Vector2.one, 0.1f).
			SetEase(Ease.InCirc).
			OnStart(() =>
			{
				// dig is reset only here, when the menu opens, so Hide sees true only if the dig
				// button was pressed during this showing.
				dig = false;

				panel.gameObject.SetActive(true);
			}).
			OnComplete(() =>
			{
				// ポップアップ表示トゥイーン情報初期化
				InitTweener();
			});
	}

	/// <summary>
	/// ポップアップを隠す
	/// </summary>
	private void Hide()
	{
		// 再生中の場合は中止する
		if (tweener != null && tweener.IsPlaying())
		{
			return;
		}

		// The close button and the dig button share this close tween; its completion chooses
		// between the dig and close callbacks by the dig flag.
		tweener =
			panel.DOScale(Vector2.zero, 0.1f).
			SetEase(Ease.InCirc).
			OnStart(() =>
			{
				// 発掘アニメーションまでの間に処理を入れないよう、残り時間更新を止める。
				countLeftTime = false;
			}).
			OnComplete(() =>
			{
				// ポップアップ表示トゥイーン情報初期化
				InitTweener();

				panel.gameObject.SetActive(false);
				gameObject.SetActive(false);

				// 発掘開始
				if (dig)
				{
					if (onDig != null)
					{
						onDig(ownerObject);
					}
				}
				else
				{
					// 発掘終了
					if (onClose != null)
					{
						onClose();
					}
				}
			});
	}

	/// <summary>
	/// 結果ポップアップ情報表示
	/// </summary>
	/// <param name="itemIds">発掘した遺物IDリスト</param>
	/// <param name="newLevel">新しい遺跡発掘レベル（発掘レベルアップしている場合のみ）</param>
	/// <param name="onCloseCallback">結果ポップアップ閉じた時</param>
	public void ShowRuinResultPopup(List<int> itemIds, int newLevel, System.Action onCloseCallback)
	{
		// 結果ポップアップ終了コールバックを保持
		onCloseResult = onCloseCallback;

		// 結果UIグループの情報をクリア
		resultGroup.InitUI();

		// 結果UIに遺物情報を設定
		resultGroup.SetItemInfo(itemIds, newLevel);

		// 遺物情報を更新
		foreach (int itemId in itemIds)
		{
			// Each dug id adds one to the user's stock, so an id listed twice counts twice. This
			// runs after SetItemInfo, so its new-item check sees the stock from before this dig.
			SingletonMonoBehaviour<UserDataManager>.Instance.UpdateUserItemAmount(itemId, 1);
		}
		// userDataを保存
		SingletonMonoBehaviour<UserDataManager>.Instance.SaveUserData();

		// 結果ポップアップ情報を表示する
		ShowResult();
	}

	/// <summary>
	/// 結果ポップアップを開く
	/// </summary>
	private void ShowResult()
	{
		// 再生中の場合は中止する
		if (tweener != null && tweener.IsPlaying())
		{
			return;
		}

		// Uses the same tweener as the menu panel, so the result panel cannot open while the
		// menu's close tween is still playing.
		gameObject.SetActive(true);

		tweener =
			resultPanel.DOScale(Vector2.one, 0.1f).
			SetEase(Ease.InCirc).
			OnStart(() =>
			{
				resultPanel.gameObject.SetActive(true);
			}).
			OnComplete(() =>
			{
				// ポップアップ表示トゥイーン情報初期化
				InitTweener();
			});
	}

	/// <summary>
	/// 結果ポップアップを隠す
	/// </summary>
	private void HideResult()
	{
		// 再生中の場合は中止する
		if (tweener != null && tweener.IsPlaying())
		{
			return;
		}

		tweener =
			resultPanel.DOScale(Vector2.zero, 0.1f).
			SetEase(Ease.InCirc).
			OnComplete(() =>
			{
				// ポップアップ表示トゥイーン情報初期化
				InitTweener();

				// The result callback runs before the panel and the root object are deactivated.
				if (onCloseResult != null)
				{
					onCloseResult();
				}

				resultPanel.gameObject.SetActive(false);
				gameObject.SetActive(false);
			});
	}

	/// <summary>
	/// ポップアップ表示トゥイーン情報初期化
	/// </summary>
	private void InitTweener()
	{
		// Called from every completion handler to clear the shared tween, so the next open or
		// close starts from a null field.
		tweener.Kill();
		tweener = null;
	}

	/// <summary>
	/// 充電
	/// </summary>
	private void OnCharge()
	{
		// 既に充電されている場合は中止する
		if (SingletonMonoBehaviour<UserDataManager>.Instance.GetWaitForDiggingFlag(ruinId))
		{
			// 充電済みポップアップを表示する
			popupController.ShowCommonReportPopup(CommonMessageType.AlreadyCharged);
			return;
		}
		// バッテリーがない場合は中止する
		if (SingletonMonoBehaviour<UserDataManager>.Instance.GetItemAmount(GameSettings.BATTERY_PACK_ID) <= 0)
		{
			// バッテリー不足ポップアップを表示する
			popupController.ShowCommonReportPopup(CommonMessageType.LackOfBatteryPack);
			return;
		}

		// バッテリー情報を更新
		SingletonMonoBehaviour<UserDataManager>.Instance.UpdateUserItemAmount(GameSettings.BATTERY_PACK_ID, -1);
		// 遺跡充電フラグ情報を更新
		SingletonMonoBehaviour<UserDataManager>.Instance.UpdateWaitForDiggingFlag(ruinId, true);
		// userDataを保存
		SingletonMonoBehaviour<UserDataManager>.Instance.SaveUserData();

		// The ruin is now charged, so the countdown stops and the buttons take the same charged
		// layout used by UpdateLeftTimeText.
		countLeftTime = false;
		SetFullChargedText(true);

		chargeButtonDisableObject.SetActive(true);
		digDisableObject.SetActive(false);
		digEnableObject.SetActive(true);
	}

	// フル充電テキスト更新
	private void SetFullChargedText(bool playEffect)
	{
		leftTimeText.text = "充電完了";
		// フル充電エフェクト開始
		if (playEffect)
		{
			// The effect runs as a coroutine on this component, so it plays only while this object
			// is active.
			StartCoroutine(PlayFullChargeEffect());
		}
	}

	// フル充電エフェクト
	private IEnumerator PlayFullChargeEffect()
	{
		// 効果音再生
		SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SEIndex.ChargeBattery2);

		fullChargeEffect.SetActive(true);
		// The effect stays visible for one second of scaled time before it is hidden.
		yield return new WaitForSeconds(1f);
		fullChargeEffect.SetActive(false);
	}

	/// <summary>
	/// 閉じるボタンタップ時
	/// </summary>
	/// <param name="isMenu">メニュー画面を閉じるなら true / 結果画面を閉じるなら false</param>
	public void OnClickClose(bool isMenu)
	{
		// 効果音再生
		SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SEIndex.ButtonNegative);

		// isMenu picks which panel closes; both paths go through the same tween guard.
		if (isMenu)
		{
			Hide();
		}
		else
		{
			HideResult();
		}
	}

	/// <summary>
	/// 発掘ボタンタップ時
	/// </summary>
	public void OnClickDig()
	{
		// 効果音再生
		SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SEIndex.ButtonPositive);

		// Setting the flag before Hide makes Hide's completion run the dig callback instead of the
		// close callback.
		dig = true;

		Hide();
	}

	/// <summary>
	/// 充電ボタンタップ時
	/// </summary>
	public void OnClickFullCharge()
	{
		// 効果音再生
		SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SEIndex.ButtonPositive);

		// OnCharge is passed as the callback, so the battery is spent only if the dig-charge popup
		// invokes it.
		uiController.ShowDigChargePopup(OnCharge);
	}

	/// <summary>
	/// 遺物タップ時
	/// </summary>
	/// <param name="buttonIndex">引数として渡されたボタンのインデックス（遺物発掘レベル1〜3のみ）</param>
	public void OnClickItem(int buttonIndex)
	{
		// 効果音再生
		SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SEIndex.ButtonPositive);

		// buttonIndex indexes the ruin's relic array directly, in the same slot order that
		// ShowRuinMenuPopup fills.
		int[] itemArray = SingletonMonoBehaviour<MasterDataManager>.Instance.GetRuinItemArray(ruinId);

		// 遺物詳細ポップアップを開く
		popupController.ShowItemDetailPopup(itemArray[buttonIndex]);
	}
}
