/*
 * Builds and drives the conversation display for events, made entirely in code: a popup image, an
 * NPC group with one image per character type, and NPC and main-character groups, each with one
 * balloon and message text per balloon type. Create is the entry point; Build fills every private
 * field, so an instance added any other way has them unset. Show picks the speaker group, turns on
 * only the requested balloon (and, for NPCs, only that character), writes the message and
 * activates the group. The Inactivate and Activate methods toggle the groups independently, so the
 * two speakers and the popup can be visible at the same time.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// イベント会話オブジェクト（主人公・NPCの吹き出しとポップアップ画像）
/// </summary>
public class TalkObjectController : MonoBehaviour
{
    /// <summary>
    /// 主人公の会話オブジェクト
    /// </summary>
    private GameObject mainCharaTalkObject;

    /// <summary>
    /// 主人公の吹き出し（吹き出しタイプ順）
    /// </summary>
    private GameObject[] mainCharaBalloons;

    /// <summary>
    /// 主人公のメッセージ（吹き出しタイプ順）
    /// </summary>
    private Text[] mainCharaMessages;

    /// <summary>
    /// NPCの会話オブジェクト
    /// </summary>
    private GameObject npcTalkObject;

    /// <summary>
    /// NPCのキャラクター画像（キャラタイプ順）
    /// </summary>
    private GameObject[] npcCharas;

    /// <summary>
    /// NPCの吹き出し（吹き出しタイプ順）
    /// </summary>
    private GameObject[] npcBalloons;

    /// <summary>
    /// NPCのメッセージ（吹き出しタイプ順）
    /// </summary>
    private Text[] npcMessages;

    /// <summary>
    /// ポップアップ
    /// </summary>
    private GameObject popupObject;

    /// <summary>
    /// ポップアップ画像
    /// </summary>
    private Image popupImage;

    /// <summary>
    /// 吹き出しセットの下に会話オブジェクトを生成
    /// </summary>
    /// <param name="parent">吹き出しセット</param>
    public static TalkObjectController Create(Transform parent)
    {
        var talkObject = CreateObject("TalkObject", parent).AddComponent<TalkObjectController>();
        talkObject.Build();

        return talkObject;
    }

    /// <summary>
    /// ポップアップ・NPC・主人公の順に子オブジェクトを組み立てる
    /// </summary>
    private void Build()
    {
        // ポップアップ
        popupObject = CreateObject("Popup", transform);
        // The popup image starts without a sprite; ActivatePopupObject supplies one each time.
        popupImage = popupObject.AddComponent<Image>();

        // NPC
        npcTalkObject = CreateObject("NPC", transform);

        var charaParent = CreateObject("Chara", npcTalkObject.transform).transform;
        var charaTypes = (EventCharaType[])Enum.GetValues(typeof(EventCharaType));
        // The array has one slot per EventCharaType value and is indexed by the value cast to int;
        // the MainChara slot is left null.
        npcCharas = new GameObject[charaTypes.Length];
        foreach (var type in charaTypes)
        {
            if (type == EventCharaType.MainChara)
            {
                continue;
            }

            // Each character object is named after its enum value, for example a child of "Chara"
            // under "NPC".
            npcCharas[(int)type] = CreateObject(type.ToString(), charaParent);
            npcCharas[(int)type].AddComponent<Image>();
        }

        // NPC balloons are created after the character images, so as later siblings they draw
        // above them in the UI.
        CreateBalloons(npcTalkObject.transform, out npcBalloons, out npcMessages);

        // 主人公
        mainCharaTalkObject = CreateObject("MainChara", transform);

        // The main character is built last, so its balloons draw above the NPC group and the
        // popup.
        CreateBalloons(mainCharaTalkObject.transform, out mainCharaBalloons, out mainCharaMessages);

        popupObject.SetActive(false);
        npcTalkObject.SetActive(false);
        // All three groups start hidden and only appear through Show or ActivatePopupObject.
        mainCharaTalkObject.SetActive(false);
    }

    /// <summary>
    /// 吹き出しタイプごとの吹き出しとメッセージを生成
    /// </summary>
    private static void CreateBalloons(Transform parent, out GameObject[] balloons, out Text[] messages)
    {
        // Balloons and messages share the balloon type's int value as index, and each message is a
        // "Message" child of its balloon.
        var balloonTypes = (EventMessageBalloonType[])Enum.GetValues(typeof(EventMessageBalloonType));
        balloons = new GameObject[balloonTypes.Length];
        messages = new Text[balloonTypes.Length];

        foreach (var type in balloonTypes)
        {
            var balloon = CreateObject(type.ToString(), parent);
            balloon.AddComponent<Image>();

            balloons[(int)type] = balloon;
            messages[(int)type] = CreateObject("Message", balloon.transform).AddComponent<Text>();
        }
    }

    /// <summary>
    /// 子オブジェクトを生成
    /// </summary>
    private static GameObject CreateObject(string name, Transform parent)
    {
        var obj = new GameObject(name);
        // Passing false keeps each new child at its default local transform under the parent.
        obj.transform.SetParent(parent, false);

        return obj;
    }

    /// <summary>
    /// キャラタイプに応じて主人公またはNPCの吹き出しにメッセージを表示
    /// </summary>
    /// <param name="balloonType">吹き出しの種類</param>
    /// <param name="charaType">話しているキャラクター</param>
    /// <param name="message">メッセージ</param>
    public void Show(EventMessageBalloonType balloonType, EventCharaType charaType, string message)
    {
        if (charaType == EventCharaType.MainChara)
        {
            ShowBalloon(mainCharaTalkObject, mainCharaBalloons, mainCharaMessages, balloonType, message);
        }
        else
        {
            for (var i = 0; i < npcCharas.Length; i++)
            {
                if (npcCharas[i] != null)
                {
                    // Only the speaking NPC's image is active: for a charaType with value 2 only
                    // npcCharas[2] stays on, and the null MainChara slot is skipped.
                    npcCharas[i].SetActive(i == (int)charaType);
                }
            }

            // Showing an NPC line leaves the main character's group as it was; the caller hides it
            // with InactivateMainCharaTalkObject if needed.
            ShowBalloon(npcTalkObject, npcBalloons, npcMessages, balloonType, message);
        }
    }

    /// <summary>
    /// 指定した吹き出しだけを表示してメッセージを設定
    /// </summary>
    private void ShowBalloon(GameObject talkObject, GameObject[] balloons, Text[] messages, EventMessageBalloonType balloonType, string message)
    {
        for (var i = 0; i < balloons.Length; i++)
        {
            // Every other balloon in the group is turned off, so switching balloon type leaves one
            // visible.
            balloons[i].SetActive(i == (int)balloonType);
        }

        // Only the chosen balloon's text changes; other balloons keep their last message while
        // hidden.
        messages[(int)balloonType].text = message;

        // The group is activated after its contents are set, so the first visible frame already
        // shows the new balloon and text.
        talkObject.SetActive(true);
    }

    /// <summary>
    /// 主人公の会話オブジェクトを非表示
    /// </summary>
    public void InactivateMainCharaTalkObject()
    {
        mainCharaTalkObject.SetActive(false);
    }

    /// <summary>
    /// NPCの会話オブジェクトを非表示
    /// </summary>
    public void InactivateNPCTalkObject()
    {
        npcTalkObject.SetActive(false);
    }

    /// <summary>
    /// ポップアップを表示
    /// </summary>
    /// <param name="sprite">表示する画像</param>
    public void ActivatePopupObject(Sprite sprite)
    {
        // The sprite is set before activation, so the popup never appears with its previous image.
        popupImage.sprite = sprite;
        popupObject.SetActive(true);
    }

    /// <summary>
    /// ポップアップを非表示
    /// </summary>
    public void InactivatePopupObject()
    {
        popupObject.SetActive(false);
    }
}
