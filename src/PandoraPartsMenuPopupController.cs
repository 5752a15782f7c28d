/*
 * Opens and closes a popup panel by scaling it with DOTween, and routes a tap on any parts entry
 * to an item detail popup. ShowPandoraPartsMenuPopup binds the entries, sets the event parts
 * object's visibility from the user's past event IDs, then scales the panel up; OnClickClose plays
 * a sound and scales it down. Both directions share panelTween, so a request made while a scale is
 * playing is dropped.
 */
using UnityEngine;
using DG.Tweening;
using UniFramework.Generic;

public class PandoraPartsMenuPopupController : MonoBehaviour
{
	public Transform panel;
	public GameObject eventPartsObject;
	public PandoraPartsInfoController[] partsInfoArray;

	// UIコントローラ
	public HomeUIController uiController;

	// ポップアップコントローラ
	public PopupController popupController;

	// ポップアップ表示トゥイーン情報
	private Tweener panelTween;

	// パンドラパーツメニューポップアップ情報設定
	public void ShowPandoraPartsMenuPopup()
	{
		foreach (PandoraPartsInfoController info in partsInfoArray)
		{
			info.SetInfo(OnClickPartsInfo);
		}

		// イベントパーツ：過去イベントIDに「9991」が含まれているか
		eventPartsObject.SetActive(SingletonMonoBehaviour<UserDataManager>.Instance.ExistPastEventId(9991));

		ShowPanel();
	}

	/// <summary>
	/// ポップアップパネルを開く
	/// </summary>
	private void ShowPanel()
	{
		// 再生中の場合は中止する
		if (panelTween != null && panelTween.IsPlaying())
		{
			// The request is dropped, not queued, so a close tapped while the panel is still
			// opening has no effect.
			return;
		}

		panelTween =
			panel.DOScale(Vector2.one, 0.1f).
			SetEase(Ease.InCirc).
			OnStart(() =>
			{
				// These objects are activated when the tween starts, so a hidden popup shows while
				// it grows.
				gameObject.SetActive(true);
				panel.gameObject.SetActive(true);
			}).
			OnComplete(() =>
			{
				// ポップアップ表示トゥイーン情報初期化
				InitPanelTween();
				// パンドラボタンのバッジを非表示にする
				uiController.HidePandoraButtonBadge();
			});
	}

	/// <summary>
	/// ポップアップパネルを隠す
	/// </summary>
	private void HidePanel()
	{
		// 再生中の場合は中止する
		if (panelTween != null && panelTween.IsPlaying())
		{
			return;
		}

		panelTween =
			panel.DOScale(Vector2.zero, 0.1f).
			SetEase(Ease.InCirc).
			OnComplete(() =>
			{
				// ポップアップ表示トゥイーン情報初期化
				InitPanelTween();

				panel.gameObject.SetActive(false);
				gameObject.SetActive(false);
			});
	}

	/// <summary>
	/// ポップアップ表示トゥイーン情報初期化
	/// </summary>
	private void InitPanelTween()
	{
		panelTween.Kill();
		// Clearing the field lets the next show or hide get past the playing check.
		panelTween = null;
	}

	/// <summary>
	/// 閉じるボタンタップ時
	/// </summary>
	public void OnClickClose()
	{
		// 効果音再生
		SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SEIndex.ButtonNegative);

		HidePanel();
	}

	// パーツ表示ボタンタップ
	private void OnClickPartsInfo(int partsId)
	{
		popupController.ShowItemDetailPopup(partsId);
	}
}
