/*
 * A singleton that forwards user-status refresh requests and level-ups to the scene controller
 * registered last. A scene must call SetSceneController before any update method; until then,
 * every call would throw a NullReferenceException on the null field.
 */
using UnityEngine;
using UniFramework.Generic;

public class UserStatusManager : SingletonMonoBehaviour<UserStatusManager>
{
    private BaseSceneController sceneController;

    public void SetSceneController(BaseSceneController bsc)
    {
        sceneController = bsc;
    }

    public void UpdateAll()
    {
        UpdateUserExp();
        UpdateUserLevel();
        UpdateUserAssets();
        UpdateUserCurrentBattery();
        UpdateUserMaxBattery();
    }

    public void UpdateUserExp()
    {
        sceneController.UpdateUserExp();
    }

    public void UpdateUserLevel()
    {
        sceneController.UpdateUserLevel();
    }

    public void UpdateUserAssets()
    {
        sceneController.UpdateUserAssets();
    }

    public void UpdateUserCurrentBattery()
    {
        sceneController.UpdateUserCurrentBattery();
    }

    public void UpdateUserMaxBattery()
    {
        sceneController.UpdateUserMaxBattery();
    }

    /// <summary>
    /// All four arguments pass unchanged to the registered scene controller's LevelUp.
    /// </summary>
    public void MakeUserLevelUp(int oldValue, int newValue, int[] itemArray, int[] amountArray)
    {
        sceneController.LevelUp(oldValue, newValue, itemArray, amountArray);
    }
}
