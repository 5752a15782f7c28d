/// <summary>
/// ガレキの撤去率のほかにマップのクリアに必要な条件
/// </summary>
public enum MapClearCondition
{
    /// <summary>条件あり（イベントで達成する）</summary>
    None,

    /// <summary>撤去率のほかに条件なし</summary>
    Nothing
}
