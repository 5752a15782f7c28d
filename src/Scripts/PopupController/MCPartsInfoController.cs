/*
 * Represents one part slot whose enum type maps to a fixed item id and blueprint id in
 * GameSettings. SetInfo shows the part's icon if the user owns it, otherwise the blueprint's icon
 * if that is owned, otherwise the unknown object. It also stores the tap callback, ownership flag
 * and ids that a click passes back. SetInfoWithEffect runs the same refresh inside a coroutine
 * behind a creation effect, and clicks are ignored while playEffect is set.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UniFramework.Generic;

public class MCPartsInfoController : MonoBehaviour
{
    /// <summary>パーツタイプ</summary>
    public enum PartsType
    {
        Bridge,
        Frozen,
        Magma,
        Poison,
        JetPack,
        Polluted
    }

    /// <summary>パーツタイプ</summary>
    public PartsType type;

    /// <summary>不明オブジェクト</summary>
    public GameObject unknownObject;

    /// <summary>アクティブ時に表示するオブジェクト</summary>
    public GameObject activeObject;

    /// <summary>パーツアイコン</summary>
    public Image partsIcon;

    /// <summary>製作時に表示するエフェクト</summary>
    public GameObject createEffect;

    /// <summary>アイテム押下時の処理</summary>
    private System.Action<MCPartsInfoController, bool, int, int> onTap;

    /// <summary>取得済みアイテムの場合はtrue</summary>
    private bool alreadyGet;

    /// <summary>パーツのアイテムID</summary>
    private int itemId;

    /// <summary>設計図ID</summary>
    private int blueprintId;

    /// <summary>エフェクト再生判定フラグ</summary>
    private bool playEffect;

    /// <summary>
    /// パーツの情報表示を行う
    /// </summary>
    /// <param name="onTapCallback">アイテム押下時の処理</param>
    public void SetInfo(System.Action<MCPartsInfoController, bool, int, int> onTapCallback)
    {
        onTap = onTapCallback;

        // タイプごとに処理を変更する
        switch (type)
        {
            // Each enum value selects its own item id; the default case leaves itemId as it was,
            // which is 0 on the first call.
            case PartsType.Bridge:
                itemId = GameSettings.PARTS_BRIDGE_ID;
                break;
            case PartsType.Frozen:
                itemId = GameSettings.PARTS_FROZEN_ID;
                break;
            case PartsType.Magma:
                itemId = GameSettings.PARTS_MAGMA_ID;
                break;
            case PartsType.Poison:
                itemId = GameSettings.PARTS_POISON_ID;
                break;
            case PartsType.JetPack:
                itemId = GameSettings.PARTS_JET_PACK_ID;
                break;
            case PartsType.Polluted:
                itemId = GameSettings.PARTS_POLLUTION_ID;
                break;

            default:
                break;
        }

        // 所持しているアイテムなのか、設計図を持っているのか、する前の場合により画像表示を変更する
        alreadyGet = SingletonMonoBehaviour<UserDataManager>.Instance.ExistItemData(itemId);

        // 所持しているアイテムの場合処理
        if (alreadyGet)
        {
            unknownObject.SetActive(false);
            activeObject.SetActive(true);
            partsIcon.sprite = SingletonMonoBehaviour<MasterDataManager>.Instance.GetItemSprite(itemId);
        }
        else
        {
            // blueprintId is reset only on this branch, so for an owned part it keeps any earlier
            // value, and that value is what OnClickParts passes.
            blueprintId = 0;
            switch (type)
            {
                case PartsType.Bridge:
                    blueprintId = GameSettings.PARTS_BRIDGE_BLUEPRINT_ID;
                    break;
                case PartsType.Frozen:
                    blueprintId = GameSettings.PARTS_FROZEN_BLUEPRINT_ID;
                    break;
                case PartsType.Magma:
                    blueprintId = GameSettings.PARTS_MAGMA_BLUEPRINT_ID;
                    break;
                case PartsType.Poison:
                    blueprintId = GameSettings.PARTS_POISON_BLUEPRINT_ID;
                    break;
                case PartsType.JetPack:
                    blueprintId = GameSettings.PARTS_JET_PACK_BLUEPRINT_ID;
                    break;
                case PartsType.Polluted:
                    blueprintId = GameSettings.PARTS_POLLUTION_BLUEPRINT_ID;
                    break;

                default:
                    break;
            }

            // 設計図が存在する場合は、アイテム表示する
            if (SingletonMonoBehaviour<UserDataManager>.Instance.ExistItemData(blueprintId))
            {
                // An owned blueprint uses the same active object as an owned part, but with the
                // blueprint's sprite.
                unknownObject.SetActive(false);
                activeObject.SetActive(true);
                partsIcon.sprite = SingletonMonoBehaviour<MasterDataManager>.Instance.GetItemSprite(blueprintId);
            }
            // 前提設計図を取得していない場合は不明オブジェクトを表示する
            else
            {
                // Neither the part nor its blueprint is owned, so only the unknown object is
                // shown.
                unknownObject.SetActive(true);
                activeObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// エフェクトを表示しながらパーツの情報表示を行う
    /// </summary>
    /// <param name="onTapCallback">アイテム押下時の処理</param>
    public void SetInfoWithEffect(System.Action<MCPartsInfoController, bool, int, int> onTapCallback)
    {
        // Setting the flag before the coroutine starts blocks clicks for the whole effect,
        // including the 0.2 s before SetInfo runs.
        playEffect = true;
        StartCoroutine(PlayEffect(onTapCallback));
    }

    /// <summary>
    /// エフェクトを表示しながらパーツの情報表示を行う
    /// </summary>
    /// <param name="onTapCallback">アイテム押下時の処理</param>
    /// <returns>コルーチン</returns>
    private IEnumerator PlayEffect(System.Action<MCPartsInfoController, bool, int, int> onTapCallback)
    {
        // 設計図に基づいたアイテム製作音再生
        SoundManager.Instance.PlaySE(SEIndex.CreateParts);

        // エフェクトを表示
        createEffect.SetActive(true);
        // The effect shows for 0.2 s, SetInfo refreshes the slot, then the effect stays 0.4 s
        // more, 0.6 s in total.
        yield return new WaitForSeconds(0.2f);

        // 部品描画処理
        SetInfo(onTapCallback);

        // エフェクト再生終了
        yield return new WaitForSeconds(0.4f);
        createEffect.SetActive(false);
        playEffect = false;
    }

    /// <summary>
    /// パーツ押下時の処理
    /// </summary>
    public void OnClickParts()
    {
        // エフェクト再生中は処理中断
        if (playEffect)
        {
            return;
        }

        if (onTap != null)
        {
            // 効果音再生
            SoundManager.Instance.PlaySE(SEIndex.ButtonPositive);
            // Passes this slot plus its ownership flag and ids from the last SetInfo, so the
            // receiver knows which slot was tapped and in what state.
            onTap(this, alreadyGet, itemId, blueprintId);
        }
    }
}
