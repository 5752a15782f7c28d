/*
 * Runs the map, city map and split map editor scenes through a scripted Play driver against a
 * throwaway copy of the Resources folder, so editor saves land in a temp folder. The constructor
 * copies the resources into a uniquely named temp folder, points Application.dataPath at it and
 * only then creates Play; Dispose undoes those steps in reverse. Each test sends tap, call, wait
 * and show commands, then checks tile controller fields and the TestMap.txt written under
 * Data/Master. Data wraps the confirm, yes and done-popup sequence that save, reload and delete
 * share.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

// The map editors on a temporary copy of the resources, so that their saves stay out of the tree.
public class MapEditTests : IDisposable
{
    /// <summary>
    /// Captured by the field initializer, before the constructor swaps Application.dataPath, so
    /// Dispose can put the real path back.
    /// </summary>
    readonly string tree = Application.dataPath;
    /// <summary>
    /// The "N" format gives 32 hex digits without dashes, so every test instance gets its own
    /// folder and File.Copy never meets a file left by another run.
    /// </summary>
    readonly string copy = Path.Combine(Path.GetTempPath(), "cleaningrobo-assets-" + Guid.NewGuid().ToString("N"));
    readonly Play play;

    public MapEditTests()
    {
        // Without the test maps an example run may have left, so that each editor starts a new one.
        foreach (var file in Directory.GetFiles(Path.Combine(tree, "Resources"), "*", SearchOption.AllDirectories))
        {
            if (Path.GetFileName(file) == "TestMap.txt")
            {
                continue;
            }
            var target = Path.Combine(copy, Path.GetRelativePath(tree, file));
            // File.Copy does not create folders, so each target folder is made first; the call
            // does nothing when the folder already exists.
            Directory.CreateDirectory(Path.GetDirectoryName(target));
            // Copy without overwrite throws if the target exists, which the fresh Guid folder
            // rules out.
            File.Copy(file, target);
        }
        // Set before Play is constructed, so anything Play reads through Application.dataPath from
        // the start sees the copy.
        Application.dataPath = copy;
        play = new Play();
    }

    public void Dispose()
    {
        // Play is disposed while the data path still points at the copy; the path is restored
        // next, and only then is the copy deleted recursively.
        play.Dispose();
        Application.dataPath = tree;
        Directory.Delete(copy, true);
    }

    /// <summary>
    /// Path where an editor's test save lands, e.g. Saved("CityMap") gives
    /// copy/Resources/Data/Master/CityMap/TestMap.txt.
    /// </summary>
    string Saved(string folder)
    {
        return Path.Combine(copy, "Resources/Data/Master", folder, "TestMap.txt");
    }

    /// <summary>
    /// The cast throws InvalidCastException if the tile at that grid and column is not an edit
    /// tile, so only use it in editor scenes.
    /// </summary>
    static MapEditObjectTileController Tile(int gridNo, int columnNo)
    {
        return (MapEditObjectTileController)Play.Tile(gridNo, columnNo);
    }

    // Save, reload or delete through the data panel: confirm, yes, then the done popup.
    string Data(string type, string method)
    {
        // Script order: open data panel 1, press the action, answer yes, take the show output
        // while the done popup is still up, close it with OK, then toggle panel 1 again. The
        // returned text therefore holds the done popup message.
        return play.Do("call " + type + ".OnClickPanelButton 1", "wait 0.2", "call " + type + "." + method, "wait 0.2",
            "call MapEditUIController.OnClickYes", "wait 0.2", "show", "call MapEditUIController.OnClickOk", "wait 0.2",
            "call " + type + ".OnClickPanelButton 1", "wait 0.2");
    }

    [Fact]
    public void MapEditorPlacesErasesConnectsMarksCountsSavesReloadsAndDeletesTheTestMap()
    {
        // The constructor left out every TestMap.txt, so the file existing right after the scene
        // opens shows the map editor writes one on entry.
        var screen = play.Do("scene MapEditScene", "wait 0.2", "call MapEditSceneController.OnClickPanelButton 2", "wait 0.2", "show");
        Assert.True(File.Exists(Saved("Map")));
        Assert.Contains("KindName: ガレキ", screen);
        Assert.Contains("KindName: パンドラ", screen);

        // Selects object 20, rotates once and places it at (3,4), (4,4) and (5,5); the eraser then
        // clears only (5,5), leaving (3,4) at -90 degrees.
        play.Do("call MapEditSceneController.OnClickMapObjectButton 20", "wait 0.2", "call MapEditSceneController.OnClickRotationButton",
            "tap 3 4", "tap 4 4", "tap 5 5", "call MapEditSceneController.OnClickPanelButton 2", "wait 0.2",
            "call MapEditSceneController.OnClickEraserButton", "wait 0.2", "tap 5 5");
        Assert.Equal(20, Tile(3, 4).ObjectId);
        Assert.Equal(-90f, Tile(3, 4).ObjectRotationZ);
        Assert.Equal(0, Tile(5, 5).ObjectId);

        // Connection needs a split map id above 0.
        screen = play.Do("call MapEditSceneController.OnClickPanelButton 2", "wait 0.2", "call MapEditSceneController.OnClickConnectionButton",
            "wait 0.2", "tap 3 4", "wait 0.2", "show", "call MapEditUIController.OnClickOk", "wait 0.2");
        // The failing attempt must leave (3,4) unconnected.
        Assert.Contains("popupMessage: エラー / 分裂マップのIDが０はダメ！", screen);
        Assert.Equal(ConnectionType.None, Tile(3, 4).ObjectConnectionType);
        // With id 7 typed in, tapping (3,4) then (4,4) makes (3,4) the owner and (4,4) its sub,
        // which records owner grid 3 and shows 7.
        play.Do("call UI.InputField.set_text 7", "tap 3 4", "tap 4 4", "call MapEditSceneController.OnClickConnectionEndButton");
        Assert.Equal(ConnectionType.Sub, Tile(4, 4).ObjectConnectionType);
        Assert.Equal(3, Tile(4, 4).ObjectOwnerGridNo);
        Assert.Equal("7", Tile(4, 4).valueText.text);

        // Each mode is ended before the panel opens the next one: no-entry at (10,10), start point
        // at (11,11), height at (12,12).
        play.Do("call MapEditSceneController.OnClickPanelButton 2", "wait 0.2", "call MapEditSceneController.OnClickNoEntryButton", "wait 0.2",
            "tap 10 10", "call MapEditSceneController.OnClickNoEntryEndButton", "call MapEditSceneController.OnClickPanelButton 2", "wait 0.2",
            "call MapEditSceneController.OnClickStartPointButton", "wait 0.2", "tap 11 11");
        // Checked while start point mode is still on, before its end button.
        Assert.True(Tile(11, 11).statusImage.gameObject.activeSelf);
        play.Do("call MapEditSceneController.OnClickStartPointEndButton", "call MapEditSceneController.OnClickPanelButton 2", "wait 0.2",
            "call MapEditSceneController.OnClickHeightButton", "wait 0.2", "tap 12 12");
        Assert.Equal(TileType.NoEntry, Tile(10, 10).TileType);
        Assert.Equal(TileType.StartPoint, Tile(11, 11).TileType);
        Assert.Equal(1, Tile(12, 12).Height);
        // A height of 1 tints the status image half-transparent blue.
        Assert.Equal(new Color(0f, 0f, 1f, 0.5f), Tile(12, 12).statusImage.color);

        play.Do("call MapEditSceneController.OnClickHeightEndButton", "call MapEditSceneController.OnClickPanelButton 1", "wait 0.2",
            "call MapEditSceneController.OnClickCalcRubble");
        // The total of 2 matches the two tiles still holding object 20 after the eraser cleared
        // (5,5).
        Assert.Equal("2", Play.Live<MapEditUIController>().totalRubbleCountText.text);
        play.Do("call MapEditSceneController.OnClickPanelButton 1", "wait 0.2");

        Assert.Contains("popupMessage: テスト用Mapを保存しました。", Data("MapEditSceneController", "OnClickSaveMapData"));
        // The saved JSON must hold a tile with tileType 3.
        Assert.Contains("\"tileType\":3", File.ReadAllText(Saved("Map")));

        // Unconnection parts owner and sub; a reload brings back the saved map.
        play.Do("call MapEditSceneController.OnClickPanelButton 2", "wait 0.2", "call MapEditSceneController.OnClickUnconnectionButton",
            "wait 0.2", "tap 4 4", "call MapEditSceneController.OnClickUnconnectionEndButton");
        Assert.Equal(ConnectionType.None, Tile(3, 4).ObjectConnectionType);
        Assert.False(Tile(4, 4).statusImage.gameObject.activeSelf);
        // A reload from the file restores the owner on (3,4), split id 7 on (4,4) and height 1 on
        // (12,12).
        Data("MapEditSceneController", "OnClickReloadMapData");
        Assert.Equal(ConnectionType.Owner, Tile(3, 4).ObjectConnectionType);
        Assert.Equal(7, Tile(4, 4).SplitMapId);
        Assert.Equal(1, Tile(12, 12).Height);
        // A save after unconnection keeps no split map on the parted tiles.
        play.Do("call MapEditSceneController.OnClickPanelButton 2", "wait 0.2", "call MapEditSceneController.OnClickUnconnectionButton",
            "wait 0.2", "tap 4 4", "call MapEditSceneController.OnClickUnconnectionEndButton");
        Data("MapEditSceneController", "OnClickSaveMapData");
        // Saving right after unconnection must drop split id 7 from the file.
        Assert.DoesNotContain("\"splitMapId\":7", File.ReadAllText(Saved("Map")));

        // Delete is scripted by hand instead of through Data so the file can be checked before the
        // done popup is read and closed.
        play.Do("call MapEditSceneController.OnClickPanelButton 1", "wait 0.2", "call MapEditSceneController.OnClickDeleteMapData", "wait 0.2",
            "call MapEditUIController.OnClickYes", "wait 0.2");
        Assert.False(File.Exists(Saved("Map")));
        Assert.Contains("popupMessage: テスト用Mapを削除しました。", play.Do("show"));
        play.Do("call MapEditUIController.OnClickOk", "wait 0.2");
        // After the deletion is confirmed, the board is cleared.
        Assert.Equal(0, Tile(3, 4).ObjectId);
    }

    [Fact]
    public void CityMapEditorEditsAThreeByThreeCityMapSavedUnderCityMap()
    {
        // The city editor lays a 3 by 3 board, hence 9 tiles, and its panel offers a different set
        // of object kinds than the map editor.
        var screen = play.Do("scene CityMapEditScene", "wait 0.2", "call CityMapEditSceneController.OnClickPanelButton 2", "wait 0.2", "show");
        Assert.Equal(9, UnityEngine.Object.FindObjectsOfType<MapEditObjectTileController>().Length);
        Assert.Contains("KindName: 都市", screen);
        Assert.DoesNotContain("KindName: ガレキ", screen);

        // Object 41 is rotated once and placed at (0,0) and (2,2); the file then records -90.0 as
        // its base rotation.
        play.Do("call CityMapEditSceneController.OnClickMapObjectButton 41", "wait 0.2", "call CityMapEditSceneController.OnClickRotationButton",
            "tap 0 0", "tap 2 2");
        Assert.Equal(41, Tile(2, 2).ObjectBaseId);
        Assert.Contains("popupMessage: テスト用Mapを保存しました。", Data("CityMapEditSceneController", "OnClickSaveMapData"));
        Assert.Contains("\"objectBaseId\":41,\"objectBaseRotationZ\":-90.0", File.ReadAllText(Saved("CityMap")));

        // The eraser runs after the object layer toggle and clears the base object at (2,2) until
        // the reload below brings it back.
        play.Do("call CityMapEditSceneController.OnClickSwitchObjectLayerVisibility", "call CityMapEditSceneController.OnClickPanelButton 2",
            "wait 0.2", "call CityMapEditSceneController.OnClickEraserButton", "wait 0.2", "tap 2 2");
        Assert.Equal(0, Tile(2, 2).ObjectBaseId);
        Data("CityMapEditSceneController", "OnClickReloadMapData");
        Assert.Equal(41, Tile(2, 2).ObjectBaseId);
        // Deleting the saved city map also clears the board.
        Assert.Contains("popupMessage: テスト用Mapを削除しました。", Data("CityMapEditSceneController", "OnClickDeleteMapData"));
        Assert.Equal(0, Tile(2, 2).ObjectBaseId);

        // An owner loaded from the file parts from all its subs when one of them is unconnected.
        play.Do("call CityMapEditSceneController.OnClickPanelButton 2", "wait 0.2", "call CityMapEditSceneController.OnClickConnectionButton",
            "wait 0.2", "tap 0 0", "tap 0 1", "tap 1 0", "tap 1 1", "call CityMapEditSceneController.OnClickConnectionEndButton");
        Data("CityMapEditSceneController", "OnClickSaveMapData");
        // Re-entering the scene loads the just-saved four-tile connection from the file before the
        // sub at (1,0) is unconnected.
        play.Do("scene CityMapEditScene", "wait 0.2", "call CityMapEditSceneController.OnClickSwitchObjectLayerVisibility",
            "call CityMapEditSceneController.OnClickPanelButton 2", "wait 0.2", "call CityMapEditSceneController.OnClickUnconnectionButton",
            "wait 0.2", "tap 1 0", "call CityMapEditSceneController.OnClickUnconnectionEndButton");
        // The other three tiles all lose their connection.
        Assert.All(new[] { Tile(0, 0), Tile(0, 1), Tile(1, 1) }, t => Assert.Equal(ConnectionType.None, t.ObjectBaseConnectionType));
    }

    [Fact]
    public void SplitMapEditorEditsAFiveByFiveSplitMapAndLoadsASavedSplitMapByItsId()
    {
        // The split map editor lays a 5 by 5 board, hence 25 tiles.
        var screen = play.Do("scene SplitMapEditScene", "wait 0.2", "call SplitMapEditSceneController.OnClickPanelButton 2", "wait 0.2", "show");
        Assert.Equal(25, UnityEngine.Object.FindObjectsOfType<MapEditObjectTileController>().Length);
        Assert.Contains("KindName: ガレキ", screen);
        Assert.DoesNotContain("KindName: 都市", screen);

        // Object 20 goes on (0,0) and (0,1), which are connected under split id 2; (0,1) sits one
        // column right of the owner, so its local column is 1.
        play.Do("call SplitMapEditSceneController.OnClickMapObjectButton 20", "wait 0.2", "tap 0 0", "tap 0 1",
            "call SplitMapEditSceneController.OnClickPanelButton 2", "wait 0.2", "call SplitMapEditSceneController.OnClickConnectionButton",
            "wait 0.2", "call UI.InputField.set_text 2", "tap 0 0", "tap 0 1", "call SplitMapEditSceneController.OnClickConnectionEndButton");
        Assert.Equal(1, Tile(0, 1).SplitMapLocalColumnNo);

        // Id 0 is refused; id 1 lays the saved split map from the tapped tile.
        screen = play.Do("call SplitMapEditSceneController.OnClickPanelButton 2", "wait 0.2", "call SplitMapEditSceneController.OnClickLoadSplitMap",
            "wait 0.2", "tap 3 3", "wait 0.2", "show", "call MapEditUIController.OnClickOk", "wait 0.2");
        Assert.Contains("popupMessage: エラー / 分裂マップのIDが０はダメ！", screen);
        // The refused load leaves (3,3) empty.
        Assert.Equal(0, Tile(3, 3).ObjectId);
        // An id with no saved split map is refused too.
        screen = play.Do("call UI.InputField.set_text 9", "tap 3 3", "wait 0.2", "show", "call MapEditUIController.OnClickOk", "wait 0.2");
        Assert.Contains("popupMessage: エラー", screen);
        play.Do("call UI.InputField.set_text 1", "tap 3 3", "call SplitMapEditSceneController.OnClickLoadSplitMapEnd");
        // Loading saved split map 1 at (3,3) fills the 2 by 2 block from (3,3) to (4,4).
        Assert.Equal(new[] { 11, 12, 13, 11 }, new[] { Tile(3, 3).ObjectId, Tile(3, 4).ObjectId, Tile(4, 3).ObjectId, Tile(4, 4).ObjectId });

        Assert.Contains("popupMessage: テスト用Mapを保存しました。", Data("SplitMapEditSceneController", "OnClickSaveMapData"));
        // The save holds the laid split map's objects as well as the tiles placed by hand.
        Assert.Contains("\"objectId\":13", File.ReadAllText(Saved("SplitMap")));
        Data("SplitMapEditSceneController", "OnClickReloadMapData");
        // The reload keeps both the hand-made owner at (0,0) and the loaded object at (4,3).
        Assert.Equal(ConnectionType.Owner, Tile(0, 0).ObjectConnectionType);
        Assert.Equal(13, Tile(4, 3).ObjectId);
        Assert.Contains("popupMessage: テスト用Mapを削除しました。", Data("SplitMapEditSceneController", "OnClickDeleteMapData"));
        Assert.Equal(0, Tile(4, 3).ObjectId);
    }
}
