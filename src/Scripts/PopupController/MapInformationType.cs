/// <summary>マップ選択メニューで各マップに表示する情報の種類</summary>
public enum MapInformationType
{
    /// <summary>探索率（ガレキの撤去率）</summary>
    Progress,

    /// <summary>見つけた施設（都市・遺跡・生産）の数</summary>
    Facility
}
