/*
 * Runs the in-game behaviour of a map tile that can hold an object: it switches on-tile effects
 * and icons on and off, and runs rubble transformation actions. DoSingleAction and
 * DoConnectedAction read the object's kind and rubble data from MasterDataManager and update map
 * data through tileMapManager. They then pass the tile position and a completion callback to the
 * action controller registered for the rubble id. When the action ends, EndAction refreshes or
 * erases the object sprite and decides whether to hide the effect, while EndConnectedAction only
 * registers the tile for saving.
 */
using UnityEngine;
using UnityEngine.UI;
using UniFramework.Generic;

public class GameObjectTileController : BaseObjectTileController
{
	/// <summary>リビルトしたオブジェクトのアイコンオブジェクト</summary>
	public GameObject rebirthObjectIconObject;
	/// <summary>リビルトしたオブジェクトのアイコン</summary>
	public Image rebirthObjectIcon;
	/// <summary>爆弾ターゲットオブジェクト</summary>
	public GameObject bombTargetObject;
	/// <summary>爆弾ターゲットアイコン</summary>
	public Image bombTargetIcon;
	/// <summary>アクション可能エフェクト</summary>
	public ActionEnableAnimationController actionEnableEffect;
	/// <summary>爆弾ターゲットエフェクト</summary>
	public ActionEnableAnimationController bombTargetEffect;
	/// <summary>点滅エフェクトオブジェクト</summary>
	public GameObject blinkEffect;

	/// <summary>
	/// アクション可能演出を開始する
	/// </summary>
	public override void SetActionEnableEffect()
	{
		// With no effect assigned the base call is skipped too, so base bookkeeping only happens
		// for tiles that actually have the effect.
		if (actionEnableEffect == null) return;
		base.SetActionEnableEffect();

		// アニメーション開始
		actionEnableEffect.startAnim = true;

		// キャンセルエフェクト削除処理用のリストにも追加する
		if (tileMapManager.cleanableObjectList.Contains(actionEnableEffect) == false)
		{
			// The Contains check keeps the shared list free of duplicates when the effect is
			// started again on a tile whose effect is already running.
			tileMapManager.cleanableObjectList.Add(actionEnableEffect);
		}
	}

	/// <summary>
	/// アクション可能演出を非表示にする
	/// </summary>
	public override void HideActionEnableEffect()
	{
		if (actionEnableEffect == null) return;
		base.HideActionEnableEffect();

		// Stopping the animation and removing it from the shared list are done together, so the
		// list only holds effects that are still running.
		actionEnableEffect.startAnim = false;

		if (tileMapManager.cleanableObjectList.Contains(actionEnableEffect))
		{
			tileMapManager.cleanableObjectList.Remove(actionEnableEffect);
		}
	}

	/// <summary>
	/// タイルが持つオブジェクトに応じて変形アクションを実行
	/// </summary>
	/// <param name="withBomb">爆弾による変形フラグ</param>
	/// <param name="lastBombTarget">爆弾による最後のターゲットフラグ</param>
	public override void DoSingleAction(bool withBomb = false, bool lastBombTarget = false)
	{
		base.DoSingleAction(withBomb, lastBombTarget);

		// Only Rubble objects react; None and any other kind fall through without an action and
		// without updating map data.
		MapObjectKind objectKind = SingletonMonoBehaviour<MasterDataManager>.Instance.GetMapObjectKind(tileMapManager.GetMapId(), this.ObjectId);
		switch (objectKind)
		{
			case MapObjectKind.Rubble:
				RubbleData rubbleData = SingletonMonoBehaviour<MasterDataManager>.Instance.GetRubbleData(tileMapManager.GetMapId(), this.ObjectId);

				if (rubbleData != null)
				{
					// In a bomb chain every target except the last defers saving (false), so the
					// map is saved immediately only once; a plain tap saves at once.
					if (withBomb)
					{
						if (lastBombTarget == false)
						{
							UpdateMapData(false);
						}
						else
						{
							UpdateMapData();
						}
					}
					else
					{
						UpdateMapData();
					}
					// The bomb flag is passed as the connected flag, and EndAction is the callback
					// that finishes this tile.
					DoActionByType(rubbleData, withBomb, EndAction);
				}
				else
				{
					Debug.Log("Rubble Data is NULL. Map ID = " + tileMapManager.GetMapId() + ", Object ID = " + this.ObjectId);
				}
				break;
			// Nothing to transform, so no action is started and EndAction is not called.
			case MapObjectKind.None:

				break;
		}
	}

	/// <summary>
	/// 連結先としてアニメーションを実行
	/// </summary>
	public override void DoConnectedAction()
	{
		base.DoConnectedAction();

		MapObjectKind objectKind = SingletonMonoBehaviour<MasterDataManager>.Instance.GetMapObjectKind(tileMapManager.GetMapId(), this.ObjectId);
		switch (objectKind)
		{
			case MapObjectKind.Rubble:
				RubbleData obstacleData = SingletonMonoBehaviour<MasterDataManager>.Instance.GetRubbleData(tileMapManager.GetMapId(), this.ObjectId);
				if (obstacleData != null)
				{
					// A connected tile never saves immediately; instead EndConnectedAction queues
					// it in the saved tile list.
					UpdateMapData(false);
					DoActionByType(obstacleData, true, EndConnectedAction);
				}
				else
				{
					Debug.Log("Rubble Data is NULL. Map ID = " + tileMapManager.GetMapId() + ", Object ID = " + this.ObjectId);
				}
				break;
			case MapObjectKind.None:

				break;
		}
	}

	/// <summary>
	/// 各々のオブジェクトの種類変化アクションを実行する
	/// </summary>
	/// <param name="data">瓦礫データ</param>
	/// <param name="connected">連結先フラグ</param>
	/// <param name="callback">アクション完了時のコールバック</param>
	private void DoActionByType(RubbleData data, bool connected, System.Action callback)
	{
		// タイプに応じたアクションを実行
		BaseActionController actionController = SingletonMonoBehaviour<MasterDataManager>.Instance.GetActionByType(data.id);
		// When no controller is registered for the rubble id nothing runs, and the callback, and
		// so EndAction or EndConnectedAction, is never invoked.
		if (actionController != null)
		{
			// アクション開始
			actionController.DoAction(this.transform.position, callback, connected);
		}
	}

	/// <summary>
	/// 種類変化アクション完了時
	/// </summary>
	public override void EndAction()
	{
		base.EndAction();
		// ObjectId is read again here after the action, so a positive id shows that object's
		// sprite, and zero or below means the object is gone and is erased.
		if (ObjectId > 0)
		{
			objectCon.SetObjectStatus(this.ObjectId, SingletonMonoBehaviour<MasterDataManager>.Instance.GetObjectTileSprite(tileMapManager.GetMapId(), this.ObjectId), this.ObjectRotationZ);
		}
		else
		{
			// オブジェクトを除去する
			objectCon.EraseObject();
			tileMapManager.SetObjectBaseActiveCondition(this, false);
		}

		// Breakable tiles go on to check their next tile type and keep their effect; other tiles
		// hide it, unless they are connected and ForceSkip returns true for this tile.
		if (tileType == TileType.Breakable)
		{
			CheckNextTileType(false);
		}
		else
		{
			if (IsObjectConnected())
			{
				if (!tileMapManager.ForceSkip(this))
				{
					HideActionEnableEffect();
				}
			}
			else
			{
				HideActionEnableEffect();
			}
		}
	}

	/// <summary>
	/// 連結先操作完了時
	/// </summary>
	private void EndConnectedAction()
	{
		// Saving of connected tiles is left to tileMapManager, which collects them here.
		tileMapManager.SetSavedTileList(this);
	}

	/// <summary>
	/// マップデータの更新
	/// </summary>
	private void UpdateMapData(bool saveImmediately = true)
	{
		tileMapManager.UpdateMapDataAfterAction(this, saveImmediately);
	}

	/// <summary>
	/// リビルトオブジェクトエネイブルアイコンを表示
	/// </summary>
	/// <param name="itemImage">アイテム画像</param>
	public override void ShowRebirthObjectEnableIcon(Sprite itemImage)
	{
		base.ShowRebirthObjectEnableIcon(itemImage);

		rebirthObjectIconObject.SetActive(true);
		// A null sprite leaves the previous icon image in place and only shows the icon object.
		if (itemImage != null)
		{
			rebirthObjectIcon.sprite = itemImage;
		}
	}

	/// <summary>
	/// リビルトオブジェクトエネイブルアイコンを非表示
	/// </summary>
	public override void HideRebirthObjectEnableIcon()
	{
		base.HideRebirthObjectEnableIcon();

		rebirthObjectIconObject.SetActive(false);
	}

	/// <summary>
	/// 爆弾ターゲットアイコンを表示
	/// </summary>
	public override void ShowBombTargetIcon(Sprite bombImage)
	{
		base.ShowBombTargetIcon(bombImage);

		bombTargetIcon.sprite = bombImage;
		bombTargetObject.SetActive(true);

		// エフェクトも開始
		bombTargetEffect.startAnim = true;

		// キャンセルエフェクトも削除処理用リストに追加する
		if (tileMapManager.bombTargetObjectList.Contains(bombTargetEffect) == false)
		{
			// As with the action effect, the Contains check keeps each bomb effect in the list at
			// most once.
			tileMapManager.bombTargetObjectList.Add(bombTargetEffect);
		}
	}

	/// <summary>
	/// 爆弾ターゲットアイコンを非表示
	/// </summary>
	public override void HideBombTargetIcon()
	{
		base.HideBombTargetIcon();

		// エフェクト終了
		bombTargetEffect.startAnim = false;
		if (tileMapManager.bombTargetObjectList.Contains(bombTargetEffect))
		{
			tileMapManager.bombTargetObjectList.Remove(bombTargetEffect);
		}

		// 非表示に設定
		bombTargetObject.SetActive(false);
		// Clearing the sprite makes GetBombTargetIconVisibility return false even if the object is
		// later activated by something else.
		bombTargetIcon.sprite = null;
	}

	/// <summary>
	/// 爆弾ターゲットアイコンの可視性を取得する
	/// </summary>
	/// <returns>可視性について(true: 可視、false: 不可視)</returns>
	public override bool GetBombTargetIconVisibility()
	{
		// Both a sprite and an active hierarchy are required; activeInHierarchy is also false
		// while any parent is inactive.
		if (bombTargetIcon.sprite == null) return false;
		return bombTargetObject.activeInHierarchy;
	}

	/// <summary>
	/// 点滅エフェクトのコントロールを行う
	/// </summary>
	public override void ControlBlinkEffect()
	{
		base.ControlBlinkEffect();
		// The toggle reads activeInHierarchy, so if a parent is inactive the effect is switched on
		// rather than off.
		blinkEffect.SetActive(!blinkEffect.activeInHierarchy);
	}

	/// <summary>
	/// 点滅エフェクトの可視性を設定する
	/// </summary>
	/// <param name="visibility">可視性について(true: 可視、false: 不可視)</param>
	public override void SetBlinkEffectVisibility(bool visibility)
	{
		base.SetBlinkEffectVisibility(visibility);

		blinkEffect.SetActive(visibility);
	}

	/// <summary>
	/// 障害物出現装飾の呼び出しを行う
	/// </summary>
	public override void InvokeAppearDecoration()
	{
		// 表示中なら反応させない
		if (objectBaseCon.gameObject.activeInHierarchy) return;

		// After the base call, AppearDecoration is scheduled by its string name with the
		// GameSettings.DECORATION_OBJECT_BASE_DELAY delay, so renaming that method stops the call
		// without a compile error.
		base.InvokeAppearDecoration();

		// 見た目だけ５秒遅らせて出現させる
		Invoke("AppearDecoration", GameSettings.DECORATION_OBJECT_BASE_DELAY);
	}

	/// <summary>
	/// 障害物出現装飾を行う
	/// </summary>
	private void AppearDecoration()
	{
		// CancelInvoke with no argument drops every pending Invoke on this component, so repeated
		// scheduling cannot make the decoration appear twice.
		CancelInvoke();
		ActivateSelfAndSub();
	}
}
