/*
 * Runs the area-one story events as dialogue driven by taps, with each sequence chosen by a
 * numeric event ID and followed by tutorial panels. StartEvent sends an ID to a PlayEvent method.
 * That method sets up a talk object and shows the first line, either straight away or after a
 * short coroutine delay. OnClickNextMessage then sends each later tap back to the same event's
 * SetMessageEvent method. Each SetMessageEvent method maps the shared talkIndex to a speaker,
 * balloon style and text. Once the index passes its last case, it raises the shared tutorial flag,
 * hides the dialogue and fills in that event's tutorial texts.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

/// <summary>
/// エリア１のイベント制御用コントローラー
/// </summary>
public class Area1EventController : GameEventController
{
    /// <summary>
    /// UIグループ(No.101)
    /// </summary>
    public EventUIGroup101 uiGroup101;

    /// <summary>
    /// UIグループ(No.102)
    /// </summary>
    public EventUIGroup102 uiGroup102;

    /// <summary>
    /// UIグループ(No.103)
    /// </summary>
    public EventUIGroup103 uiGroup103;

    /// <summary>
    /// UIグループ(No.104)
    /// </summary>
    public EventUIGroup104 uiGroup104;

    /// <summary>
    /// UIグループ(No.190)
    /// </summary>
    public EventUIGroup190 uiGroup190;

    /// <summary>
    /// This is the entry point for an event. The base call runs first, so any shared state it
    /// prepares is in place before the event's own PlayEvent method starts.
    /// </summary>
    public override void StartEvent(int  eventId)
    {
        base.StartEvent(eventId);

        // IDs 101 to 104 and 190 each start their own sequence. Any other ID falls to default,
        // where only the base call above has taken effect.
        switch (eventId)
        {
            case 101:
                PlayEvent101();
                break;

            case 102:
                PlayEvent102();
                break;

            case 103:
                PlayEvent103();
                break;

            case 104:
                PlayEvent104();
                break;

            case 190:
                PlayEvent190();
                break;

            default:
                break;

        }
    }

    /// <summary>
    /// Moves the running event on by one step per tap. playSE is passed to the base handler
    /// unchanged.
    /// </summary>
    public override void OnClickNextMessage(bool playSE = true)
    {
        // Every SetMessageEvent method below sets tapMessageEnable to true. While it is false,
        // this returns before the base handler runs, so neither the base nor the switch below sees
        // the tap.
        if(!tapMessageEnable)
        {
            return;
        }

        // The base handler runs before the switch. Any change it makes to talkIndex or the other
        // shared fields is therefore visible when the SetMessageEvent method picks the next step.
        // Nothing in this class increments talkIndex itself.
        base.OnClickNextMessage(playSE);

        // Dispatches on the currentEventId field, not on an argument. If that field holds an ID
        // with no case here, the tap reaches only the base handler.
        switch (currentEventId)
        {
            case 101:
                SetMessageEvent101();
                break;

            case 102:
                SetMessageEvent102();
                break;

            case 103:
                SetMessageEvent103();
                break;

            case 104:
                SetMessageEvent104();
                break;

            case 190:
                SetMessageEvent190();
                break;

            default:
                break;
        }
    }


    /// <summary>
    /// 関連メソッド呼び出し(目が覚めた時のＣＲー９９９の会話)
    /// </summary>
    private void PlayEvent101()
    {
        // Event 101 opens with the flip coroutine. The dialogue begins only when that coroutine
        // calls StartTalkEvent101 at its end.
        StartCoroutine(FlipChara());
    }

    /// <summary>
    /// 目が覚めた時のＣＲー９９９表情変化
    /// </summary>
    private IEnumerator FlipChara()
    {
        // The animation object stays active for the whole flip sequence and is switched off again
        // just before the talk starts.
        uiGroup101.charaAnim.SetActive(true);

        // The timeline is a 1.5 s pause, then four 1.0 s steps. The first line therefore appears
        // about 5.5 s after event 101 starts, with the character shown mirrored, normal, mirrored,
        // normal in turn.
        yield return new WaitForSeconds(1.5f);

        // An x scale of -1 mirrors the character horizontally. Assigning a Vector2 to localScale
        // converts it to a Vector3 with z set to 0.
        uiGroup101.chara.localScale = new Vector2(-1, 1);

        yield return new WaitForSeconds(1.0f);

        uiGroup101.chara.localScale = new Vector2(1, 1);

        yield return new WaitForSeconds(1.0f);

        uiGroup101.chara.localScale = new Vector2(-1, 1);

        yield return new WaitForSeconds(1.0f);

        // The sequence ends on scale (1, 1), so the character is left in its unmirrored facing
        // when the dialogue starts.
        uiGroup101.chara.localScale = new Vector2(1, 1);

        yield return new WaitForSeconds(1.0f);

        // The animation object is deactivated before StartTalkEvent101 runs, so it is not active
        // during the dialogue.
        uiGroup101.charaAnim.SetActive(false);

        StartTalkEvent101();
    }

    /// <summary>
    /// 目が覚めた時のＣＲー９９９の会話
    /// </summary>
    private void StartTalkEvent101()
    {
        // talkIndex is reset before InitTalkObject because SetMessageEvent101, passed as the
        // callback, reads talkIndex to choose the first line.
        talkIndex = 0;

        // Unlike events 102 to 104, the callback here is the message method itself, with no delay
        // coroutine. The flip sequence already comes before it.
        InitTalkObject(uiGroup101.talkObjectParent, SetMessageEvent101);
    }

    /// <summary>
    /// 目が覚めた時のＣＲー９９９の会話
    /// </summary>
    private void SetMessageEvent101()
    {
        // Re-enables taps on every step, including the final call that switches to the tutorial.
        tapMessageEnable = true;

        // talkIndex values 0 to 23 each map to one line. Any value of 24 or more, or any negative
        // value, falls to default. Cases that set only message keep balloonType and charaType as
        // those fields stand when this method is entered.
        switch (talkIndex)
        {
            case 0:
                message = "…………え？";
                break; 
 
            case 1:
                message = "ここは…\nボクの知っている世界なの？";
                break;

            case 2:
                message = "あんなに人がいっぱいいたのに…\n誰もいない";
                break;

            case 3:
                message = "一体、ボクはどのくらいの間\n眠っていたんだろう？？";
                break;

            case 4:
                balloonType = EventMessageBalloonType.Shout;
                message = "おーーーい！\n誰かいますかーー！";
                break;

            case 5:
                message = "誰か…………";
                break;

            case 6:
                message = "…………";
                break;

            case 7:
                // Case 7 uses Unknown as the speaker. Cases 9, 12, 18 and 20 use Navi.
                charaType = EventCharaType.Unknown;
                message = "（ポポッ）ハイ\u3000ゴヨウケン\u3000ハ\nナンデショウカ？";
                break;

            case 8:
                balloonType = EventMessageBalloonType.Surprised;
                message = "うわぁ！！\n誰！\u3000ダレ？";
                break;

            case 9:
                charaType = EventCharaType.Navi;
                message = "（ポポッ）ワタシハ\u3000アナタノ\nオンセイアシスタント\n【Biri】デス";
                break;

            case 10:
                balloonType = EventMessageBalloonType.Think;
                message = "そ、そういえばボクには\nBiriという音声アシスタントが\n搭載されていた事を忘れてた";
                break;

            case 11:
                message = "１人ぼっちじゃなくて\n少し安心したよ\nよろしくね、Biri";
                break;

            case 12:
                // Navi is assigned again here and at cases 18 and 20, because this method does not
                // reset charaType between cases.
                charaType = EventCharaType.Navi;
                message = "(ポポッ)スミマセン\nヨク キキトレマセンデシタ";
                break;

            case 13:
                balloonType = EventMessageBalloonType.Think;
                message = "そうだった……\nあまり会話のやりとりができない\n旧型のAIだった";
                break;

            case 14:
                // InactivateNPCTalkObject is called on the same step that shows this line, before
                // Show runs below.
                currentTalkObject.InactivateNPCTalkObject();
                message = "…それにしても\nこの世界に一体何が\n起きたんだろう？";
                break;

            case 15:
                message = "見渡す限りゴミだらけだ……";
                break;

            case 16:
                message ="……片付けよう!\n掃除をしよう！";
                break;

            case 17:
                message = "そうだ、ボクは掃除ロボット!\n今のボクにできるのは掃除だけ\nだから！";
                break;

            case 18:
                charaType = EventCharaType.Navi;
                message = "(ポポッ)ヒガシ\u3000ノ\nホウガク ニ\nセイメイ ハンノウ アリ";
                break;

            case 19:
                balloonType = EventMessageBalloonType.Shout;
                message = "…え！？";
                break;

            case 20:
                charaType = EventCharaType.Navi;
                message = "マチ\u3000ノ\u3000チカ\u3000ニ\nフクスウ \u3000ノ\u3000ハンノウ\u3000ヲ\nカクニン\u3000シマシタ";
                break;

            case 21:
                balloonType = EventMessageBalloonType.Shout;
                message = "ほ、ほんと！？\nもしかしたら人がまだ生きて\nいるかも！";
                break;

            case 22:
                message = "基地の東か……";
                break;

            case 23:
                message = "よし、掃除をしながら\n東に向かってみよう";
                break;

            default:
                // Reached once talkIndex passes 23. The flag then sends this call into the
                // tutorial branch instead of Show.
                tutorial = true;
                break;

        }

        // tutorial is tested before message, so once the flag is true the tutorial opens even if
        // message still holds text from an earlier step. Nothing in this class clears the flag.
        if (tutorial)
        {
            // Hides the whole balloon set before the tutorial panel is filled and shown.
            uiGroup101.talkObjectParent.gameObject.SetActive(false);

            ShowTutorial101();
        }
        else if (!string.IsNullOrEmpty(message))
        {
            // Show runs only for a non-empty message. Steps that assign no message leave the field
            // as it was on entry.
            currentTalkObject.Show(balloonType, charaType, message);
        }
    }

    /// <summary>
    /// 目が覚めた時のＣＲー９９９のイベント終了後説明
    /// </summary>
    private void ShowTutorial101()
    {
        // The panel texts are written on each call before ShowTutorial, so the same tutorial
        // objects carry whatever text this event assigns.
        uiGroup101.tutorialTitle.text = "ゴミを除去しよう！";
        uiGroup101.tutorialExplain.text = "光っているゴミをタップすると\n除去します。\nゴミを除去すると道を発見したり\n街や遺跡が出現したりします。";
        uiGroup101.buttonText.text = "OK";

        // No follow-up method is passed, so event 101 ends with this single panel.
        ShowTutorial(uiGroup101.tutorial, uiGroup101.tutorialPanel);
    }

    /// <summary>
    /// 関連メソッド呼び出し(出てきた子供との１回目の出会いの会話)
    /// </summary>
    private void PlayEvent102()
    {
        // Reset here so that the first SetMessageEvent102 call, reached through StartTalkEvent102,
        // reads step 0.
        talkIndex = 0;

        // The callback is StartTalkEvent102, which waits 0.5 s before the first line instead of
        // showing it immediately.
        InitTalkObject(uiGroup102.talkObjectParent, StartTalkEvent102);
    }

    /// <summary>
    /// 出てきた子供との１回目の出会いの会話
    /// </summary>
    private void StartTalkEvent102()
    {
        // Wraps the delay coroutine in a void method so it can be passed to InitTalkObject, in the
        // same place where event 101 passes its message method.
        StartCoroutine(WaitAndStartTalkEvent102());
    }

    /// <summary>
    /// 出てきた子供との１回目の出会いの会話
    /// </summary>
    private IEnumerator WaitAndStartTalkEvent102()
    {
        // A 0.5 s pause between setting up the talk object and showing the first line.
        yield return new WaitForSeconds(0.5f);

        SetMessageEvent102();
    }

    /// <summary>
    /// 出てきた子供との１回目の出会いの会話
    /// </summary>
    private void SetMessageEvent102()
    {
        tapMessageEnable = true;

        // Steps 0 to 80 each map to one step, and 81 or more falls to default and starts the
        // two-panel tutorial. Steps 3, 4 and 11 drive a fade, a flash and popup, and a sound, and
        // none of them assigns message.
        switch (talkIndex)
        {
            case 0:
                message = "着いた……\nここが人間の生命反応が\nあった街だな";
                break;

            case 1:
                message = "たしか、この街の地下に\n複数の生命反応ありと\nBiriが言ってたっけ？";
                break;

            case 2:
                message = "よしっ！\u3000行ってみよう！";
                break;

            case 3:
                // Called before PlayFadeAnim, so the main character's talk object is dealt with
                // before the fade begins.
                currentTalkObject.InactivateMainCharaTalkObject();

                // Passes null as the second argument, OnNextAfterFadeOut as the method to call
                // afterwards, and 0.8 as the last argument. This step sets no message.
                PlayFadeAnim(uiGroup102.fadeImage, null, OnNextAfterFadeOut, 0.8f);
                break;

            case 4:
                // Plays the Flash effect with both flags false, then shows screenSprite in the
                // popup object on the same step.
                SoundManager.Instance.PlaySE(SEIndex.Flash, false, false);

                // The popup opened here stays up through steps 5 to 11 and is closed at step 12.
                currentTalkObject.ActivatePopupObject(uiGroup102.screenSprite);
                break;

            case 5:
                balloonType = EventMessageBalloonType.Surprised;
                message = "うわあぁぁぁ！！\u3000でたぁーー！！";
                break;

            case 6:
                message = "……って、…に……人間？\n……こ、子供？？";
                break;

            case 7:
                message = "生命反応はたしかに\nこの子達からのものだけど…\n寝てるのかな？";
                break;

            case 8:
                message = "いつから寝ているんだろ？\nひょっとして、ボクよりもっと\n前から…？";
                break;

            case 9:
                message = "……まぁ、いいや\nとりあえず起こして聞いてみよ";
                break;

            case 10:
                message = "スリープ解除ボタン……ポチっと！";
                break;

            case 11:
                // This step only plays the CreateItem sound at 1f and sets no text.
                PlaySE(SEIndex.CreateItem, 1f);
                break;

            case 12:
                // Closes the popup opened at step 4 before this step's line is shown.
                currentTalkObject.InactivatePopupObject();
                message = "あっ、5人とも起きたみたいだ";
                break;

            case 13:
                charaType = EventCharaType.Child1;
                message = "うーん……\nあれ？\u3000ココは？？";
                break;

            case 14:
                message = "おはようございます。\nここは街の地下室だよ";
                break;

            case 15:
                charaType = EventCharaType.Child1;
                balloonType = EventMessageBalloonType.Surprised;
                message = "！！！";
                break;

            case 16:
                charaType = EventCharaType.Child2;
                balloonType = EventMessageBalloonType.Shout;
                message = "うわー！！\u3000ロボットだぁー！\nすっげぇー！\u3000しゃべったぞー！";
                break;

            case 17:
                charaType = EventCharaType.Child3;
                balloonType = EventMessageBalloonType.Shout;
                message = "え？マジマジ？あー！ほんとだ！\nロボットだ！動いてる！";
                break;

            case 18:
                message = "あれ？キミたち\nもしかしてボクが珍しいの？";
                break;

            case 19:
                charaType = EventCharaType.Child4;
                balloonType = EventMessageBalloonType.Shout;
                message = "あたりまえでしょ！ロボットと\n人間がこうして話しているなんて\nマンガやアニメの世界みたい！";
                break;

            case 20:
                message = "…えーっと\nキミたちが生まれた年は？";
                break;

            case 21:
                charaType = EventCharaType.Child5;
                message = "SHOWA-055だね";
                break;

            case 22:
                balloonType = EventMessageBalloonType.Shout;
                message = "SHOWA-055！？";
                break;

            case 23:
                balloonType = EventMessageBalloonType.Shout;
                message = "ボクが造られた年から\n1000年も前の時代じゃないか！";
                break;

            case 24:
                charaType = EventCharaType.Unknown;
                message = "お目覚めでしょうか？\n子供達よ。グッモーニン！";
                break;

            case 25:
                balloonType = EventMessageBalloonType.Surprised;
                message = "うわあっ！！\u3000だ、誰！？\n他にも人間がいたの？？";
                break;

            case 26:
                // From here on, each MotherCom line sets charaType itself, because the field is
                // not reset between cases.
                charaType = EventCharaType.MotherCom;
                message = "いいえ、わたしはこの惑星の\n生物管理の役割を担う\nマザーコンピュータ";
                break;

            case 27:
                charaType = EventCharaType.MotherCom;
                message = "この子供達の生命を維持する為に\n長年システムを管理しています";
                break;

            case 28:
                message = "マザーコンピュータ……\nお、おはようございます！";
                break;
            case 29:
                message = "ボクはCR-999。\nお掃除ロボットです！";
                break;
            case 30:
                charaType = EventCharaType.MotherCom;
                message = "グッモーニン、CR-999。\nトイレ掃除ロボットですか？\nとてもお似合いな仕事ですね";
                break;

            case 31:
                balloonType = EventMessageBalloonType.Think;
                message = "いや、トイレ掃除じゃなくて……\nさらっとヒドイこと言うなぁ……";
                break;

            case 32:
                charaType = EventCharaType.MotherCom;
                message = "さぁ子供たちよ。時は来ました。\nこれからこの滅びた惑星を復興し\n再び繁栄させるのです";
                break;

            case 33:
                charaType = EventCharaType.Child1;
                balloonType = EventMessageBalloonType.Shout;
                message = "イエス、マザー！！";
                break;

            case 34:
                balloonType = EventMessageBalloonType.Surprised;
                message = "え、ええ！？ちょっと待って！\n何？今のやりとり何？\n惑星の復興？繁栄？？";
                break;

            case 35:
                charaType = EventCharaType.Child2;
                message = "俺達はそのために生まれてきたん\nだもん。当たり前なんだよ";
                break;

            case 36:
                charaType = EventCharaType.Child4;
                message = "惑星が壊れたら私達が作り直す。\nそれで大人になったらたくさん\n子供を作って人間を増やすの";
                break;

            case 37:
                charaType = EventCharaType.Child1;
                message = "これが僕らの「しめい」なんだ\n……博士にそう教わったんだよ";
                break;

            case 38:
                balloonType = EventMessageBalloonType.Shout;
                message = "な、なんだって……！？";
                break;

            case 39:
                message = "つまり、この子たちは人類が\n滅びた時のために用意された……";
                break;

            case 40:
                charaType = EventCharaType.MotherCom;
                message = "そうですよ、CR-999。\nこの子達は『スリープチルドレン』\n人類最後の『希望の種』です";
                break;

            case 41:
                charaType = EventCharaType.MotherCom;
                message = "この子達は遠い昔\n人間の科学者達により選抜された\n『優秀な人間の遺伝子』なのです";
                break;

            case 42:
                message = "希望の種……優秀な人間の遺伝子……\nじゃあこの子達はまるで……";
                break;

            case 43:
                charaType = EventCharaType.MotherCom;
                message = "色々思うところはあるでしょう\nしかし、人類をこの惑星から\n絶やすわけにはいかないのです";
                break;

            case 44:
                message = "……";
                break;

            case 45:
                charaType = EventCharaType.MotherCom;
                message = "CR-999……\nあなたにお願いがあります";
                break;

            case 46:
                charaType = EventCharaType.MotherCom;
                message = "あなたが目覚め、この子達を\n起こしたのも何かの縁です";
                break;

            case 47:
                charaType = EventCharaType.MotherCom;
                message = "この子達の手助けをして\nもらえませんか？";
                break;

            case 48:
                message = "え？\nボクがこの子たちのことを？";
                break;

            case 49:
                charaType = EventCharaType.MotherCom;
                message = "この子供達は優秀な遺伝子を持つ\n者達とはいえ、まだ幼過ぎます";
                break;

            case 50:
                charaType = EventCharaType.MotherCom;
                message = "いずれ子供達は成長し自らの力で\nこの惑星を復興できるでしょう。\nそれまでの間で構いません";
                break;

            case 51:
                charaType = EventCharaType.MotherCom;
                message = "あなたはパワーもありそうですし\n搭載されたAIも旧型ながら\nなかなか優秀です";
                break;

            case 52:
                charaType = EventCharaType.MotherCom;
                message = "………";
                break;

            case 53:
                charaType = EventCharaType.MotherCom;
                message = "容姿は残念な感じですが";
                break;

            case 54:
                balloonType = EventMessageBalloonType.Think;
                message = "……褒めて、落とす……";
                break;

            case 55:
                message = "で、でもボクはただの掃除ロボ\nそんな人助けなんてできるか\nどうか……";
                break;

            case 56:
                charaType = EventCharaType.MotherCom;
                message = "そもそも子供達を起こした\nのはあなたですからね\nちゃんと責任を取って下さい";
                break;

            case 57:
                balloonType = EventMessageBalloonType.Think;
                message = "あ！！\n……そ、そうだった！";
                break;

            case 58:
                charaType = EventCharaType.MotherCom;
                message = "よろしく頼みましたよ、CR-999";
                break;

            case 59:
                message = "うぅ……";
                break;

            case 60:
                charaType = EventCharaType.MotherCom;
                balloonType = EventMessageBalloonType.Surprised;
                message = "返事っ！！！";
                break;

            case 61:
                balloonType = EventMessageBalloonType.Surprised;
                message = "イ、イエス、マザー！！！";
                break;

            case 62:
                charaType = EventCharaType.MotherCom;
                message = "よろしい\nこれで、私も役目を終わりです";
                break;

            case 63:
                charaType = EventCharaType.MotherCom;
                message = "……コンピュータとはいえ\n私も少々歳を取り\n過ぎましたね";
                break;

            case 64:
                charaType = EventCharaType.MotherCom;
                message = "そろそろ……\n静かに休ませて下さい";
                break;

            case 65:
                message = "マザー……";
                break;

            case 66:
                charaType = EventCharaType.MotherCom;
                message = "グッナイ、CR-999。\nあなたは『正しいゴミ掃除』を\nお願いし…ま…す……よ………";
                break;

            case 67:
                charaType = EventCharaType.Navi;
                message = "（ポポッ）マザーコンピュータ\nカラノ\u3000ツウシン\u3000トゼツ";
                break;

            case 68:
                // Closes the NPC talk object on this step. Steps 69 to 78 set child speakers again
                // through charaType.
                currentTalkObject.InactivateNPCTalkObject();
                balloonType = EventMessageBalloonType.Think;
                message = "……。\n正しい……ゴミ掃除……？\n何の事だろう？";
                break;

            case 69:
                charaType = EventCharaType.Child2;
                message = "おーい、ロボー\n僕らの仕事、手伝ってくれるんで\nしょー？早速お願いしていい？";
                break;

            case 70:
                charaType = EventCharaType.Child3;
                message = "あっちの方にある遺跡に\n僕らの時代に使ってたものが\n沢山あるから、取ってきてよー";
                break;

            case 71:
                message = "あ、ああ。はいはい。…あっち？\n遺跡ってどこにあるの？";
                break;

            case 72:
                charaType = EventCharaType.Child5;
                message = "この街から東に進むと見えてくる\nと思う。結構遠いと思うから\n頑張ってね";
                break;

            case 73:
                charaType = EventCharaType.Child4;
                message = "あ、そうだ！\nロボ、この採掘機を持ってって";
                break;

            case 74:
                charaType = EventCharaType.Child4;
                message = "長い間使われてないから\n遺跡の中はもうゴミだらけ\nだと思うの";
                break;

            case 75:
                charaType = EventCharaType.Child4;
                message = "これを使えば色々なものを\n発掘できるはずよ";
                break;

            case 76:
                message = "うん、ありがとう！\n使ってみる！";
                break;

            case 77:
                message = "じゃあ、みんな。\nしばらくこの街で待ってて！";
                break;

            case 78:
                charaType = EventCharaType.Child1;
                message = "オッケー！待ってるよ。\n早く帰ってきてね！";
                break;

            case 79:
                currentTalkObject.InactivateNPCTalkObject();
                balloonType = EventMessageBalloonType.Think;
                message = "マザー、とりあえずゴミ掃除と\n人助け、頑張ってみます！";
                break;

            case 80:
                balloonType = EventMessageBalloonType.Think;
                message = "長い間お疲れ様でした……\nゆっくり休んで下さい";
                break;
                
            default:
                // Reached at talkIndex 81.
                tutorial = true;
                break;

        }

        // Same order as event 101: the tutorial flag takes priority over any text still in
        // message.
        if (tutorial)
        {
            uiGroup102.talkObjectParent.gameObject.SetActive(false);

            ShowTutorial102_1();
        }
        else if (!string.IsNullOrEmpty(message))
        {
            currentTalkObject.Show(balloonType, charaType, message);
        }
    }

    /// <summary>
    /// 出てきた子供との１回目の出会いのイベント終了後説明１
    /// </summary>
    private void ShowTutorial102_1()
    {
        uiGroup102.tutorialTitle.text = "街を発展させよう！";
        uiGroup102.tutorialExplain.text = "街の住人が抱えている問題を解決して\nあげましょう。\n\n住人の問題が解決されると街はさらに\n発展し、製作可能な特産品の種類が\n増えます。";
        uiGroup102.buttonText.text = "OK";

        // Passes ShowTutorial102_2 as the follow-up, so the second panel is filled and shown only
        // once ShowTutorial invokes it.
        ShowTutorial(uiGroup102.tutorial, uiGroup102.tutorialPanel, ShowTutorial102_2);
    }

    /// <summary>
    /// 出てきた子供との１回目の出会いのイベント終了後説明２
    /// </summary>
    private void ShowTutorial102_2()
    {
        uiGroup102.tutorialTitle2.text = "特産品を製作しよう！";
        uiGroup102.tutorialExplain2.text = "街の特産品は基地で製作することが\nできます。\n\n今後役立つことがあるかもしれません\nので、どんどん製作することをおすすめします。";
        uiGroup102.buttonText2.text = "OK";

        // The second panel uses the objects ending in 2. It passes no further method, which ends
        // event 102.
        ShowTutorial(uiGroup102.tutorial2, uiGroup102.tutorialPanel2);
    }

    /// <summary>
    /// 関連メソッド呼び出し( 遺跡への到着会話)
    /// </summary>
    private void PlayEvent103()
    {
        // Reset here so the delayed first call of SetMessageEvent103 reads step 0.
        talkIndex = 0;

        InitTalkObject(uiGroup103.talkObjectParent, StartTalkEvent103);
    }

    /// <summary>
    /// 遺跡への到着会話
    /// </summary>
	private void StartTalkEvent103()
    {
        StartCoroutine(WaitAndStartTalkEvent103());
    }

    /// <summary>
    /// 遺跡への到着会話
    /// </summary>
    private IEnumerator WaitAndStartTalkEvent103()
    {
        // Same 0.5 s lead-in as event 102.
        yield return new WaitForSeconds(0.5f);
        
        SetMessageEvent103();
    }

    /// <summary>
    /// 遺跡への到着会話
    /// </summary>
    private void SetMessageEvent103()
    {
        tapMessageEnable = true;

        // Covers steps 0 to 11, and 12 or more starts the tutorial. Step 3 fades the way step 3 of
        // event 102 does. Step 7 only plays the Flash sound.
        switch (talkIndex)
        {
            case 0:
                message = "やっと着いた……\nここが遺跡に違いない";
                break;

            case 1:
                message = "この中にたしかあの子達の時代に\n使っていたものが残されていると\n言ってたな";
                break;

            case 2:
                message = "何か役に立つものはあるかなぁ？\nよし、中に入ってみよう";
                break;

            case 3:
                currentTalkObject.InactivateMainCharaTalkObject();
                
                 // Same fade call and 0.8 argument as in event 102, but on uiGroup103's fade
                 // image.
                 PlayFadeAnim(uiGroup103.fadeImage, null, OnNextAfterFadeOut, 0.8f);

                break;

            case 4:
                message = "暗いなぁ……\n何も見えないや……そうだ！";
                break;

            case 5:
                message = "Biri、暗視システムをONにして";
                break;

            case 6:
                charaType = EventCharaType.Navi;
                message = "（ポポッ）ハイ\u3000スイッチ\u3000ヲ\nオン\u3000ニ\u3000シマス";
                break;

            case 7:
                // Plays Flash at 1f. This step sets no message text.
                PlaySE(SEIndex.Flash, 1f);
                break;

            case 8:
                message = "ありがとう！\n暗視システムは壊れていないみたい";
                break;

            case 9:
                message = "うーん……予想通りゴミの山だ";
                break;

            case 10:
                message = "たしか発掘機を借りたっけ\nこれを使えば奥に進めそうだ";
                break;

            case 11:
                balloonType = EventMessageBalloonType.Shout;
                message = "よぉーし！\n役に立ちそうなものを\n発掘して持って帰ろう！";
                break;

            default:
                tutorial = true;
                break;

        }

        if (tutorial)
        {
            uiGroup103.talkObjectParent.gameObject.SetActive(false);

            ShowTutorial103();
        }
        else if (!string.IsNullOrEmpty(message))
        {
            currentTalkObject.Show(balloonType, charaType, message);
        }
    }

    /// <summary>
    /// 遺跡への到着説明
    /// </summary>
    private void ShowTutorial103()
    {
        uiGroup103.tutorialTitle.text = "遺跡を発掘しよう！";
        uiGroup103.tutorialExplain.text = "遺跡を発掘することで、\n様々な遺物を最大10個入手できます。\n\n発掘には発掘機の充電が必要となるため\n連続では行えませんが\nこの惑星では遺物が意外と人気ですので\n持っておくと役立つかもしれません。";
        uiGroup103.buttonText.text = "OK";

        // A single panel, with no second tutorial for event 103.
        ShowTutorial(uiGroup103.tutorial, uiGroup103.tutorialPanel);
    }

    /// <summary>
    /// 関連メソッド呼び出し(設計図発掘の時の会話)
    /// </summary>
    private void PlayEvent104()
    {
        // Reset here so the delayed first call of SetMessageEvent104 reads step 0.
        talkIndex = 0;

        InitTalkObject(uiGroup104.talkObjectParent, StartTalkEvent104);
    }

    /// <summary>
    /// 設計図発掘の時の会話
    /// </summary>
    private void StartTalkEvent104()
    {
        StartCoroutine(WaitAndStartTalkEvent104());
    }

    /// <summary>
    /// 設計図発掘の時の会話
    /// </summary>
    private IEnumerator WaitAndStartTalkEvent104()
    {
        // A 0.2 s lead-in, shorter than the 0.5 s used by events 102 and 103.
        yield return new WaitForSeconds(0.2f);

        SetMessageEvent104();
    }


    /// <summary>
    /// 設計図発掘の時の会話
    /// </summary>
    private void SetMessageEvent104()
    {
        tapMessageEnable = true;

        // Steps 0 to 6 show lines. From 7 the tutorial starts.
        switch (talkIndex)
        {
            case 0:
                message = "ん？なんだこれは？";
                break;

            case 1:
                message = "……設計図？";
                break;

            case 2:
                balloonType = EventMessageBalloonType.Shout;
                message = "あ！これは\n工業用ドリルの設計図だよ！";
                break;

            case 3:
                message = "すごい！ボクが持ってるものより\nかなりパワーが出せる設計に\nなってる！";
                break;

            case 4:
                message = "必要な部品は全て基地に揃ってる";
                break;

            case 5:
                message = "この通りに製作したら\nもっと大きなゴミが壊せるかも！";
                break;

            case 6:
                message = "よし！基地で製作してみよう！";
                break;

            default:
                tutorial = true;
                break;
        }

        if (tutorial)
        {
            uiGroup104.talkObjectParent.gameObject.SetActive(false);

            ShowTutorial104();
        }
        else if (!string.IsNullOrEmpty(message))
        {
            currentTalkObject.Show(balloonType, charaType, message);
        }
    }

    /// <summary>
    /// 設計図発掘のイベント終了後説明
    /// </summary>
    private void ShowTutorial104()
    {
        uiGroup104.tutorialTitle.text = "パーツを強化しよう！";
        uiGroup104.tutorialExplain.text = "基地ではドリルやバッテリーを\n製作して強化することができます。\n\nドリルを強化することにより\n今まで掃除できなかったゴミも\n掃除出来るようになります。\n「設計図」を入手したらパーツを強化\nしましょう。";
        uiGroup104.buttonText.text = "OK";

        // A single panel closes event 104.
        ShowTutorial(uiGroup104.tutorial, uiGroup104.tutorialPanel);
    }

    /// <summary>
    /// 関連メソッド呼び出し(エリア１クリア後の会話と移動説明など)
    /// </summary>
    private void PlayEvent190()
    {
        // Event 190 starts from the result window. ShowResult receives 1, the result UI group and
        // StartTalkEvent190, and the dialogue starts only through that callback.
        ShowResult(1, uiGroup190.resultGroup, StartTalkEvent190);
    }

    /// <summary>
    /// エリア１クリア後の会話と移動説明
    /// </summary>
    private void StartTalkEvent190()
    {
        // The AreaClear BGM is started with true before the dialogue, and nothing in this class
        // stops it.
        SoundManager.Instance.PlayBGM(BGMIndex.AreaClear, true);

        // Reset before InitTalkObject, whose callback SetMessageEvent190 reads the index directly,
        // because this event has no delay coroutine.
        talkIndex = 0;

        InitTalkObject(uiGroup190.talkObjectParent, SetMessageEvent190);
    }
  
    /// <summary>
    /// エリア１クリア後の会話
    /// </summary>
    private void SetMessageEvent190()
    {
        tapMessageEnable = true;

        // Steps 0 to 15 show lines, and 16 or more starts the two-panel movement tutorial. Steps 3
        // to 6 show text with Child1 as the speaker.
        switch (talkIndex)
        {
            case 0:
                message = "よし、だいぶキレイになった！\nゴミのないきれいな景色は\nやっぱり気持ちがいいね";
                break;

            case 1:
                charaType = EventCharaType.Navi;
                message = "（ポポッ）アナタニ\u3000メール\u3000ガ\nトドキマシタ";
                break;

            case 2:
                message = "……ん？\n子供たちからのメールだ";
                break;

            case 3:
                charaType = EventCharaType.Child1;
                message = "「ありがとうロボ！\nもってきてくれたものはかなり\n使えるものばかりだったよ」";
                break;

            case 4:
                charaType = EventCharaType.Child1;
                message = "「僕らはこれらを使ってしばらく\nこの街を直しているから\n心配しなくて大丈夫だよ」";
                break;

            case 5:
                charaType = EventCharaType.Child1;
                message = "「ロボはいっぱいゴミを拾って\nこの惑星をきれいにしてね」";
                break;

            case 6:
                charaType = EventCharaType.Child1;
                message = "「また困ったら連絡するよ！\nまたね、バイバイ」";
                break;

            case 7:
                // Closes the NPC talk object before the remaining monologue. Step 13 still sets
                // Navi as charaType for its own line.
                currentTalkObject.InactivateNPCTalkObject();
                message = "良かった。発掘したものは役に\n立っているみたいだ\n順調に街が復興するといいなぁ";
                break;

            case 8:
                message = "それにしても、まだあの子達以外\nにも生存している人間がいた事は\n本当に良かったよ";
                break;

            case 9:
                message = "他の街も復興のために色々と必要\nなものがあるだろう。\nボクもなるべく協力しよう";
                break;

            case 10:
                message = "ゴミを拾いながら復興の手伝いを\nする。ボクの目標は決まった！";
                break;

            case 11:
                message = "きっとボクだけが再起動したのは\n神様がボクに与えてくれた\n「使命」なんだ";
                break;

            case 12:
                balloonType = EventMessageBalloonType.Shout;
                message = "よーし！頑張るぞー！\nボクの全エネルギーが完全に\n尽きるまで！";
                break;

            case 13:
                charaType = EventCharaType.Navi;
                message = "（ポポッ）ハイ\u3000エネルギー\u3000ノ\nザンリョウ ヲ\u3000カクニン\nシマスカ？";
                break;

            case 14:
                message = "……あ。\nいやいや！いいよ、Biri！";
                break;

            case 15:
                balloonType = EventMessageBalloonType.Think;
                message = "……それを聞くと自分の余命を\n宣告されてる気分になっちゃう\nじゃん";
                break;

            default:
                // Reached at talkIndex 16.
                tutorial = true;
                break;
      }

        if (tutorial)
        {
            uiGroup190.talkObjectParent.gameObject.SetActive(false);

            ShowTutorial190_1();
        }
        else if (!string.IsNullOrEmpty(message))
        {
            currentTalkObject.Show(balloonType, charaType, message);
        }
    }

    /// <summary>
    /// エリア１クリア後の移動説明１
    /// </summary>
    private void ShowTutorial190_1()
    {
        uiGroup190.tutorialTitle.text = "他のエリアへ移動";
        uiGroup190.tutorialExplain.text = "他のエリアへ移動するには\n画面下のマップボタンを押した後に\n移動したいエリアを選択します。";
        uiGroup190.buttonText.text = "OK";

        // Chains to ShowTutorial190_2 as the follow-up panel.
        ShowTutorial(uiGroup190.tutorial, uiGroup190.tutorialPanel, ShowTutorial190_2);
    }

    /// <summary>
    /// エリア１クリア後の移動説明２
    /// </summary>
    private void ShowTutorial190_2()
    {
        uiGroup190.tutorialTitle2.text = "他のエリアも掃除しよう";
        uiGroup190.tutorialExplain2.text = "他のエリアで掃除をするためには、\nそのエリアへ行くための道を掃除して\nCR-999が移動できるようにする必要\nがあります。";
        uiGroup190.buttonText2.text = "OK";

        // The last panel of event 190, shown with no further method.
        ShowTutorial(uiGroup190.tutorial2, uiGroup190.tutorialPanel2);
    }
}
