/*
 * Handles area 4's two scenes: event 401 opens the area with a dialogue, and event 490 closes it
 * with a result screen followed by a longer dialogue. Control moves from StartEvent into a Play
 * method, then through InitTalkObject into the first SetMessage call. After that, each tap enters
 * OnClickNextMessage, which re-runs the same SetMessage method selected by currentEventId. That
 * method reads the shared talkIndex, fills message and optionally balloonType and charaType, and
 * either shows the line or calls EndEvent when message is empty.
 */
using System.Collections;
using UnityEngine;

public class Area4EventController : GameEventController
{
    [SerializeField]
    public EventUIGroup401 uiGroup401;

    [SerializeField]
    public EventUIGroup490 uiGroup490;

    public override void StartEvent(int eventId)
    {
        // Runs the base start before dispatching; unknown ids fall through with no scene.
        base.StartEvent(eventId);

        switch (eventId)
        {
            case 401:
                PlayEvent401();
                break;
            case 490:
                PlayEvent490();
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// A tap only counts while tapMessageEnable is true; the check precedes the base call that
    /// plays the advance sound.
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
            case 401:
                SetMessageEvent401();
                break;
            case 490:
                SetMessageEvent490();
                break;
            default:
                break;
        }
    }

    #region イベントパート系

    private void PlayEvent401()
    {
        // Clears talkIndex before the talk object is set up, so case 0 is the first line shown.
        talkIndex = 0;

        // StartTalkEvent401 reaches the talk only through InitTalkObject, which receives it as a
        // delegate.
        InitTalkObject(uiGroup401.talkObjectParent, StartTalkEvent401);
    }

    private void StartTalkEvent401()
    {
        StartCoroutine(WaitAndStartTalkEvent401());
    }

    private IEnumerator WaitAndStartTalkEvent401()
    {
        // One second of scaled time separates setup from the first line.
        yield return new WaitForSeconds(1.0f);

        SetMessageEvent401();
    }

    private void SetMessageEvent401()
    {
        // Set again for each line so the next tap is accepted.
        tapMessageEnable = true;

        // Fourteen lines, cases 0 to 13. Navi speaks in cases 3, 4, 7, 9 and 12, and any case that
        // assigns neither charaType nor balloonType uses the values those fields already hold.
        switch (talkIndex)
        {
            case 0:
                message = "うーん、どこまで行っても\n地平線が続く平坦な場所だなぁ";
                break;
            case 1:
                message = "そしていつも通り\n地平線の先まで\nゴミ、ゴミ、ゴミ……";
                break;
            case 2:
                message = "これは大変そうだ\n日も落ちてきたし\n早く掃除をしないとね";
                break;
            case 3:
                charaType = EventCharaType.Navi;
                message = "（ポポッ）コノ\u3000エリア\u3000ハ\nヨルニナル\u3000ト\u3000キオン\u3000ガ\nオオキク\u3000サガリマス";
                break;
            case 4:
                charaType = EventCharaType.Navi;
                message = "クレグレモ\nボウカンタイサク\u3000ヲ\nワスレズニ";
                break;
            case 5:
                message = "え？\u3000そうなの？\n今の時間はまだこんなに暑いのに";
                break;
            case 6:
                message = "自然って不思議だなぁ";
                break;
            case 7:
                charaType = EventCharaType.Navi;
                message = "（ポポッ）アト\u3000コノアタリ\u3000ニハ\nドウモウ\u3000ナ\u3000ドウブツタチ\u3000ガ\nセイソク\u3000シテイル\u3000ヨウデス";
                break;
            case 8:
                balloonType = EventMessageBalloonType.Shout;
                message = "え！？ほ、ほんと！？";
                break;
            case 9:
                charaType = EventCharaType.Navi;
                message = "オソッテ\u3000キタラ\u3000ミサイル\u3000デ\nゲキタイ シテクダサイ";
                break;
            case 10:
                balloonType = EventMessageBalloonType.Shout;
                message = "いやいや！\nそんなもんついてないよっ！";
                break;
            case 11:
                message = "お掃除ロボだよ？\nボク…";
                break;
            case 12:
                charaType = EventCharaType.Navi;
                message = "フフ…\nアナタ\u3000ハ\u3000ザンネン\u3000ナ\nロボット デスネ";
                break;
            case 13:
                balloonType = EventMessageBalloonType.Shout;
                message = "余計なお世話だよっ！";
                break;
            default:
                break;
        }

        // Once talkIndex is past 13 nothing assigns message, so the event ends only if message is
        // null or empty on entry.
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

    private void PlayEvent490()
    {
        // Passes 4 for this area, with StartTalkEvent490 as the step after the result screen.
        ShowResult(4, uiGroup490.resultGroup, StartTalkEvent490);
    }

    private void StartTalkEvent490()
    {
        // BGM再生
        SoundManager.Instance.PlayBGM(BGMIndex.AreaClear, true);

        // Resets talkIndex after the clear music starts so the closing talk opens at case 0.
        talkIndex = 0;

        // SetMessageEvent490 is the delegate itself, so this talk starts without the opening's
        // one-second pause.
        InitTalkObject(uiGroup490.talkObjectParent, SetMessageEvent490);
    }

    private void SetMessageEvent490()
    {
        tapMessageEnable = true;

        // Twenty lines, cases 0 to 19. Cases 8 and 10 to 13 switch charaType to Man and case 6 to
        // Navi, and other cases rely on the values the fields already hold.
        switch (talkIndex)
        {
            case 0:
                message = "ふぅー。よしっ！\nここもだいぶ片付いてきたよ";
                break;
            case 1:
                message = "……ん？あれは？";
                break;
            case 2:
                message = "動物と動物が喧嘩してる。\nああ……片方の動物が\n動かなくなっちゃった";
                break;
            case 3:
                message = "ナワバリ争いをしていたんだ\nこれが……弱肉強食か";
                break;
            case 4:
                message = "せっかく新しい命が誕生したのに\nあんな事で死んでしまうのか……";
                break;
            case 5:
                message = "なんだか悲しいなぁ…";
                break;
            case 6:
                charaType = EventCharaType.Navi;
                message = "（ポポッ）アナタ\u3000ニ\nメール\u3000ガ\u3000トドキマシタ";
                break;
            case 7:
                message = "……ん？\nスリープチルドレンの子からの\nメールだ！\u3000懐かしいなぁ！";
                break;
            case 8:
                charaType = EventCharaType.Man;
                message = "「ロボ、久しぶり。\nあれからもう30年経つんだね。\n世界のお掃除は順調かい？」";
                break;
            case 9:
                balloonType = EventMessageBalloonType.Think;
                message = "…そっか、あれからもう30年も\n経ってるんだ。月日が経つのは\nあっという間だなぁ";
                break;
            case 10:
                charaType = EventCharaType.Man;
                message = "「俺の方はもうすっかりおっさん\nさ。沢山の子供達に囲まれて\n忙しく暮らしてるよ」";
                break;
            case 11:
                charaType = EventCharaType.Man;
                message = "「まぁ、子孫繁栄が俺達の使命だ\nからね。しっかりと使命は\n果たしているよ（笑）」";
                break;
            case 12:
                charaType = EventCharaType.Man;
                message = "「またここに戻ってきたら遊びに\nおいでよ。自慢の子供達を\n紹介してあげるからさ」";
                break;
            case 13:
                charaType = EventCharaType.Man;
                message = "「じゃあまたね。ロボも無理せず\nに頑張ってね」";
                break;
            case 14:
                message = "ははは、もうあの男の子に\n子供ができたんだね。\nそっかぁ…人間ってすごいなぁ";
                break;
            case 15:
                // Deactivates the NPC talk object at this step, while the line below is still
                // shown through currentTalkObject.
                currentTalkObject.InactivateNPCTalkObject();
                message = "そっかぁ……人間ってすごいなぁ";
                break;
            case 16:
                message = "…………";
                break;
            case 17:
                message = "死んでいく命もあれば\n生まれて来る命もある";
                break;
            case 18:
                message = "「命」ってどこから来て、\nどこへ帰っていくんだろう…";
                break;
            case 19:
                message = "ボクはロボットだから\nよくわからないや";
                break;
            default:
                break;
        }

        // Drawing and ending share this single branch: a non-empty message is shown, and an empty
        // one ends the event.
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
/// Inspector group holding only the parent for the opening talk.
/// </summary>
[System.Serializable]
public class EventUIGroup401
{
    public Transform talkObjectParent;
}

/// <summary>
/// Result-screen references plus the parent for the closing talk.
/// </summary>
[System.Serializable]
public class EventUIGroup490
{
    public EventResultUIGroup resultGroup;
    public Transform talkObjectParent;
}

#endregion
