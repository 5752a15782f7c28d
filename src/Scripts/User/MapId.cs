/// <summary>
/// マップ（エリア）ID
/// </summary>
public enum MapId
{
    Map1 = 1,
    Map2 = 2,
    Map3 = 3,
    Map4 = 4,
    Map5 = 5,
    Map6 = 6
}
