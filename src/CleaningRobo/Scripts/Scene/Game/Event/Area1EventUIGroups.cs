using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// Serializable, so Unity shows and saves this group's references inline on the controller in the
/// Inspector. They are read only when event 101 runs, and an unassigned one fails at that point.
/// charaAnim and chara are used only by FlipChara.
/// </summary>
[System.Serializable]
public class EventUIGroup101
{
    /// <summary>
    /// 氷漬になったマザーコンピュータ外ので目が覚めた時のＣＲー９９９表情変化制御用
    /// </summary>
    public GameObject charaAnim;

    /// <summary>
    /// ＣＲー９９９
    /// </summary>
    public Transform chara;

    /// <summary>
    /// 吹き出しセット
    /// </summary>
    public Transform talkObjectParent;

    /// <summary>
    /// チュートリアル
    /// </summary>
    public GameObject tutorial;

    /// <summary>
    /// チュートリアル用Panel
    /// </summary>
    public Transform tutorialPanel;

    /// <summary>
    /// チュートリアル用タイトル
    /// </summary>
    public Text tutorialTitle;

    /// <summary>
    /// チュートリアル用説明
    /// </summary>
    public Text tutorialExplain;

    /// <summary>
    /// チュートリアル用説明Button
    /// </summary>
    public Text buttonText;
}

/// <summary>
/// Holds two tutorial sets because event 102 shows two panels in a row. screenSprite is the popup
/// image for step 4, and fadeImage is used by the fade at step 3.
/// </summary>
[System.Serializable]
public class EventUIGroup102
{
    /// <summary>
    /// 吹き出しセット
    /// </summary>
    public Transform talkObjectParent;

    /// <summary>
    /// MotherCom変更後
    /// </summary>
    public Sprite screenSprite;

    /// <summary>
    /// フェードアウト用黒画像
    /// </summary>
    public Image fadeImage;

    /// <summary>
    /// チュートリアル
    /// </summary>
    public GameObject tutorial;

    /// <summary>
    /// チュートリアル用Panel
    /// </summary>
    public Transform tutorialPanel;

    /// <summary>
    /// チュートリアル用タイトル
    /// </summary>
    public Text tutorialTitle;

    /// <summary>
    /// チュートリアル用説明
    /// </summary>
    public Text tutorialExplain;

    /// <summary>
    /// チュートリアル用説明Button
    /// </summary>
    public Text buttonText;

    /// <summary>
    /// チュートリアル
    /// </summary>
    public GameObject tutorial2;

    /// <summary>
    /// チュートリアル用Panel
    /// </summary>
    public Transform tutorialPanel2;

    /// <summary>
    /// チュートリアル用タイトル
    /// </summary>
    public Text tutorialTitle2;

    /// <summary>
    /// チュートリアル用説明
    /// </summary>
    public Text tutorialExplain2;

    /// <summary>
    /// チュートリアル用説明Button
    /// </summary>
    public Text buttonText2;
}

/// <summary>
/// fadeImage is used by the fade at step 3 of event 103. The other fields serve the talk and the
/// single tutorial panel.
/// </summary>
[System.Serializable]
public class EventUIGroup103
{
    /// <summary>
    /// 吹き出しセット
    /// </summary>
    public Transform talkObjectParent;

    /// <summary>
    /// フェードアウト用黒画像
    /// </summary>
    public Image fadeImage;

    /// <summary>
    /// チュートリアル
    /// </summary>
    public GameObject tutorial;

    /// <summary>
    /// チュートリアル用Panel
    /// </summary>
    public Transform tutorialPanel;

    /// <summary>
    /// チュートリアル用タイトル
    /// </summary>
    public Text tutorialTitle;

    /// <summary>
    /// チュートリアル用説明
    /// </summary>
    public Text tutorialExplain;

    /// <summary>
    /// チュートリアル用説明Button
    /// </summary>
    public Text buttonText;
}

/// <summary>
/// Has no fade or image fields, because event 104 uses only the talk parent and one tutorial panel.
/// </summary>
[System.Serializable]
public class EventUIGroup104
{
    /// <summary>
    /// 吹き出しセット
    /// </summary>
    public Transform talkObjectParent;

    /// <summary>
    /// チュートリアル
    /// </summary>
    public GameObject tutorial;

    /// <summary>
    /// チュートリアル用Panel
    /// </summary>
    public Transform tutorialPanel;

    /// <summary>
    /// チュートリアル用タイトル
    /// </summary>
    public Text tutorialTitle;

    /// <summary>
    /// チュートリアル用説明
    /// </summary>
    public Text tutorialExplain;

    /// <summary>
    /// チュートリアル用説明Button
    /// </summary>
    public Text buttonText;
}

/// <summary>
/// resultGroup is passed to ShowResult before the talk starts. The second tutorial set serves the
/// follow-up panel opened from ShowTutorial190_1.
/// </summary>
[System.Serializable]
public class EventUIGroup190
{
    /// <summary>
    ///　エリアクリア後リザルトウィンドウ
    /// </summary>
    public EventResultUIGroup resultGroup;

    /// <summary>
    /// 吹き出しセット
    /// </summary>
    public Transform talkObjectParent;

    /// <summary>
    /// チュートリアル
    /// </summary>
    public GameObject tutorial;

    /// <summary>
    /// チュートリアル用Panel
    /// </summary>
    public Transform tutorialPanel;

    /// <summary>
    /// チュートリアル用タイトル
    /// </summary>
    public Text tutorialTitle;

    /// <summary>
    /// チュートリアル用説明
    /// </summary>
    public Text tutorialExplain;

    /// <summary>
    /// チュートリアル用説明Button
    /// </summary>
    public Text buttonText;

    /// <summary>
    /// チュートリアル
    /// </summary>
    public GameObject tutorial2;

    /// <summary>
    /// チュートリアル用Panel
    /// </summary>
    public Transform tutorialPanel2;

    /// <summary>
    /// チュートリアル用タイトル
    /// </summary>
    public Text tutorialTitle2;

    /// <summary>
    /// チュートリアル用説明
    /// </summary>
    public Text tutorialExplain2;

    /// <summary>
    /// チュートリアル用説明Button
    /// </summary>
    public Text buttonText2;
}
