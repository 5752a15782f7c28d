using UnityEngine;

/// <summary>
/// 端末に保存するデータの読み書き（PlayerPrefs）
/// </summary>
public static class SaveDataControl
{
    /// <summary>
    /// 文字列データの取得（保存されていなければ空文字）
    /// </summary>
    public static string GetStringData(string key)
    {
        // Keys that are missing come back as an empty string, never null.
        return PlayerPrefs.GetString(key, string.Empty);
    }

    /// <summary>
    /// 文字列データの設定（端末への書き込みは Flush で行う）
    /// </summary>
    public static void SetStringData(string key, string value)
    {
        // This only stages the value in PlayerPrefs. Storage is written when Flush calls
        // PlayerPrefs.Save.
        PlayerPrefs.SetString(key, value);
    }

    /// <summary>
    /// 設定したデータを端末に書き込む
    /// </summary>
    public static void Flush()
    {
        PlayerPrefs.Save();
    }
}
