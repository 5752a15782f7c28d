/// <summary>
/// BGMの種類（SoundController.bgmControl.audioClips_BGM の並び順）
/// </summary>
public enum BGMIndex
{
    /// <summary>再生しない</summary>
    None = -1,

    /// <summary>オープニング</summary>
    Opening,

    /// <summary>基地</summary>
    Home,

    /// <summary>エリアクリア</summary>
    AreaClear,

    /// <summary>エンディング</summary>
    Ending
}
