/// <summary>
/// マップエディットのデータ操作の種類
/// </summary>
public enum MapEditDataControlMode
{
    /// <summary>読み込み直す</summary>
    Reload,

    /// <summary>保存</summary>
    Save,

    /// <summary>削除</summary>
    Delete
}
