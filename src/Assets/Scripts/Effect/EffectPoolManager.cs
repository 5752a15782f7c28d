/*
 * Loads a pool prefab from Resources, creates it under a given parent and then takes named effect
 * prefabs from that pool at 2D positions. Each spawned effect gets z forced to 0 and unit scale,
 * and it goes back to the pool either right away or after a delay. InitGameEffectPool has to run
 * first, because every spawn and despawn method uses gameEffectPool with no null check. Treasure
 * and vending machine effects are spawned without a timer; the caller keeps the returned Transform
 * and passes it back later, so an Animator bool can start a closing animation before the delayed
 * despawn.
 */
using PathologicalGames;
using UnityEngine;
using UniFramework.Generic;

// PathologicalGames.PoolManager使用
public class EffectPoolManager : SingletonMonoBehaviour<EffectPoolManager>
{
	// ゲームエフェクトプールリスト
	private SpawnPool gameEffectPool;

	// アセットバンドルパス
	private readonly string GAME_EFFECT_POOL_PATH = "Prefabs/EffectPoolSystem/GameEffectPool";

	// ゲームエフェクトの名前
	private readonly string EFFECT_NAME_BREAK = "BreakEffect";
	/// <summary>
	/// Each of these strings is passed to SpawnPool.Spawn as the prefab name, so it has to match a
	/// prefab held by the pool.
	/// </summary>
	private readonly string EFFECT_NAME_FIX = "FixEffect";
	private readonly string EFFECT_NAME_FROZEN = "MeltIceEffect";
	private readonly string EFFECT_NAME_MAGMA = "MeltEffect";
	private readonly string EFFECT_NAME_GET_PRODUCT = "GetProductItemEffect";
	private readonly string EFFECT_NAME_TREASURE = "TreasureEffect";
	private readonly string EFFECT_NAME_VENDING_MACHINE = "VendingMachineEffect";
	private readonly string EFFECT_NAME_EMERGENCE_STAND_BY = "EmergenceLightEffect";
	private readonly string EFFECT_NAME_EMERGENCE = "EmergenceEffect";
	private readonly string EFFECT_NAME_OBJECT_BASE_LEVEL_UP = "ObjectBaseLevelupEffect";
	private readonly string EFFECT_NAME_EXCAVATION = "ExcavationEffect";
	private readonly string EFFECT_NAME_REMOVE_POISON = "RemovePoisonEffect";
	private readonly string EFFECT_NAME_REMOVE_POLLUTION = "RemovePollutionEffect";

	public void InitGameEffectPool(Transform effectParent)
	{
		// If the prefab is not found, nothing is created and gameEffectPool stays unset for the
		// later calls.
		var gameEffectPrefab = Resources.Load<GameObject>(GAME_EFFECT_POOL_PATH);
		if (gameEffectPrefab != null)
		{
			gameEffectPool = Instantiate(gameEffectPrefab).GetComponent<SpawnPool>();
			// After parenting, the local position and scale are reset so the pool sits at its
			// parent's origin with unit scale.
			gameEffectPool.transform.SetParent(effectParent);
			gameEffectPool.transform.localPosition = Vector3.zero;
			gameEffectPool.transform.localScale = Vector3.one;
		}
	}

	/// <summary>
	/// ゲームエフェクトを出現させる
	/// </summary>
	/// <param name="effectType">エフェクトタイプ</param>
	/// <param name="effectPos">エフェクト位置</param>
	/// <param name="despawnSeconds">n秒後に回収する場合の秒数</param>
	/// <returns>生成されたエフェクト</returns>
	public Transform SpawnGameEffect(GameEffectType effectType, Vector2 effectPos, float despawnSeconds = -1f)
	{
		// Effect types that have no case here, including Treasure-style effects with their own
		// methods, leave effectName null, so no spawn happens and null is returned.
		string effectName = null;

		switch (effectType)
		{
			case GameEffectType.Break:
				effectName = EFFECT_NAME_BREAK;
				break;

			case GameEffectType.Fix:
				effectName = EFFECT_NAME_FIX;
				break;

			case GameEffectType.Frozen:
				effectName = EFFECT_NAME_FROZEN;
				break;

			case GameEffectType.Magma:
				effectName = EFFECT_NAME_MAGMA;
				break;

			case GameEffectType.EmergenceStandBy:
				effectName = EFFECT_NAME_EMERGENCE_STAND_BY;
				break;

			case GameEffectType.Emergence:
				effectName = EFFECT_NAME_EMERGENCE;
				break;

			case GameEffectType.ObjectBaseLevelUp:
				effectName = EFFECT_NAME_OBJECT_BASE_LEVEL_UP;
				break;

			case GameEffectType.Excavation:
				effectName = EFFECT_NAME_EXCAVATION;
				break;
			case GameEffectType.RemovePoison:
				effectName = EFFECT_NAME_REMOVE_POISON;
				break;
			case GameEffectType.RemovePollution:
				effectName = EFFECT_NAME_REMOVE_POLLUTION;
				break;
			default:
				break;
		}

		if (!string.IsNullOrEmpty(effectName))
		{
			// エフェクト生成
			var effect = gameEffectPool.Spawn(effectName, effectPos, Quaternion.identity);

			// Keeps the spawned x and y but sets local z to 0; for example, a spawn at (3, 4) ends
			// up at local (3, 4, 0).
			effect.transform.localPosition = new Vector3(effect.transform.localPosition.x, effect.transform.localPosition.y, 0f);
			effect.transform.localScale = Vector3.one;

			// The default of -1 skips the timed return, so the caller must despawn the effect
			// itself; 0 returns it with no delay.
			if (despawnSeconds >= 0f)
			{
				// 回収
				DespawnGameEffect(effect, despawnSeconds);
			}

			return effect;
		}

		return null;
	}

	public void DespawnGameEffect(Transform effect, float despawnSeconds)
	{
		// The second argument is the delay in seconds before the instance goes back to the pool.
		gameEffectPool.Despawn(effect, despawnSeconds);
	}

	public void SpawnGetProductEffect(Sprite sprite, Vector2 effectPos, float despawnSeconds)
	{
		// エフェクト生成
		var effect = gameEffectPool.Spawn(EFFECT_NAME_GET_PRODUCT, effectPos, Quaternion.identity);

		effect.transform.localPosition = new Vector3(effect.transform.localPosition.x, effect.transform.localPosition.y, 0f);
		effect.transform.localScale = Vector3.one;
		// The GetProductItemEffect prefab must carry a GetProductEffectController; unlike
		// SpawnGameEffect, this effect is always despawned after despawnSeconds.
		effect.GetComponent<GetProductEffectController>().SetItemSprite(sprite);

		// 回収
		DespawnGameEffect(effect, despawnSeconds);
	}

	// 獲得エフェクトを出現させる
	public Transform SpawnTreasureEffect(Vector2 effectPos)
	{
		// エフェクト生成
		var effect = gameEffectPool.Spawn(EFFECT_NAME_TREASURE, effectPos, Quaternion.identity);

		effect.transform.localPosition = new Vector3(effect.transform.localPosition.x, effect.transform.localPosition.y, 0f);
		effect.transform.localScale = Vector3.one;

		return effect;
	}

	// 獲得エフェクト削除
	public void DespawnTreasureEffect(Transform effect)
	{
		if (effect == null)
		{
			return;
		}

		// The Animator is optional; when it is present, the "close" bool is set and the 0.6-second
		// delay keeps the object alive while it plays.
		var anim = effect.GetComponent<Animator>();

		if (anim != null)
		{
			anim.SetBool("close", true);
		}

		// 回収
		DespawnGameEffect(effect, 0.6f);
	}

	// ゲーム専用:購入
	public Transform SpawnVendingMachineEffect(Vector2 effectPos)
	{

		// エフェクト生成
		var effect = gameEffectPool.Spawn(EFFECT_NAME_VENDING_MACHINE, effectPos, Quaternion.identity);

		effect.transform.localPosition = new Vector3(effect.transform.localPosition.x, effect.transform.localPosition.y, 0f);
		effect.transform.localScale = Vector3.one;

		return effect;
	}

	// ゲーム専用:消滅、削除
	public void VanishAndDespawnVendingMachineEffect(Transform effect)
	{
		if (effect == null)
		{
			return;
		}

		var anim = effect.GetComponent<Animator>();

		if (anim != null)
		{
			// Same pattern as the treasure effect, but with the "vanish" bool and a 1-second
			// delay.
			anim.SetBool("vanish", true);
		}

		// 回収
		DespawnGameEffect(effect, 1.0f);
	}

	// 消滅、即削除
	public void DespawnVendingMachineEffect(Transform effect)
	{
		if (effect == null)
		{
			return;
		}

		// 回収
		DespawnGameEffect(effect, 0f);
	}
}
