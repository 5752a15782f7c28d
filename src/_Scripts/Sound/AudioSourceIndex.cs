/// <summary>
/// SE用オーディオソースの番号（SoundController.seControl.seAudioSourceArray の並び順）
/// </summary>
public enum AudioSourceIndex
{
    /// <summary>ジングル（レベルアップ・エリアクリア）</summary>
    Jingle,

    /// <summary>ガレキ撤去</summary>
    SE1,

    /// <summary>発掘・購入・製造など</summary>
    SE2,

    /// <summary>出現</summary>
    SE3,

    /// <summary>結果・通知</summary>
    SE4,

    /// <summary>ボタン</summary>
    SE5,

    /// <summary>お知らせ</summary>
    SE6
}
