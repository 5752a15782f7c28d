/*
 * Plays four scripted dialogue scenes, with IDs 601, 602, 603 and 690. StartEvent sends a scene ID
 * to that scene's starter. The starter resets talkIndex, sets up talk objects under its UI group's
 * parent, and hands over a callback that begins the lines, either directly or after a short
 * coroutine wait. After that, each tap goes through OnClickNextMessage, which runs the base
 * handler and then dispatches on currentEventId to the scene's SetMessage method. That method uses
 * talkIndex to pick a line, a balloon style and a speaker, or to run a staging step such as a
 * sound, popup, fade or ending panel, and then shows the line or ends the event. The serializable
 * group classes bundle the scene objects each scene needs.
 */
using System;
using System.Collections;
using UniFramework.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 第6章のイベント制御クラス
/// </summary>
public class Area6EventController : GameEventController
{
    /// <summary>
    /// ダンジョン601UIグループ
    /// </summary>
    public EventUIGroup601 uiGroup601;
    /// <summary>
    /// ダンジョン602UIグループ
    /// </summary>
    public EventUIGroup602 uiGroup602;
    /// <summary>
    /// ダンジョン603UIグループ
    /// </summary>
    public EventUIGroup603 uiGroup603;
    /// <summary>
    /// イベント690UIグループ
    /// </summary>
    public EventUIGroup690 uiGroup690;

    /// <summary>
    /// イベント開始
    /// </summary>
    /// <param name="eventId">開始するイベントのID</param>
    public override void StartEvent(int eventId)
    {
        // The base call runs before dispatch. This class never assigns currentEventId, which
        // OnClickNextMessage switches on, so that value comes from inherited state. Calling the
        // base first keeps its setup in place before any scene begins.
        base.StartEvent(eventId);

        // IDs other than 601, 602, 603 and 690 match no case, so for them only the base call runs
        // and no scene starts.
        switch (eventId)
        {
            case 601:
                PlayEvent601();
                break;

            case 602:
                PlayEvent602();
                break;

            case 603:
                PlayEvent603();
                break;

            case 690:
                PlayEvent690();
                break;
        }
    }

    /// <summary>
    /// 指定したセリフで会話を表示
    /// </summary>
    /// <param name="playSE">SEの再生設定</param>
    public override void OnClickNextMessage(bool playSE = true)
    {
        // Taps are dropped while tapMessageEnable is false. This class only ever sets the flag to
        // true, at the top of each SetMessage method, so any blocking of taps comes from inherited
        // code.
        if (!tapMessageEnable)
            return;

        // The base handler runs before the per-scene switch, so the SetMessage methods see
        // whatever state it leaves, including talkIndex. This class itself only ever sets
        // talkIndex to 0.
        base.OnClickNextMessage(playSE);

        // Dispatches on the same four IDs as StartEvent. A tap during any other event does only
        // the base work.
        switch (currentEventId)
        {
            case 601:
                SetMessageEvent601();
                break;

            case 602:
                SetMessageEvent602();
                break;

            case 603:
                SetMessageEvent603();
                break;

            case 690:
                SetMessageEvent690();
                break;
        }
    }

    /// <summary>
    /// イベント601を再生
    /// </summary>
    void PlayEvent601()
    {
        // Resetting to 0 makes the scene begin at its first line even if an earlier scene left
        // talkIndex higher. Every scene starter opens with the same reset.
        talkIndex = 0;
        // The first line is started by the callback, not by a direct call, so nothing is shown
        // until InitTalkObject invokes StartTalkEvent601.
        InitTalkObject(uiGroup601.talkObjectParent, StartTalkEvent601);
    }

    /// <summary>
    /// 会話を開始
    /// </summary>
    void StartTalkEvent601()
    {
        // Runs as a coroutine on this component. If its GameObject is deactivated during the wait,
        // Unity stops the coroutine and the first line never appears.
        StartCoroutine(WaitAndStartTalkEvent601());
    }

    /// <summary>
    /// 会話を開始する前に1秒間待つ
    /// </summary>
    IEnumerator WaitAndStartTalkEvent601()
    {
        // WaitForSeconds uses scaled time, so with Time.timeScale at 0 this wait would not finish.
        yield return new WaitForSeconds(1.0f);
        SetMessageEvent601();
    }

    /// <summary>
    /// 指定したセリフで会話を表示
    /// </summary>
    void SetMessageEvent601()
    {
        // Taps are re-enabled on every step, so whatever this step shows can be advanced by the
        // next tap.
        tapMessageEnable = true;
        // Scene 601 has steps 0 to 10. A case that does not assign charaType or balloonType keeps
        // the values those inherited fields already hold, so each case writes only what changes
        // for its line.
        switch (talkIndex)
        {
            case 0:
                {
                    // Step 0 changes only the balloon style. The speaker stays at whatever
                    // charaType already holds when the scene starts.
                    balloonType = EventMessageBalloonType.Shout;
                    message = "あつーい！あついあついあつい\nあつーーーーい！！";
                }
                break;

            case 1:
                {
                    // The Navi speaker and shout balloon are set together for this line. Later
                    // cases that set neither keep whatever the inherited state holds for them.
                    charaType = EventCharaType.Navi;
                    balloonType = EventMessageBalloonType.Shout;
                    message = "（ポポッ）アツーイ！アツイ\nカミサマ アツイアツーーーイ！";
                }
                break;

            case 2:
                {
                    balloonType = EventMessageBalloonType.Think;
                    message = "…も…もうBiriにツッコミを\n入れる気力もないくらい\nこたえる暑さだ";
                }
                break;

            case 3:
                {
                    message = "冷却装置が聞いてないよー\nこのままだとオーバーヒート\n起こして機能が停止しそう……";
                }
                break;

            case 4:
                {
                    message = "ここにはマグマが多過ぎて\nとても人が住めるような環境じゃ\nないよ";
                }
                break;

            case 5:
                {
                    message = "全部は無理だけど少しでも\nマグマを冷やして除去しないと!";
                }
                break;

            case 6:
                {
                    charaType = EventCharaType.Navi;
                    message = "（ポポッ）デハ　イチド　キチ　\nニ カエリマショウ";
                }
                break;

            case 7:
                {
                    message = "あ！なるほど。たしかに基地に\n一度帰った方が良さそうだね";
                }
                break;

            case 8:
                {
                    message = "冴えてるよ、Biri！";
                }
                break;

            case 9:
                {
                    charaType = EventCharaType.Navi;
                    message = "（ポポッ）アタラシイ　ソウチ……\nワクワク……";
                }
                break;

            case 10:
                {
                    balloonType = EventMessageBalloonType.Think;
                    message = "機械に内蔵された機械好きの機械\n…なんか新しいな";
                }
                break;

            default:
                break;
        }

        // Scenes 601 and 602 have no end flag. The event ends only when message is null or empty
        // after the switch, and the default case assigns nothing. So whether the event ends after
        // step 10 depends on message being null or empty when talkIndex reaches 11.
        if (!string.IsNullOrEmpty(message))
        {
            // Passes balloon style, speaker and text together, so a speaker set for one line is
            // drawn with that line's balloon style.
            currentTalkObject.Show(balloonType, charaType, message);
        }
        else
        {
            EndEvent();
        }
    }

    /// <summary>
    /// イベント602を再生
    /// </summary>
    void PlayEvent602()
    {
        // Same reset as in scene 601, so scene 602 always opens at step 0.
        talkIndex = 0;
        // As in scene 601, StartTalkEvent602 runs only when InitTalkObject invokes it.
        InitTalkObject(uiGroup602.talkObjectParent, StartTalkEvent602);
    }

    /// <summary>
    /// 会話を開始
    /// </summary>
    void StartTalkEvent602()
    {
        // Same coroutine-based start as scene 601, with a one-second wait.
        StartCoroutine(WaitAndStartTalkEvent602());
    }

    /// <summary>
    /// 会話を開始する前に1秒間待つ
    /// </summary>
    IEnumerator WaitAndStartTalkEvent602()
    {
        yield return new WaitForSeconds(1.0f);
        SetMessageEvent602();
    }

    /// <summary>
    /// 指定したセリフで会話を表示
    /// </summary>
    void SetMessageEvent602()
    {
        tapMessageEnable = true;
        // Scene 602 has steps 0 to 32. Each case assigns a message, so none of these steps ends
        // the event by itself.
        switch (talkIndex)
        {
            case 0:
                {
                    balloonType = EventMessageBalloonType.Shout;
                    message = "おおー！\nこんなところに街があるよ！";
                }
                break;

            case 1:
                {
                    message = "マグマでこんなに暑いのに……\nこんな過酷な環境でも住んでいる\n人がいるんだなぁ";
                }
                break;

            case 2:
                {
                    message = "もっと住みやすいところに移住\nしようとは考えないのかな？";
                }
                break;

            case 3:
                {
                    message = "人間って不思議だ…。\n実はツライ事が大好きなんじゃ\nないのかな？";
                }
                break;

            case 4:
                {
                    // Step 4 uses the Unknown speaker. Steps 6 and later set Alien for the same
                    // voice, which shows how a speaker change is written only as a per-line
                    // charaType assignment.
                    charaType = EventCharaType.Unknown;
                    message = "チミ、そんな事言っちゃ\nイカンな！";
                }
                break;

            case 5:
                {
                    balloonType = EventMessageBalloonType.Surprised;
                    message = "うわっ！だ、誰！？";
                }
                break;

            case 6:
                {
                    charaType = EventCharaType.Alien;
                    message = "ワテはイカンナ\nずっと昔からここに住んどる";
                }
                break;

            case 7:
                {
                    balloonType = EventMessageBalloonType.Think;
                    message = "な、なんだかよくわからないけど\n懐かしいフォルムだ……";
                }
                break;

            case 8:
                {
                    message = "イ、イカンナさん、こんにちは。\nあなたはこんな暑いところに\nずっと住んでいるんですか？";
                }
                break;

            case 9:
                {
                    charaType = EventCharaType.Alien;
                    message = "イカにも。ワテは100年程前、\n他の惑星から移住してきた\n異星人なんよ。ふふっ";
                }
                break;

            case 10:
                {
                    balloonType = EventMessageBalloonType.Shout;
                    message = "い、異星人！？";
                }
                break;

            case 11:
                {
                    charaType = EventCharaType.Alien;
                    message = "ワテらの星はもっと暑かった\nむしろここは快適な気温なんよ";
                }
                break;

            case 12:
                {
                    message = "な、なるほど……\nところで、イカンナさんの他にも\n異星人っているんですか？";
                }
                break;

            case 13:
                {
                    charaType = EventCharaType.Alien;
                    message = "ワテがこの星に来た時\nは人も誰もおらんかった。\n生き物はワテ１人よ";
                }
                break;

            case 14:
                {
                    balloonType = EventMessageBalloonType.Shout;
                    message = "え？";
                }
                break;

            case 15:
                {
                    charaType = EventCharaType.Alien;
                    message = "今、あちこちの街にいる\n人型の生命体は……";
                }
                break;

            case 16:
                {
                    charaType = EventCharaType.Alien;
                    message = "全員他の惑星から来た異星人\nなんよ。イカれた世界だのう〜";
                }
                break;

            case 17:
                {
                    balloonType = EventMessageBalloonType.Shout;
                    message = "！！！";
                }
                break;

            case 18:
                {
                    message = "という事は……ボクが再起動した\n50年前、他の街で見かけた人々は\n全て……異星人？？";
                }
                break;

            case 19:
                {
                    charaType = EventCharaType.Alien;
                    message = "それは間違いなイカと";
                }
                break;

            case 20:
                {
                    message = "あの時、ボクはてっきり\n人間の生き残りがあの子達の\n他にもいたと思い込んでいた……";
                }
                break;

            case 21:
                {
                    charaType = EventCharaType.Alien;
                    message = "それにしてもこの星は到着した時\nからゴミの山だったが……";
                }
                break;

            case 22:
                {
                    charaType = EventCharaType.Alien;
                    message = "何かイカんともしがたい\n出来事でもあったんかい？";
                }
                break;

            case 23:
                {
                    message = "…………え？？？\nイカンナさんはこの星が………";
                }
                break;

            case 24:
                {
                    message = "その……イカンナさんはこの星がどうして\nこうなったのか理由を知らないの\nですか？";
                }
                break;

            case 25:
                {
                    charaType = EventCharaType.Alien;
                    message = "イカにも……";
                }
                break;

            case 26:
                {
                    balloonType = EventMessageBalloonType.Think;
                    message = "つまり……";
                }
                break;

            case 27:
                {
                    balloonType = EventMessageBalloonType.Shout;
                    message = "何故この世界がこのようなゴミの\n山に埋もれる事になったのかを\n知る人は誰もいない！？";
                }
                break;

            case 28:
                {
                    charaType = EventCharaType.Alien;
                    message = "まー、何故この世界がこうなった\nのかを知ったところで\nなーんの得にもならんしなー";
                }
                break;

            case 29:
                {
                    charaType = EventCharaType.Alien;
                    message = "異星人はそんな事、だーれも\n興味ないんよ。\nそれより今が大事よ";
                }
                break;

            case 30:
                {
                    charaType = EventCharaType.Alien;
                    message = "難しい事考えないで\nチミも気軽に生きなされ。\nほな！";
                }
                break;

            case 31:
                {
                    // Step 31 hides the NPC talk object before its line, so the NPC is no longer
                    // drawn for the closing lines at steps 31 and 32.
                    currentTalkObject.InactivateNPCTalkObject();
                    message = "この事実は……\n……嬉しいのか\n残念なのか……";
                }
                break;

            case 32:
                {
                    balloonType = EventMessageBalloonType.Shout;
                    message = "あーもう考えてても仕方ない！\n先に進もうっ！\n掃除掃除っ！";
                }
                break;

            default:
                break;
        }

        // Same end rule as scene 601. Past step 32 the default case assigns nothing, and the event
        // ends only if message is null or empty at that point.
        if (!string.IsNullOrEmpty(message))
        {
            currentTalkObject.Show(balloonType, charaType, message);
        }
        else
        {
            EndEvent();
        }
    }

    /// <summary>
    /// イベント603を再生
    /// </summary>
    void PlayEvent603()
    {
        // Same reset to step 0 as the other scenes.
        talkIndex = 0;
        InitTalkObject(uiGroup603.talkObjectParent, StartTalkEvent603);
    }

    /// <summary>
    /// 会話を開始
    /// </summary>
    void StartTalkEvent603()
    {
        // Same coroutine start as scenes 601 and 602, but with a shorter wait.
        StartCoroutine(WaitAndStartTalkEvent603());
    }

    /// <summary>
    /// 会話を開始する前に0.2秒間待つ
    /// </summary>
    IEnumerator WaitAndStartTalkEvent603()
    {
        yield return new WaitForSeconds(0.2f);
        SetMessageEvent603();
    }

    /// <summary>
    /// 指定したセリフで会話を表示
    /// </summary>
    void SetMessageEvent603()
    {
        // Scene 603 ends on a flag set only by the default case, not on an empty message. Steps
        // that assign no message, such as 3, 12 and 15, therefore do not end the event. For
        // example, talkIndex 36 reaches the default case, the flag becomes true, and EndEvent runs
        // whatever message holds.
        var isTalkEnd = false;

        tapMessageEnable = true;
        switch (talkIndex)
        {
            case 0:
                {
                    message = "うわ、相変わらず溶岩だらけで\n危ないなぁ";
                }
                break;

            case 1:
                {
                    message = "ここもゴミだらけか……\nもう暑さに耐えきれないし\nササっとゴミを掃除して……おや";
                }
                break;

            case 2:
                {
                    message = "あれは、なんだろう？\nなにかキラキラしたものが\n落ちてる";
                }
                break;

            case 3:
                {
                    // Step 3 plays the Flash sound, hides the main character's talk object and
                    // opens the popup with the first screen image. It assigns no message.
                    SoundManager.Instance.PlaySE(SEIndex.Flash);
                    currentTalkObject.InactivateMainCharaTalkObject();
                    currentTalkObject.ActivatePopupObject(uiGroup603.screenSprite1);
                }
                break;

            case 4:
                {
                    message = "ツルっとした素材で\nできてる\nひんやりしてて熱を感じない……";
                }
                break;

            case 5:
                {
                    message = "……ん？目がある。\nこれはもしかして……";
                }
                break;

            case 6:
                {
                    balloonType = EventMessageBalloonType.Shout;
                    message = "ボクと同じロボット！？";
                }
                break;

            case 7:
                {
                    balloonType = EventMessageBalloonType.Shout;
                    message = "うわー！ボクのようなロボットを\n見るなんてどれくらいぶりだろ？";
                }
                break;

            case 8:
                {
                    charaType = EventCharaType.Navi;
                    message = "（ポポッ）コノブッタイ　カラ\nカスカニ シンゴウ　ガ\nハッシン　サレテイマス";
                }
                break;

            case 9:
                {
                    message = "信号！？\nじゃあこのロボットの頭脳は\nまだ生きている？";
                }
                break;

            case 10:
                {
                    charaType = EventCharaType.Navi;
                    message = "カンゼン　ニハ　コワレテイナイ\nヨウデス";
                }
                break;

            case 11:
                {
                    message = "ホント！？\nすぐに基地に持って帰って\n調べてみようっ！";
                }
                break;

            case 12:
                {
                    currentTalkObject.InactivateMainCharaTalkObject();
                    currentTalkObject.InactivateNPCTalkObject();
                    currentTalkObject.InactivatePopupObject();
                    // Step 12 hides the main, NPC and popup objects before the fade, then passes
                    // null as the second argument and OnNextAfterFadeOut as the third. It assigns
                    // no message.
                    PlayFadeAnim(uiGroup603.fadeImage, null, OnNextAfterFadeOut, 0.8f);
                }
                break;

            case 13:
                {
                    message = "たしか、この端末を使えば……";
                }
                break;

            case 14:
                {
                    message = "よしっ！接続できたぞ。\nあとは破損部分が少なければ……";
                }
                break;

            case 15:
                {
                    // Step 15 plays the Analysis sound and opens the popup again, this time with
                    // the second screen image, after step 12 had hidden it.
                    SoundManager.Instance.PlaySE(SEIndex.Analysis);
                    currentTalkObject.InactivateMainCharaTalkObject();
                    currentTalkObject.ActivatePopupObject(uiGroup603.screenSprite2);
                }
                break;

            case 16:
                {
                    balloonType = EventMessageBalloonType.Shout;
                    message = "やった！";
                }
                break;

            case 17:
                {
                    message = "一部データが消失してるけど\n読める程度には表示できる";
                }
                break;

            case 18:
                {
                    message = "えーっと、製造年月日は……";
                }
                break;

            case 19:
                {
                    message = "SHOWA-1056！？\nボクの製造された年の\nちょうど1年後だ！";
                }
                break;

            case 20:
                {
                    message = "もしかして、ボクと同じ\nお掃除ロボットだったりして？";
                }
                break;

            case 21:
                {
                    message = "えーっと機体の名称は……";
                }
                break;

            case 22:
                {
                    message = "P・A・N・D・O・R・A……\nパンドラ！";
                }
                break;

            case 23:
                {
                    message = "そっかぁ！キミはパンドラって\nいうんだね";
                }
                break;

            case 24:
                {
                    message = "ボクはCR-999。\nよろしくね、パンドラ！";
                }
                break;

            case 25:
                {
                    charaType = EventCharaType.Navi;
                    message = "（ポポッ）コノロボット　ハ\nハソン　シテイルノデ　カイワ\nスルコト　ハ　デキマセンヨ";
                }
                break;

            case 26:
                {
                    message = "そ、そうなんだよね。";
                }
                break;

            case 27:
                {
                    message = "でも……もしも、だよ？\nもしも、直すことができれば……";
                }
                break;

            case 28:
                {
                    message = "お喋りできるのはもちろん……\nこの子と一緒にお掃除が\nできちゃったりするかもっ！？";
                }
                break;

            case 29:
                {
                    message = "……うふふふふふ";
                }
                break;

            case 30:
                {
                    charaType = EventCharaType.Navi;
                    message = "（ポポッ）オチツイテ　クダサイ";
                }
                break;

            case 31:
                {
                    // Step 31 closes the popup, which has been open since step 15, before the
                    // resolve line.
                    currentTalkObject.InactivatePopupObject();
                    balloonType = EventMessageBalloonType.Shout;
                    message = "よしっ！決めたっ！ボクは\nパンドラを直す方法を探すんだ！";
                }
                break;

            case 32:
                {
                    message = "ロボットを造ったのは人間\nきっとボクやパンドラを修復\nできる施設がどこかにいるはず";
                }
                break;

            case 33:
                {
                    balloonType = EventMessageBalloonType.Shout;
                    message = "きっと見つけ出すよ！";
                }
                break;

            case 34:
                {
                    balloonType = EventMessageBalloonType.Shout;
                    message = "よぉーし！そうと決まれば\n出発！しゅっぱーーつ！\nひゃっほーーう！";
                }
                break;

            case 35:
                {
                    charaType = EventCharaType.Navi;
                    message = "（ポポッ）……テンション　ヤバイ";
                }
                break;

            default:
                isTalkEnd = true;
                break;
        }

        // The flag is checked first, so an ending always takes priority. If the event has not
        // ended and message is empty, nothing is shown and the scene waits for the next tap, since
        // taps were re-enabled above.
        if(isTalkEnd)
        {
            EndEvent();
        }
        else if (!string.IsNullOrEmpty(message))
        {
            currentTalkObject.Show(balloonType, charaType, message);
        }
    }

    /// <summary>
    /// イベント690を再生
    /// </summary>
    void PlayEvent690()
    {
        // Scene 690 shows the result screen before any talk. StartTalkEvent690 is passed to
        // ShowResult as a callback, so the conversation setup waits until ShowResult invokes it.
        ShowResult(6, uiGroup690.resultGroup, StartTalkEvent690);
    }

    /// <summary>
    /// 会話を開始
    /// </summary>
    void StartTalkEvent690()
    {
        // The AreaClear music starts only once the talk begins. At step 37 it is replaced by the
        // Ending music.
        SoundManager.Instance.PlayBGM(BGMIndex.AreaClear, true);
        // Same reset to step 0 as the other scenes, done here inside the callback rather than in
        // the scene starter.
        talkIndex = 0;
        InitTalkObject(uiGroup690.talkObjectParent, SetMessageEvent690);
    }
    
    /// <summary>
    /// 指定したセリフで会話を表示
    /// </summary>
    void SetMessageEvent690()
    {
        // Same end flag as scene 603. Only the default case ends the event, for example at
        // talkIndex 42, one past the last step.
        var isTalkEnd = false;

        tapMessageEnable = true;
        switch (talkIndex)
        {
            case 0:
                {
                    message = "ふう、ここもだいぶ綺麗になったなぁ";
                }
                break;

            case 1:
                {
                    // Step 1 uses the Unknown speaker for the first noise line. From step 9 the
                    // same voice is given the Pandora speaker.
                    charaType = EventCharaType.Unknown;
                    message = "（ザザッ）\n………して\n……が……して……";
                }
                break;

            case 2:
                {
                    message = "……あれ？電波障害かな？\nボクの通信システムの中に\n何かノイズが入り込んでる";
                }
                break;

            case 3:
                {
                    charaType = EventCharaType.Unknown;
                    message = "（ザザッ）さが……して……\nわたし……さが……して";
                }
                break;

            case 4:
                {
                    balloonType = EventMessageBalloonType.Shout;
                    message = "な！？なんだ！？\nい、今はっきりと言葉が……";
                }
                break;

            case 5:
                {
                    message ="「私……探して？」";
                }
                break;

            case 6:
                {
                    message = "まさかこのノイズは……";
                }
                break;

            case 7:
                {
                    balloonType = EventMessageBalloonType.Shout;
                    message = "パ、パンドラ！？";
                }
                break;

            case 8:
                {
                    message = "キミがボクに直接話しかけて\nいるの？？";
                }
                break;

            case 9:
                {
                    charaType = EventCharaType.Pandora;
                    message = "（ザザッ）\nうん……";
                }
                break;

            case 10:
                {
                    message = "そ、そうか！何かボクに\n伝えたい事があるんだね";
                }
                break;

            case 11:
                {
                    message = "パンドラ、ボクには聞こえてるよ\nキミが伝えたい事を話してみて";
                }
                break;

            case 12:
                {
                    charaType = EventCharaType.Pandora;
                    message = "（ザザッ）\nありが……う\nわた…からだ……ない…の…";
                }
                break;

            case 13:
                {
                    message = "「私の……体がない」？？";
                }
                break;

            case 14:
                {
                    charaType = EventCharaType.Pandora;
                    message = "（ザザッ）うん……\nわたしの……からだ…さが…して";
                }
                break;

            case 15:
                {
                    message = "そ、そうか！キミの体を探せば\nいいんだね";
                }
                break;

            case 16:
                {
                    message = "よし！まかせて！\nボクが必ずキミの体を\n見つけてくるよ！";
                }
                break;

            case 17:
                {
                    charaType = EventCharaType.Pandora;
                    message = "（ザザッ）……りがとう\nわたし……ってる";
                }
                break;

            case 18:
                {
                    message ="うんっ！待ってて、パンドラ！";
                }
                break;

            case 19:
                {
                    currentTalkObject.InactivateMainCharaTalkObject();
                    currentTalkObject.InactivateNPCTalkObject();
                    // Step 19 works like step 12 of scene 603: it hides both talk objects and
                    // fades with OnNextAfterFadeOut as the third argument. It assigns no message.
                    PlayFadeAnim(uiGroup690.fadeImage, null, OnNextAfterFadeOut, 0.8f);
                }
                break;

            case 20:
                {
                    message = "パンドラの頭が落ちていた付近を\nかなり探してみたけど……";
                }
                break;

            case 21:
                {
                    message = "他に体のパーツは落ちて\nいなかったなぁ…";
                }
                break;

            case 22:
                {
                    message = "長い年月の経過で遠い場所まで\n散らばってしまったのかも……";
                }
                break;

            case 23:
                {
                    balloonType = EventMessageBalloonType.Shout;
                    message = "よぉーし、こうなったら\n世界中でも探し廻るぞ。\n絶対に見つけ出す！";
                }
                break;

            case 24:
                {
                    message = "パンドラ、時間はかかるかも\nしれないけど、もう少しだけ\n待っててね";
                }
                break;

            case 25:
                {
                    charaType = EventCharaType.Navi;
                    message = "（ポポッ）シュウフク　デキル\nシセツ　モ　サガス ヒツヨウ\nガ　アリマス";
                }
                break;

            case 26:
                {
                    message = "そうだね。パンドラの体のパーツ\nが揃った時は施設で修復しよう！";
                }
                break;

            case 27:
                {
                    message = "そうそう、施設に関しては\n少しだけ思い当たる場所が\nあるんだ";
                }
                break;

            case 28:
                {
                    message = "ボクらが造られた場所の情報を\n知る事ができれば、施設もすぐに\n発見できるんじゃないかな？";
                }
                break;

            case 29:
                {
                    charaType = EventCharaType.Navi;
                    message = "（ポポッ）ナルホド";
                }
                break;

            case 30:
                {
                    message = "パンドラのパーツも修復できる\n施設もきっとお掃除中に\n発見できるよ";
                }
                break;

            case 31:
                {
                    message = "よし、行こう！次の場所へ。\nBiri、これからもナビゲーション\nよろしくね！";
                }
                break;

            case 32:
                {
                    charaType = EventCharaType.Navi;
                    message = "（ポポッ）マカセテクダサイ";
                }
                break;

            case 33:
                {
                    charaType = EventCharaType.Navi;
                    message = "ワタシタチ　ノ　タタカイ　ハ\nコレカラ デス";
                }
                break;

            case 34:
                {
                    message = "……なんだか中途半端にお話が\n終わっちゃいそうなフレーズ\nだけど";
                }
                break;

            case 35:
                {
                    balloonType = EventMessageBalloonType.Shout;
                    message = "まぁいっか。\n張り切っていこう！レッツ・ゴー！";
                }
                break;

            case 36:
                {
                    charaType = EventCharaType.Navi;
                    balloonType = EventMessageBalloonType.Shout;
                    message = "（ポポッ）レッツ・ゴー！";
                }
                break;

            case 37:
                {
                    // Steps 37 to 41 run the ending panels and assign no message. Step 37 first
                    // hides both talk objects so only the ending visuals remain.
                    currentTalkObject.InactivateMainCharaTalkObject();
                    currentTalkObject.InactivateNPCTalkObject();
                    // Here the second argument is the callback, while the third is null. The
                    // callback switches to the Ending music, turns on the ending background and
                    // shows panel 0 with its tap indicator.
                    PlayFadeAnim(uiGroup690.fadeImage, () =>
                    {
                        SoundManager.Instance.PlayBGM(BGMIndex.Ending, true);

                        uiGroup690.endingBg.SetActive(true);
                        // Steps 37 to 41 index endingObjects and triangleControllers from 0 to 3.
                        // Both arrays therefore need at least four elements, or that step throws
                        // IndexOutOfRangeException. Index i of one array pairs with index i of the
                        // other.
                        uiGroup690.endingObjects[0].SetActive(true);
                        uiGroup690.triangleControllers[0].StartTapMessageEffect();
                    }, null, 0.8f);
                }
                break;

            case 38:
                {
                    // Step 38 swaps panel 0 for panel 1 inside the fade callback.
                    PlayFadeAnim(uiGroup690.fadeImage, () =>
                    {
                        // Each step stops the previous panel's indicator before starting the next,
                        // so only one indicator effect runs at a time.
                        uiGroup690.endingObjects[0].SetActive(false);
                        uiGroup690.triangleControllers[0].StopTapMessageEffect();

                        uiGroup690.endingObjects[1].SetActive(true);
                        uiGroup690.triangleControllers[1].StartTapMessageEffect();
                    }, null, 0.8f);
                }
                break;

            case 39:
                {
                    // Step 39 swaps panel 1 for panel 2 at once, without a fade.
                    uiGroup690.endingObjects[1].SetActive(false);
                    uiGroup690.triangleControllers[1].StopTapMessageEffect();

                    uiGroup690.endingObjects[2].SetActive(true);
                    uiGroup690.triangleControllers[2].StartTapMessageEffect();
                }
                break;

            case 40:
                {
                    // Step 40 swaps panel 2 for panel 3, again inside the fade callback.
                    PlayFadeAnim(uiGroup690.fadeImage, () =>
                    {
                        uiGroup690.endingObjects[2].SetActive(false);
                        uiGroup690.triangleControllers[2].StopTapMessageEffect();

                        uiGroup690.endingObjects[3].SetActive(true);
                        uiGroup690.triangleControllers[3].StartTapMessageEffect();
                    }, null, 0.8f);
                }
                break;

            case 41:
                {
                    // Step 41 is the only ending step that passes both a callback and
                    // OnNextAfterFadeOut. The callback hides the last panel together with the
                    // ending background.
                    PlayFadeAnim(uiGroup690.fadeImage, () =>
                    {
                        uiGroup690.endingObjects[3].SetActive(false);
                        uiGroup690.triangleControllers[3].StopTapMessageEffect();

                        uiGroup690.endingBg.SetActive(false);
                    }, OnNextAfterFadeOut, 0.8f);
                }
                break;

            default:
                isTalkEnd = true;
                break;
        }

        // The end check runs first, so once talkIndex goes past 41 the event ends, whatever
        // message still holds.
        if (isTalkEnd)
        {
            EndEvent();
        }
        else if (!string.IsNullOrEmpty(message))
        {
            currentTalkObject.Show(balloonType, charaType, message);
        }
    }
}

/// <summary>
/// ダンジョン601UIグループ構造体
/// </summary>
[Serializable]
public class EventUIGroup601
{
    /// <summary>
    /// 会話オブジェクトを格納する親オブジェクト
    /// </summary>
    public Transform talkObjectParent;
}

/// <summary>
/// ダンジョン602UIグループ構造体
/// </summary>
[Serializable]
public class EventUIGroup602
{
    /// <summary>
    /// 会話オブジェクトを格納する親オブジェクト
    /// </summary>
    public Transform talkObjectParent;
}

/// <summary>
/// ダンジョン603UIグループ構造体
/// </summary>
[Serializable]
public class EventUIGroup603
{
    /// <summary>
    /// 会話オブジェクトを格納する親オブジェクト
    /// </summary>
    public Transform talkObjectParent;

    /// <summary>
    /// フェードパネル
    /// </summary>
    public Image fadeImage;

    /// <summary>
    /// 画面1
    /// </summary>
    public Sprite screenSprite1;
    /// <summary>
    /// 画面2
    /// </summary>
    public Sprite screenSprite2;
}

/// <summary>
/// ダンジョン690UIグループ構造体
/// </summary>
[Serializable]
public class EventUIGroup690
{
    /// <summary>
    /// リザルトグループ
    /// </summary>
    public EventResultUIGroup resultGroup;

    /// <summary>
    /// 会話オブジェクトを格納する親オブジェクト
    /// </summary>
    public Transform talkObjectParent;

    /// <summary>
    /// フェードパネル
    /// </summary>
    public Image fadeImage;

    /// <summary>
    /// エンディング背景
    /// </summary>
    public GameObject endingBg;
    /// <summary>
    /// エンディンググループ
    /// </summary>
    public GameObject[] endingObjects;

    /// <summary>
    /// トライアングル制御
    /// </summary>
    public EventMessageTriangleController[] triangleControllers;
}
