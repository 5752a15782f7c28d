/*
 * Runs the two scripted scenes for area 2: event 201 is an opening dialogue, and event 290 shows a
 * result screen and then a closing dialogue. StartEvent picks a scene by id. After that, every tap
 * goes through OnClickNextMessage, which routes on currentEventId to the matching SetMessage
 * method. That method turns the shared talkIndex into one line of text for currentTalkObject. The
 * scenes keep no state of their own and work only through the base class's fields. Event 201
 * finishes by hiding the talk and chaining two tutorial panels, while event 290 finishes through
 * EndEvent.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class Area2EventController : GameEventController
{
    /// <summary>
    /// Scene objects for event 201, assigned in the Unity inspector; PlayEvent201 and both tutorial
    /// steps read from this group.
    /// </summary>
    [SerializeField]
    public EventUIGroup201 uiGroup201;

    [SerializeField]
    public EventUIGroup290 uiGroup290;

    /// <summary>
    /// base.StartEvent runs before the scene method. Ids other than 201 and 290 fall to the default
    /// branch and start nothing here.
    /// </summary>
    public override void StartEvent(int eventId)
    {
        base.StartEvent(eventId);

        switch (eventId)
        {
            case 201:
                PlayEvent201();
                break;
            case 290:
                PlayEvent290();
                break;
            default:
                break;
        }
    }

    public override void OnClickNextMessage(bool playSE = true)
    {
        // メッセージ送り可能な時以外は何もしない
        if (!tapMessageEnable)
        {
            return;
        }

        // メッセージ送りSE再生
        base.OnClickNextMessage(playSE);

        // Routes on currentEventId, not on an argument. A tap during event 290 therefore re-enters
        // SetMessageEvent290 with whatever talkIndex holds at that moment, and talkIndex is never
        // advanced in this class.
        switch (currentEventId)
        {
            case 201:
                SetMessageEvent201();
                break;
            case 290:
                SetMessageEvent290();
                break;
            default:
                break;
        }
    }

    #region イベントパート系

    private void PlayEvent201()
    {
        // Resets talkIndex so the dialogue begins at case 0 even if an earlier event left the
        // field higher.
        talkIndex = 0;

        // StartTalkEvent201 is handed over as a delegate. Nothing in this class calls it directly,
        // so the talk begins only when InitTalkObject invokes it.
        InitTalkObject(uiGroup201.talkObjectParent, StartTalkEvent201);
    }

    private void StartTalkEvent201()
    {
        StartCoroutine(WaitAndStartTalkEvent201());
    }

    private IEnumerator WaitAndStartTalkEvent201()
    {
        // Waits one second of scaled game time before the first line. Event 290 passes its
        // SetMessage method straight to InitTalkObject and has no such pause.
        yield return new WaitForSeconds(1.0f);

        SetMessageEvent201();
    }

    private void SetMessageEvent201()
    {
        // Set on every call, including the call that opens the tutorial instead of showing a line.
        tapMessageEnable = true;

        // Values 0 to 13 each set one line, and any other value sets tutorial and leaves message
        // untouched. balloonType and charaType are assigned only in some cases, so a line that
        // sets neither (case 1, for example) is drawn with whatever those fields hold on entry.
        switch (talkIndex)
        {
            case 0:
                balloonType = EventMessageBalloonType.Shout;
                message = "すごい！\nここには森がまだ残ってるよ！";
                break;
            case 1:
                message = "あの荒野と比べると気温が少し\n低いかな。ボクみたいなロボット\nにはありがたい気候だね";
                break;
            case 2:
                message = "昔はここに動物達がいっぱい\n暮らしていたんだろうなぁ";
                break;
            case 3:
                message = "でも……今は見渡す限りの\nガレキの山、山、山……\nうへぇ";
                break;
            case 4:
                charaType = EventCharaType.Navi;
                message = "（ポポッ）ハイ\u3000キョウモ\nハリキッテ\u3000イキマショウ";
                break;
            case 5:
                balloonType = EventMessageBalloonType.Surprised;
                message = "うわ！！！";
                break;
            case 6:
                message = "…あ、なんだ\u3000Biriか\nいきなり喋りだすから静かな\n場所ではビックリするんだよね";
                break;
            case 7:
                charaType = EventCharaType.Navi;
                message = "（ポポッ）キョウ\u3000ノ\u3000テンキ\nハ\u3000イチニチジュウ\u3000ハレ\u3000デス";
                break;
            case 8:
                charaType = EventCharaType.Navi;
                message = "ゼッコウ\u3000ノ\u3000コウラクビヨリ\nト\u3000ナルデショウ";
                break;
            case 9:
                message = "行楽日和ねぇ\n……ん？\u3000遠くに川が見えるぞ";
                break;
            case 10:
                // Deactivates the NPC talk object at this step. The message below is still shown
                // through currentTalkObject.
                currentTalkObject.InactivateNPCTalkObject();
                message = "橋がかかってるけど……\n壊れてて渡れそうもないや";
                break;
            case 11:
                message = "川の向こう側もゴミだらけだし\n橋を渡る方法を考えないとなぁ";
                break;
            case 12:
                message = "そういえば、ボクのボディって\n色々と装置を取り付ける事が\nできるんだっけ";
                break;
            case 13:
                message = "ひょっとしたら基地で\n便利な装置を作る事ができるかも";
                break;
            default:
                // tutorial is never cleared in this class, so once it is set, every later call
                // takes the tutorial branch whatever talkIndex is.
                tutorial = true;
                break;
        }

        // Checked before message, so when tutorial is true the talk is hidden and the tutorial
        // opens even if a line was set. This path does not call EndEvent.
        if (tutorial)
        {
            // 会話オブジェクトを非表示
            uiGroup201.talkObjectParent.gameObject.SetActive(false);

            ShowTutorial201_1();
        }
        else if (!string.IsNullOrEmpty(message))
        {
            currentTalkObject.Show(balloonType, charaType, message);
        }
    }

    private void ShowTutorial201_1()
    {
        // The texts are filled in before ShowTutorial is called, and ShowTutorial201_2 goes along
        // as the step that follows this panel.
        uiGroup201.tutorialTitle.text = "橋を修理しよう！";
        uiGroup201.tutorialExplain.text = "CR-999は水に弱いため、向こう岸を\n掃除するためには橋を修理する必要があります。\n\n橋修理のためのパーツは基地で\n製作可能です。";
        uiGroup201.buttonText.text = "OK";

        ShowTutorial(uiGroup201.tutorial, uiGroup201.tutorialPanel, ShowTutorial201_2);
    }

    private void ShowTutorial201_2()
    {
        uiGroup201.tutorialTitle2.text = "パーツを製作しよう！";
        uiGroup201.tutorialExplain2.text = "基地では様々なパーツを製作する\nことができます。\n\nこれらは今後必ず必要になりますので\n「設計図」を入手したらパーツを\n製作しましょう。";
        uiGroup201.buttonText2.text = "OK";

        // Null as the follow-up makes this second panel the last step of event 201's chain.
        ShowTutorial(uiGroup201.tutorial2, uiGroup201.tutorialPanel2, null);
    }

    private void PlayEvent290()
    {
        // Passes 2, the same number as in this class's name and event ids, with StartTalkEvent290
        // as the step after the result screen.
        ShowResult(2, uiGroup290.resultGroup, StartTalkEvent290);
    }

    private void StartTalkEvent290()
    {
        // BGM再生
        SoundManager.Instance.PlayBGM(BGMIndex.AreaClear, true);

        // Resets talkIndex after the area-clear music starts, so the closing talk begins at case
        // 0.
        talkIndex = 0;

        // SetMessageEvent290 is passed directly, so the first line appears as soon as
        // InitTalkObject calls it, with no one-second wait.
        InitTalkObject(uiGroup290.talkObjectParent, SetMessageEvent290);
    }

    private void SetMessageEvent290()
    {
        tapMessageEnable = true;

        // Values 0 to 15 each set a line. Any other value assigns nothing and leaves message as it
        // was on entry.
        switch (talkIndex)
        {
            case 0:
                message = "よしっ……\nこのエリアの掃除は\nこんなもんかな？";
                break;
            case 1:
                message = "わぁー、見違える程綺麗に\nなったなぁ\nこれこそボクが知ってる森だよ";
                break;
            case 2:
                message = "太陽に照らされて植物達も\n気持ちよさそうだね、うんっ";
                break;
            case 3:
                message = "こうやってゴミを取り除いて\n綺麗にしていけばきっと生き物が\n生まれてくるかな";
                break;
            case 4:
                message = "時間はまだまだかかるだろうけど\n生き物がたくさん住む森に戻ると\nいいなー";
                break;
            case 5:
                message = "ところで、ガレキの中に変な動物\n型の石像のようなものがいっぱい\nあったけど……";
                break;
            case 6:
                message = "あれ、なんだったんだろう？\nなんだか不気味だったなぁ";
                break;
            case 7:
                charaType = EventCharaType.Navi;
                message = "（ポポッ）ケンサク\u3000シマシタ\nアレハ「マジ・ザンゲ」ト\nイイマス";
                break;
            case 8:
                charaType = EventCharaType.Navi;
                message = "ソノ\u3000ムカシ\u3000ツミビトタチ\u3000ガ\nツミヲ\u3000ツグナウタメニ\nアノゾウヲ\u3000ツクッタソウデス";
                break;
            case 9:
                charaType = EventCharaType.Navi;
                message = "サワッタリ\u3000コワシタリ\u3000スルト\nフコウ\u3000ガ\u3000オトズレル\u3000ト\nイウ\u3000イイツタエガ\u3000アリマス";
                break;
            case 10:
                charaType = EventCharaType.Navi;
                message = "フコウハ\u30001000ネン\u3000ツヅク\nソウナノデ\u3000ケッシテ\nコワサナイデ\u3000クダサイネ";
                break;
            case 11:
                balloonType = EventMessageBalloonType.Shout;
                message = "えええーーー！！！";
                break;
            case 12:
                balloonType = EventMessageBalloonType.Shout;
                message = "ボ、ボク、凄まじい数の像を\n壊しちゃったんだけど！？";
                break;
            case 13:
                charaType = EventCharaType.Navi;
                message = "………………………………";
                break;
            case 14:
                charaType = EventCharaType.Navi;
                message = "……フフッ";
                break;
            case 15:
                balloonType = EventMessageBalloonType.Surprised;
                message = "ひ、ひぃぃぃぃぃーーー！！";
                break;
            default:
                break;
        }

        // EndEvent runs only when message is null or empty at this point. The default branch does
        // not clear message, so ending after case 15 depends on the field having been emptied
        // before this call.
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
/// Serializable holder that Unity shows as one nested group in the inspector. tutorial,
/// tutorialPanel and the three texts after them belong to the first panel, and the fields ending in
/// 2 belong to the second.
/// </summary>
[System.Serializable]
public class EventUIGroup201
{
    public Transform talkObjectParent;
    public GameObject tutorial;
    public Transform tutorialPanel;
    public Text tutorialTitle;
    public Text tutorialExplain;
    public Text buttonText;
    public GameObject tutorial2;
    public Transform tutorialPanel2;
    public Text tutorialTitle2;
    public Text tutorialExplain2;
    public Text buttonText2;
}

/// <summary>
/// The result-screen group for ShowResult, plus the parent for the closing talk.
/// </summary>
[System.Serializable]
public class EventUIGroup290
{
    public EventResultUIGroup resultGroup;
    public Transform talkObjectParent;
}

#endregion
