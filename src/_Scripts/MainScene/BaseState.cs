/*
 * Base for the main scene's states. It gives them typed access to the main scene controller and a
 * tile tap hook that does nothing by default. It also resolves a tapped tile to the tile that owns
 * the object, or the object base, it belongs to. The object and object base layers each have their
 * own connection data.
 */
using UniFramework.Fsm;

/// <summary>
/// メインシーンのステートの基底
/// </summary>
public abstract class BaseState : FSMState
{
    /// <summary>
    /// メインシーンコントローラー
    /// </summary>
    protected MainSceneController SceneController => Owner as MainSceneController;

    /// <summary>
    /// マップオブジェクトタップ時（タップに反応しないステートでは何もしない）
    /// </summary>
    public virtual void OnClickObjectTile(BaseObjectTileController objectTile)
    {
    }

    /// <summary>
    /// オブジェクトの連結元タイルを取得する
    /// </summary>
    protected BaseObjectTileController GetObjectOwner(BaseObjectTileController objectTile)
    {
        // A Sub tile is part of a multi-tile object; the owner is found through the grid and
        // column numbers it stores. SceneController is an as-cast, so it is null when the owner is
        // not a MainSceneController.
        if (objectTile.ObjectConnectionType == ConnectionType.Sub)
        {
            return SceneController.tileMapManager.GetObjectTileController(objectTile.ObjectOwnerGridNo, objectTile.ObjectOwnerColumnNo);
        }

        return objectTile;
    }

    /// <summary>
    /// オブジェクトベースの連結元タイルを取得する
    /// </summary>
    protected BaseObjectTileController GetObjectBaseOwner(BaseObjectTileController objectTile)
    {
        // The same lookup, using the object base layer's separate connection data.
        if (objectTile.ObjectBaseConnectionType == ConnectionType.Sub)
        {
            return SceneController.tileMapManager.GetObjectTileController(objectTile.ObjectBaseOwnerGridNo, objectTile.ObjectBaseOwnerColumnNo);
        }

        return objectTile;
    }
}
