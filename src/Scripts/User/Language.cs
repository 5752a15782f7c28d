/// <summary>
/// 言語（言語選択ボタンの並び順）
/// </summary>
public enum Language
{
    /// <summary>日本語</summary>
    Japanese,

    /// <summary>英語</summary>
    English,

    /// <summary>韓国語</summary>
    Korean
}
