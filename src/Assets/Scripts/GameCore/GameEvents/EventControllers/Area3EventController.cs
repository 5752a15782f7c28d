/*
 * Plays area 3's opening event 301 and its clearing event 390, each as a numbered dialogue that
 * talkIndex selects from a switch. StartEvent launches a scene, and each tap then enters
 * OnClickNextMessage, which calls the base advance and re-runs the SetMessage method for
 * currentEventId. Event 301 shows its first line after a one-second delay. Event 390 first shows
 * the result screen, then starts the area-clear music and its talk. Both talks call EndEvent once
 * a call finds message empty.
 */
using System.Collections;
using UnityEngine;

public class Area3EventController : GameEventController
{
    [SerializeField]
    public EventUIGroup301 uiGroup301;

    [SerializeField]
    public EventUIGroup390 uiGroup390;

    public override void StartEvent(int eventId)
    {
        // The base start runs first; any id other than 301 or 390 starts no scene here.
        base.StartEvent(eventId);

        switch (eventId)
        {
            case 301:
                PlayEvent301();
                break;
            case 390:
                PlayEvent390();
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Returns before the base call when tapMessageEnable is false, so a blocked tap neither plays
    /// the advance sound nor redraws a line.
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

        switch (currentEventId)
        {
            case 301:
                SetMessageEvent301();
                break;
            case 390:
                SetMessageEvent390();
                break;
            default:
                break;
        }
    }

    #region イベントパート系

    private void PlayEvent301()
    {
        // Starts the opening talk from case 0 whatever an earlier event left in talkIndex.
        talkIndex = 0;

        // StartTalkEvent301 is only passed as a delegate; the delayed talk starts when
        // InitTalkObject invokes it.
        InitTalkObject(uiGroup301.talkObjectParent, StartTalkEvent301);
    }

    private void StartTalkEvent301()
    {
        StartCoroutine(WaitAndStartTalkEvent301());
    }

    private IEnumerator WaitAndStartTalkEvent301()
    {
        // Gives a one-second pause, in scaled time, before the first line of the area's opening.
        yield return new WaitForSeconds(1.0f);

        SetMessageEvent301();
    }

    private void SetMessageEvent301()
    {
        // Re-armed on every line, so the next tap is accepted again.
        tapMessageEnable = true;

        // Cases 0 to 16 hold the lines. Cases 9, 10, 13 and 15 switch charaType to Navi, while
        // others set only balloonType or nothing, and those fields otherwise keep their values
        // from entry.
        switch (talkIndex)
        {
            case 0:
                message = "あれが……海？？";
                break;
            case 1:
                message = "干上がっていないのは良かった\nけど……生き物の死骸だらけ";
                break;
            case 2:
                message = "ゴミも相変わらずいっぱいだ……";
                break;
            case 3:
                message = "うう……\nあの美しい海がこんな姿になって\nしまって……。悲しいなぁ";
                break;
            case 4:
                message = "……おや？この生き物たち\nゴミを喉にたくさん詰まらせて\nいるぞ";
                break;
            case 5:
                message = "そうか、ゴミを飲み込んだのが\n死んでしまった原因なんだな……";
                break;
            case 6:
                message = "かわいそうに……\nこれ以上海の生き物達に犠牲が\n出ないように綺麗にゴミ掃除だ！";
                break;
            case 7:
                message = "……あれ？そういえば生き物の\n死骸もゴミ扱いになっちゃう\nのかな？";
                break;
            case 8:
                message = "なんだか……物凄く気がひけるなぁ\n回収したらちゃんと埋葬して\nあげるからね";
                break;
            case 9:
                charaType = EventCharaType.Navi;
                message = "(ポポッ)ドウブツ\u3000ノ\nシガイ ハ\u3000ショウキャク\nデキマス\u3000ノデ";
                break;
            case 10:
                charaType = EventCharaType.Navi;
                message = "「モエルゴミ」\u3000ト\nスル\u3000コトガ\u3000デキマス";
                break;
            case 11:
                balloonType = EventMessageBalloonType.Shout;
                message = "も、燃えるゴミ！？";
                break;
            case 12:
                message = "ちょ、ちょっとちょっと！\nBiri、キミはさらっと\nヒドイことを言うなぁ！";
                break;
            case 13:
                charaType = EventCharaType.Navi;
                message = "キョウ\u3000ゲツヨウビ\u3000ハ\n「モエルゴミノヒ」\u3000デシタネ";
                break;
            case 14:
                balloonType = EventMessageBalloonType.Shout;
                message = "もぉー！\u3000いいよっ！\nちゃんとボクが埋葬するのっ！\nそんな事言ったら可哀想でしょ！";
                break;
            case 15:
                charaType = EventCharaType.Navi;
                message = "(ポポッ)スミマセン\nヨク\u3000ワカリマセン";
                break;
            case 16:
                balloonType = EventMessageBalloonType.Think;
                message = "あ、旧型AIお決まりの\nエラーメッセージだ……";
                break;
            default:
                break;
        }

        // After case 16 the default branch leaves message untouched, so EndEvent is reached only
        // if message is already null or empty.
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

    private void PlayEvent390()
    {
        // Area number 3 goes to the result screen; StartTalkEvent390 follows it.
        ShowResult(3, uiGroup390.resultGroup, StartTalkEvent390);
    }

    private void StartTalkEvent390()
    {
        // BGM再生
        SoundManager.Instance.PlayBGM(BGMIndex.AreaClear, true);

        // Resets talkIndex once the clear music is playing, so the talk starts at case 0.
        talkIndex = 0;

        // The message method itself is the delegate here, so this talk has no one-second wait.
        InitTalkObject(uiGroup390.talkObjectParent, SetMessageEvent390);
    }

    private void SetMessageEvent390()
    {
        tapMessageEnable = true;

        // Cases 0 to 12 hold the closing lines; balloonType changes only on cases 3, 6, 7, 9 and
        // 12.
        switch (talkIndex)
        {
            case 0:
                message = "よぉーっし！掃除おしまいっ！\nどうだい、すごく綺麗になったん\nじゃないかな？";
                break;
            case 1:
                message = "死んでしまった生き物達も\n埋葬してあげたし、ひと安心だよ";
                break;
            case 2:
                message = "これで海に住む生き物達も\n安心して暮らせるに違いない";
                break;
            case 3:
                balloonType = EventMessageBalloonType.Shout;
                message = "持って来たゴミは持ち帰ろう！\n海を大切にねっ！";
                break;
            case 4:
                message = "……って、今でもこの世界中に\n散らばるゴミがどうやって\n発生したかは分からずじまいだ";
                break;
            case 5:
                message = "ボクが寝ていた間に世界が\nなぜこんな姿になったのかも\nまだわからない……";
                break;
            case 6:
                balloonType = EventMessageBalloonType.Think;
                message = "でも……知るのは怖い";
                break;
            case 7:
                balloonType = EventMessageBalloonType.Think;
                message = "聞いてしまったら、\nなんだかボクは掃除を\nやめてしまうかもしれない……";
                break;
            case 8:
                message = "おっと！\n暗くなってる場合じゃなかった！";
                break;
            case 9:
                balloonType = EventMessageBalloonType.Shout;
                message = "ボクは掃除ロボ！\n掃除をするのが役目！\nまずは役目を果たすんだ！";
                break;
            case 10:
                message = "この世界のことは\nその後に知ればいい！\nまずは今を大切にしよう！";
                break;
            case 11:
                message = "よしっ！行こう！\n次の場所へ！";
                break;
            case 12:
                balloonType = EventMessageBalloonType.Shout;
                message = "どんどんゴミを片付けよう！";
                break;
            default:
                break;
        }

        // An empty message on any call past case 12 ends the event instead of drawing a balloon.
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
/// Inspector group holding only the parent transform for the opening talk.
/// </summary>
[System.Serializable]
public class EventUIGroup301
{
    public Transform talkObjectParent;
}

/// <summary>
/// Result-screen references and the talk parent for the clearing event.
/// </summary>
[System.Serializable]
public class EventUIGroup390
{
    public EventResultUIGroup resultGroup;
    public Transform talkObjectParent;
}

#endregion
