/*
 * Runs area 5's opening event 501 and its clearing event 590. StartEvent selects a Play method,
 * and from then on each accepted tap reaches OnClickNextMessage, which re-runs the SetMessage
 * method matching currentEventId. Each SetMessage call reads the shared talkIndex through a
 * switch, sets message and sometimes the speaker or balloon, then either shows the line on
 * currentTalkObject or calls EndEvent when message is empty. Event 501 waits one second before its
 * first line. Event 590 shows the result screen, starts the area-clear music and then begins its
 * talk.
 */
using System.Collections;
using UnityEngine;

public class Area5EventController : GameEventController
{
    [SerializeField]
    public EventUIGroup501 uiGroup501;

    [SerializeField]
    public EventUIGroup590 uiGroup590;

    public override void StartEvent(int eventId)
    {
        // The base start always runs; only ids 501 and 590 go on to a scene.
        base.StartEvent(eventId);

        switch (eventId)
        {
            case 501:
                PlayEvent501();
                break;
            case 590:
                PlayEvent590();
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Blocked taps return before the base call, so no sound plays and no line changes.
    /// </summary>
    public override void OnClickNextMessage(bool playSE = true)
    {
        // メッセージ送り可能な時以外は何もしない
        if (!tapMessageEnable)
        {
            return;
        }

        // メッセージ送りSE再生
        base.OnClickNextMessage(playSE);

        // Chooses the message method from currentEventId; talkIndex is never changed in this
        // class.
        switch (currentEventId)
        {
            case 501:
                SetMessageEvent501();
                break;
            case 590:
                SetMessageEvent590();
                break;
            default:
                break;
        }
    }

    #region イベントパート系

    private void PlayEvent501()
    {
        // talkIndex goes back to 0 so the opening starts at its first line.
        talkIndex = 0;

        // StartTalkEvent501 is passed as a delegate and runs only when InitTalkObject invokes it.
        InitTalkObject(uiGroup501.talkObjectParent, StartTalkEvent501);
    }

    private void StartTalkEvent501()
    {
        StartCoroutine(WaitAndStartTalkEvent501());
    }

    private IEnumerator WaitAndStartTalkEvent501()
    {
        // Holds the first line back by one second of scaled time.
        yield return new WaitForSeconds(1.0f);

        SetMessageEvent501();
    }

    private void SetMessageEvent501()
    {
        // Re-enabled on every line, including the call that ends the event.
        tapMessageEnable = true;

        // Cases 0 to 10 hold eleven lines: Navi speaks in cases 4 and 9, and cases 5 and 10 use
        // the Shout balloon. Cases that assign neither field keep the values from entry.
        switch (talkIndex)
        {
            case 0:
                message = "だいぶ高地にやってきたぞ。\nなんだか雲の上まできたみたい";
                break;
            case 1:
                message = "霧がかかってて少し視界が\n悪いけど、ゴミ掃除ができないと\nいう程ではないかな";
                break;
            case 2:
                message = "遠くに切り立った崖が見える。\n随分と高いなぁ";
                break;
            case 3:
                message = "崖を乗り越えられたら上の方も\n掃除できるんだけどなぁ";
                break;
            case 4:
                charaType = EventCharaType.Navi;
                message = "（ポポッ）ジェット\u3000デ\u3000ソラ\nヲ\u3000トベバ\u3000イイト\u3000オモイマス";
                break;
            case 5:
                balloonType = EventMessageBalloonType.Shout;
                message = "もぉー！\u3000また無茶を言う！\nボクはミサイルも打てないし\nジェットで空も飛べないよっ！";
                break;
            case 6:
                message = "……いや、まてよ？";
                break;
            case 7:
                message = "空を飛ぶ装置さえ作れば\nボクのボディに搭載できるかも！";
                break;
            case 8:
                message = "一度、基地に戻ってみようかな";
                break;
            case 9:
                charaType = EventCharaType.Navi;
                message = "（ポポッ）ソレデハ\u3000ツイデニ\nミサイル モ…";
                break;
            case 10:
                balloonType = EventMessageBalloonType.Shout;
                message = "つくりませんっ！！！";
                break;
            default:
                break;
        }

        // Past case 10 nothing is assigned, so EndEvent depends on message being null or empty on
        // entry.
        if (!string.IsNullOrEmpty(message))
        {
            // 会話オブジェクト表示
            currentTalkObject.Show(balloonType, charaType, message);
        }
        else
        {
            EndEvent();
        }
    }

    private void PlayEvent590()
    {
        // Passes 5 for this area, with StartTalkEvent590 as the step after the result screen.
        ShowResult(5, uiGroup590.resultGroup, StartTalkEvent590);
    }

    private void StartTalkEvent590()
    {
        // BGM再生
        SoundManager.Instance.PlayBGM(BGMIndex.AreaClear, true);

        // Reset after the area-clear music starts, so the talk opens at case 0.
        talkIndex = 0;

        // Passing SetMessageEvent590 directly skips the one-second delay used by event 501.
        InitTalkObject(uiGroup590.talkObjectParent, SetMessageEvent590);
    }

    private void SetMessageEvent590()
    {
        tapMessageEnable = true;

        // Cases 0 to 23 form the longest talk here. Cases 8 to 11 and 13 to 15 switch charaType to
        // Woman, and cases 6, 21 and 22 switch it to Navi.
        switch (talkIndex)
        {
            case 0:
                message = "ジェットパックのおかげで\nこんな高いところまで来ちゃった";
                break;
            case 1:
                message = "霧が晴れてきたね\nここからだと惑星全体がよく\n見えるぞ。すごいなぁ！";
                break;
            case 2:
                message = "でも、やっぱりまだまだゴミは\n地平線の彼方までいっぱい見える";
                break;
            case 3:
                message = "ボクが再起動してから約40年…\nいっぱい掃除してきたけど\nまだまだ世界のゴミは減らない";
                break;
            case 4:
                message = "…………";
                break;
            case 5:
                message = "掃除してくれる仲間が欲しい……\n一緒に世界を綺麗に掃除して\nくれる仲間が……";
                break;
            case 6:
                charaType = EventCharaType.Navi;
                message = "（ポポッ）アナタ\u3000ニ\nメール\u3000ガ\u3000トドキマシタ";
                break;
            case 7:
                message = "……あれ？これは\nスリープチルドレンの子からだ！\n今度はあの女の子のメールだね！";
                break;
            case 8:
                charaType = EventCharaType.Woman;
                message = "「ロボ、お久しぶりですね。\n今、貴方はどこにいるのでしょう\nか？」";
                break;
            case 9:
                charaType = EventCharaType.Woman;
                message = "「私はこの世界の復興を目指し\n指導者として職務を全うしており\nます。」";
                break;
            case 10:
                charaType = EventCharaType.Woman;
                message = "「あなたの活躍が私の耳にも届き\n今、どうしているのか気になった\nのでメールしてみました。」";
                break;
            case 11:
                charaType = EventCharaType.Woman;
                message = "「今、人々の間では貴方は『神』\nとして崇められているようですよ\n随分と出世しましたね。うふふ。」";
                break;
            case 12:
                balloonType = EventMessageBalloonType.Surprised;
                message = "か、か、神！？ゴッド！？\nボ、ボクが！？";
                break;
            case 13:
                charaType = EventCharaType.Woman;
                message = "「あの時に私達を目覚めさせた\n貴方は私達の時代にはなかった\n自我を持つロボットでしたね。」";
                break;
            case 14:
                charaType = EventCharaType.Woman;
                message = "「ひょっとしたらその形に惑わさ\nれていただけで本当に貴方は\n神様だったのかもしれません。」";
                break;
            case 15:
                charaType = EventCharaType.Woman;
                message = "「またいつかお話しましょう。\nこれからもよろしくね\nわたしたちの神様っ（笑）」";
                break;
            case 16:
                message = "あわわわわ……\n気が付かないうちにボクは\n神様になってしまっているのか！";
                break;
            case 17:
                message = "ボクはただのゴミ掃除ロボットで\nゴミを黙々と片付けて\nいるだけなのに……";
                break;
            case 18:
                message = "で、でも\nそんなにも人々に感謝されている\nという事は本当にうれしい！";
                break;
            case 19:
                balloonType = EventMessageBalloonType.Shout;
                message = "急にやる気が出てきたぞっ！";
                break;
            case 20:
                balloonType = EventMessageBalloonType.Shout;
                message = "よぉし！ここから見えるゴミを\nきれいさっぱり片付けるぞぉー！";
                break;
            case 21:
                charaType = EventCharaType.Navi;
                message = "（ポポッ）アノアタリニ\u3000スコシ\nゴミ\u3000ガ\u3000ノコッテマスヨ";
                break;
            case 22:
                charaType = EventCharaType.Navi;
                message = "……カミサマ\n………………………………\n…………………………フフッ";
                break;
            case 23:
                balloonType = EventMessageBalloonType.Think;
                message = "……ああっ、Biri！！\n軽くボクをバカにしてるなっ！";
                break;
            default:
                break;
        }

        // A non-empty message is drawn; an empty one, as on any call past case 23 that finds it
        // cleared, ends the event.
        if (!string.IsNullOrEmpty(message))
        {
            // 会話オブジェクト表示
            currentTalkObject.Show(balloonType, charaType, message);
        }
        else
        {
            EndEvent();
        }
    }

    #endregion
}

#region クラス

/// <summary>
/// Inspector group with only the parent for the opening talk.
/// </summary>
[System.Serializable]
public class EventUIGroup501
{
    public Transform talkObjectParent;
}

/// <summary>
/// Result-screen references and the talk parent used by event 590.
/// </summary>
[System.Serializable]
public class EventUIGroup590
{
    public EventResultUIGroup resultGroup;
    public Transform talkObjectParent;
}

#endregion
