using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// オブジェクトを制御する基礎
/// </summary>
public class ObjectBaseController : MonoBehaviour
{
	/// <summary>オブジェクトのID</summary>
	private int objectId = 0;
	/// <summary>Z軸回転値</summary>
	private float rotationZ = 0;

	/// <summary>オブジェクトのイメージ</summary>
	private Image objectImage;

	public int ObjectId { get { return objectId; } }

	public float RotationZ { get { return rotationZ; } }

	public Image ObjectImage { get { return objectImage; } }

	/// <summary>
	/// objectImage is assigned only here, so the setters need Awake to have run. The object starts
	/// hidden until a status with a sprite is set.
	/// </summary>
	private void Awake()
	{
		objectImage = GetComponent<Image>();
		gameObject.SetActive(false);
	}

	/// <summary>
	/// オブジェクトのステータスを設定する
	/// </summary>
	/// <param name="selectedObjectId">オブジェクトのID</param>
	/// <param name="newSprite">オブジェクトの画像</param>
	/// <param name="rotationZValue">Z軸回転値</param>
	public void SetObjectBaseStatus(int selectedObjectId, Sprite newSprite, float rotationZValue)
	{
		objectId = selectedObjectId;
		objectImage.sprite = newSprite;
		rotationZ = rotationZValue;
		// The rotation goes on the Image's own transform, which is this GameObject's transform.
		objectImage.transform.localRotation = Quaternion.Euler(0, 0, rotationZValue);

		// 状態が変化したため可視性を改めて判定させる
		SetVisibility(objectImage.sprite != null);
	}

	/// <summary>
	/// オブジェクトを消去する
	/// </summary>
	public void EraseObjectBase()
	{
		// Id 0 with a null sprite is the empty state. Activate keeps an erased object hidden.
		objectId = 0;
		objectImage.sprite = null;
		rotationZ = 0;
		objectImage.transform.localRotation = Quaternion.Euler(Vector3.zero);
		SetVisibility(false);
	}

	/// <summary>
	/// 可視性の変更
	/// </summary>
	/// <param name="visibility">可視性(true : 可視, false : 不可視)</param>
	private void SetVisibility(bool visibility)
	{
		gameObject.SetActive(visibility);
	}

	/// <summary>
	/// オブジェクトを起動させる
	/// </summary>
	public void Activate()
	{
		// NOTE: 画像が存在する場合は起動させる
		SetVisibility(objectImage.sprite != null);
	}

	/// <summary>
	/// オブジェクトを停止させる
	/// </summary>
	public void Inactivate()
	{
		// The sprite is kept, so a later Activate shows the object again.
		SetVisibility(false);
	}
}
