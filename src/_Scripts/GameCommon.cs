/*
 * Static helpers shared across scenes: they pick the scroll area size for normal play or the stage
 * editing tool, format the time left before a cool-time moment as minutes and seconds, and find
 * the centre or top centre of a group of connected tiles. They also hold one shared colour for
 * fade animations.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UniFramework.Generic;

public static class GameCommon
{
    public static Vector2 GetScrollSize(bool mapToolMode = false)
    {
        //ステージ編集ツール用ならサイズ変更
        if (mapToolMode)
        {
            return new Vector2(1750f, 1750f);
        }

        return new Vector2(1600f, 1600f);
    }
    public static string GetLeftTimeString(string dateTimeString)
    {
        CoolTimeManager manager = CoolTimeManager.Instance;
        var timeSpan = manager.GetDateTimeDiff(dateTimeString);
        // Only the Minutes and Seconds parts of the span are used, so hours and days are dropped:
        // 1h05m30s gives "05:30".
        string minuteString = string.Format("{0:00}", timeSpan.Minutes);
        string secondString = string.Format("{0:00}", timeSpan.Seconds);
        return minuteString + ":" + secondString;
    }

    public static Vector3 GetConnectedObjectCenterPosition(List<BaseObjectTileController> list)
    {
        //中央位置の取得
        float x = list.Average(o => o.transform.position.x);
        // LINQ Average and Max throw on an empty list, so callers must pass at least one tile.
        float y = list.Average(o => o.transform.position.y);
        // Z is always 1, whatever depth the tiles are at.
        return new Vector3(x, y, 1f);
    }
    public static Vector3 GetConnectedObjectTopCenterPosition(List<BaseObjectTileController> list)
    {
        //上部中央位置の取得
        float x = list.Average(o => o.transform.position.x);
        // Top centre uses the highest tile: tiles at y 0 and y 2 give y 2.
        float y = list.Max(o => o.transform.position.y);
        return new Vector3(x, y, 1f);
    }

    public static Color fadeAnimColor = Color.black;
}
