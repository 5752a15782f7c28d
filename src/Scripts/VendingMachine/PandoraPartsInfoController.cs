/*
 * Shows one Pandora part slot whose item ID comes from GameSettings.PANDORA_PARTS_ID_ARRAY,
 * indexed by the enum's position. The enum order must therefore match that array, so Heart reads
 * index 4. SetInfo checks ownership in UserDataManager to choose between the unknown and active
 * backgrounds, shows the new mark from the part's data, then updates the part's new flag and
 * saves. OnClickPartsInfo hands the part ID resolved by SetInfo to the callback registered there.
 */
using UnityEngine;
using UnityEngine.UI;
using UniFramework.Generic;

public class PandoraPartsInfoController : MonoBehaviour
{
    /// <summary>パンドラ用パーツタイプ</summary>
    public enum PartsType
    {
        /// <summary>右腕</summary>
        RightArm,

        /// <summary>左腕</summary>
        LeftArm,

        /// <summary>胴体</summary>
        Body,

        /// <summary>足</summary>
        Legs,

        /// <summary>ハート</summary>
        Heart,

        /// <summary>イベント用パーツ 1</summary>
        EventParts1,

        /// <summary>イベント用パーツ 2</summary>
        EventParts2,

        /// <summary>イベント用パーツ 3</summary>
        EventParts3,

        /// <summary>イベント用パーツ 4</summary>
        EventParts4
    }

    /// <summary>パンドラ用パーツタイプ</summary>
    public PartsType type;

    /// <summary>未取得パーツの場合のUI</summary>
    public GameObject unknownBg;

    /// <summary>取得済みパーツの場合のUI</summary>
    public GameObject activeBg;

    /// <summary>パーツアイコン</summary>
    public Image partsIcon;

    /// <summary>New表記</summary>
    public GameObject newMark;

    /// <summary>パーツID</summary>
    private int partsId;

    /// <summary>押下時の処理</summary>
    private System.Action<int> onClick;

    /// <summary>
    /// アイテム情報セット
    /// </summary>
    /// <param name="onClickCallback">押下時の処理</param>
    public void SetInfo(System.Action<int> onClickCallback)
    {
        // 押下時の処理登録
        onClick = onClickCallback;

        // 情報セット処理
        partsId = GameSettings.PANDORA_PARTS_ID_ARRAY[(int)type];

        // 対象のパーツを所持していない場合
        if (!SingletonMonoBehaviour<UserDataManager>.Instance.ExistItemData(partsId))
        {
            // Unowned parts only swap backgrounds: the icon and new mark keep their earlier state,
            // and the new flag is neither updated nor saved.
            unknownBg.SetActive(true);
            activeBg.SetActive(false);
        }
        // 対象のパーツを所持している場合
        else
        {
            unknownBg.SetActive(false);
            activeBg.SetActive(true);
            // The sprite is loaded only for owned parts, since unowned ones show the unknown
            // background instead.
            partsIcon.sprite = SingletonMonoBehaviour<MasterDataManager>.Instance.GetItemSprite(partsId);

            // 新規取得かどうかの判定
            newMark.SetActive(false);
            // Owned parts can still have no Pandora data. In that case the mark stays hidden by
            // the SetActive(false) just above.
            UserPandoraPartsData data = SingletonMonoBehaviour<UserDataManager>.Instance.GetPandoraPartsData(partsId);
            if (data != null)
            {
                // The mark is read before the flag update below, so the current call still shows
                // the new state.
                newMark.SetActive(data.isNew);
            }

            // 新規ステータスを削除する
            SingletonMonoBehaviour<UserDataManager>.Instance.UpdatePandoraPartsNewFlag(partsId);
            // User data is saved on every SetInfo for an owned part, whether or not its flag was
            // set.
            SingletonMonoBehaviour<UserDataManager>.Instance.SaveUserData();
        }
    }

    /// <summary>
    /// パーツ情報表示押下時の処理
    /// </summary>
    public void OnClickPartsInfo()
    {
        // Without a registered callback, a press does nothing, not even the sound.
        if (onClick != null)
        {
            // 効果音再生
            SoundManager.Instance.PlaySE(SEIndex.ButtonPositive);
            onClick(partsId);
        }
    }
}
