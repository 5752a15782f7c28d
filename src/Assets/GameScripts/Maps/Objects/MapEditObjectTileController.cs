/*
 * Shows map-editor overlays on an object tile: a single tinted statusImage, a valueText label and
 * a ground image. Each Set…Color method recolors the same statusImage and shows or hides it, so
 * whichever coloring call runs last decides what the tile displays. Most methods return early when
 * statusImage is unassigned, which also skips the base call; the text and ground methods do not
 * check.
 */
using UnityEngine;
using UnityEngine.UI;

public class MapEditObjectTileController : BaseObjectTileController
{
	/// <summary>状態を示すイメージ</summary>
	public Image statusImage;
	/// <summary>下地イメージ</summary>
	public GameObject groundImage;
	/// <summary>値テキスト</summary>
	public Text valueText;

	/// <summary>
	/// 状態を示すイメージを表示させる
	/// </summary>
	public override void ShowStatusImage()
	{
		// Returning before the base call means the base logic only runs for tiles that have a
		// status image.
		if (statusImage == null) return;

		base.ShowStatusImage();
		statusImage.gameObject.SetActive(true);
	}

	/// <summary>
	/// 状態を示すイメージを非表示にする
	/// </summary>
	public override void HideStatusImage()
	{
		if (statusImage == null) return;

		base.HideStatusImage();
		statusImage.gameObject.SetActive(false);
	}

	/// <summary>
	/// オブジェクト連結色を設定する
	/// </summary>
	public override void SetObjectConnectedColor()
	{
		if (statusImage == null) return;

		base.SetObjectConnectedColor();

		// 連結関係に応じた色変化
		if (objectConnectionType != ConnectionType.None)
		{
			// Each owner of a connected group gets a random color at 40% opacity, so neighbouring
			// groups are told apart only by chance.
			if (objectConnectionType == ConnectionType.Owner)
			{
				// ランダムで色を設定する
				float r = UnityEngine.Random.Range(0.0f, 1.0f);
				float g = UnityEngine.Random.Range(0.0f, 1.0f);
				float b = UnityEngine.Random.Range(0.0f, 1.0f);
				statusImage.color = new Color(r, g, b, 0.4f);
			}
			else if (objectConnectionType == ConnectionType.Sub)
			{
				// 連結元と同じ色を設定する
				MapEditObjectTileController ownerTile = tileMapManager.GetObjectTileController(objectOwnerGridNo, objectOwnerColumnNo) as MapEditObjectTileController;
				// The sub tile copies the color its owner tile currently has, so the owner must
				// already have been colored; a tile that is not a MapEditObjectTileController
				// gives null here.
				statusImage.color = ownerTile.statusImage.color;
			}
			// The split id is written only for connected tiles; tiles without a connection keep
			// whatever text they had.
			ShowStatusImage();

			// 分割IDを表示する
			valueText.text = string.Empty + this.splitMapId;
		}
		else
		{
			HideStatusImage();
		}
	}

	/// <summary>
	/// オブジェクト下地連結色を設定する
	/// </summary>
	public override void SetObjectBaseConnectedColor()
	{
		if (statusImage == null) return;

		base.SetObjectBaseConnectedColor();

		// 連結関係に応じた色変化
		if (objectBaseConnectionType != ConnectionType.None)
		{
			// Same scheme as object connections, but no split id text is written for base
			// connections.
			if (objectBaseConnectionType == ConnectionType.Owner)
			{
				// ランダムで色を設定する
				float r = UnityEngine.Random.Range(0.0f, 1.0f);
				float g = UnityEngine.Random.Range(0.0f, 1.0f);
				float b = UnityEngine.Random.Range(0.0f, 1.0f);
				statusImage.color = new Color(r, g, b, 0.4f);
			}
			else if (objectBaseConnectionType == ConnectionType.Sub)
			{
				// 連結元と同じ色を設定する
				MapEditObjectTileController ownerTile = tileMapManager.GetObjectTileController(objectBaseOwnerGridNo, objectBaseOwnerColumnNo) as MapEditObjectTileController;
				statusImage.color = ownerTile.statusImage.color;
			}
			ShowStatusImage();
		}
		else
		{
			HideStatusImage();
		}
	}

	/// <summary>
	/// 進入禁止色を設定する
	/// </summary>
	public override void SetNoEntryColor()
	{
		if (statusImage == null) return;

		base.SetNoEntryColor();

		// 進入禁止か
		if (this.tileType == TileType.NoEntry)
		{
			// No-entry tiles are marked half-transparent red; any other type hides the overlay,
			// clearing an earlier coloring.
			statusImage.color = new Color(1.0f, 0.0f, 0.0f, 0.5f);
			ShowStatusImage();
		}
		else
		{
			HideStatusImage();
		}
	}

	/// <summary>
	/// スタートポイント色を設定する
	/// </summary>
	public override void SetStartPointColor()
	{
		if (statusImage == null) return;

		base.SetStartPointColor();

		// スタートポイントか
		if (tileType == TileType.StartPoint)
		{
			// Start points are marked half-transparent green.
			statusImage.color = new Color(0.0f, 1.0f, 0.0f, 0.5f);
			ShowStatusImage();
		}
		else
		{
			HideStatusImage();
		}
	}

	/// <summary>
	/// 高さ色を設定する
	/// </summary>
	public override void SetHeightColor()
	{
		if (statusImage == null) return;

		base.SetHeightColor();

		// 高さは標準か
		if (height > 0)
		{
			// Any height above zero is marked half-transparent blue; zero or a negative height
			// hides the overlay.
			statusImage.color = new Color(0.0f, 0.0f, 1.0f, 0.5f);
			ShowStatusImage();
		}
		else
		{
			HideStatusImage();
		}
	}

	/// <summary>
	/// 分割ID用テキストを設定する
	/// </summary>
	/// <param name="subId">分割ID</param>
	public override void SetSubIdText(int subId)
	{
		base.SetSubIdText(subId);

		// A fully transparent white tint keeps the overlay object active while making the image
		// invisible, so only the text shows.
		statusImage.gameObject.SetActive(true);
		statusImage.color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
		valueText.text = string.Empty + subId;
	}

	/// <summary>
	/// 座標用テキストを設定する
	/// </summary>
	/// <param name="positionString">座標用文字列</param>
	public override void SetPositionText(string positionString)
	{
		base.SetPositionText(positionString);

		// Same transparent overlay as for the split id, with the position string as the label.
		statusImage.gameObject.SetActive(true);
		statusImage.color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
		valueText.text = positionString;
	}

	/// <summary>
	/// 分割ID用テキストを非表示にする
	/// </summary>
	public override void HideSubIdText()
	{
		base.HideSubIdText();

		// Only the overlay object is hidden; valueText keeps its last string.
		statusImage.gameObject.SetActive(false);
	}

	/// <summary>
	/// 地面イメージの表示非表示の設定を行う
	/// </summary>
	/// <param name="visible">可視性(true : 可視, false : 不可視)</param>
	public override void SetGroundImageVisibility(bool visible)
	{
		base.SetGroundImageVisibility(visible);

		// Ground image visibility is separate from the status overlay and is never changed by the
		// coloring methods.
		groundImage.SetActive(visible);
	}
}
