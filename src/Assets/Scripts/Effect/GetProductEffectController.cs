/*
 * Animates the effect object 25 local units up over 0.2 seconds on enable; disabling kills the
 * tween and moves the object back to its local origin.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class GetProductEffectController : MonoBehaviour
{
	public GameObject effectObject;
	public Image itemIcon;

	private Tween tweener;

	private void OnEnable()
	{
		// Keeps a tween that is still playing instead of starting a second one.
		if (tweener != null && tweener.IsPlaying())
		{
			return;
		}

		tweener = effectObject.transform.DOLocalMoveY(25.0f, 0.2f).SetEase(Ease.Linear);
	}

	private void OnDisable()
	{
		InitTweener();
		effectObject.transform.localPosition = Vector3.zero;
	}

	private void InitTweener()
	{
		tweener.Kill();
		tweener = null;
	}

	public void SetItemSprite(Sprite sprite)
	{
		itemIcon.sprite = sprite;
	}
}
