/*
 * Six parameterless public methods each play one fixed sound effect through the SoundManager
 * singleton, so anything that calls a method by name with no arguments can trigger them. Each
 * passes only the SEIndex and leaves the other play options to that SoundManager overload.
 */
using UnityEngine;
using UniFramework.Generic;

public class OpeningSoundController : MonoBehaviour
{
    /// <summary>
    /// 岩破壊音
    /// </summary>
    public void PlayBreakStoneSE()
    {
        SoundManager.Instance.PlaySE(SEIndex.BreakStone);
    }
    /// <summary>
    /// 充電音1
    /// </summary>
    public void PlayChargeBattery1SE()
    {
        SoundManager.Instance.PlaySE(SEIndex.ChargeBattery1);
    }
    /// <summary>
    /// 充電音2
    /// </summary>
    public void PlayChargeBattery2SE()
    {
        SoundManager.Instance.PlaySE(SEIndex.ChargeBattery2);
    }
    /// <summary>
    /// フラッシュ音
    /// </summary>
    public void PlayFlashSE()
    {
        SoundManager.Instance.PlaySE(SEIndex.Flash);
    }
    /// <summary>
    /// 動音1
    /// </summary>
    public void PlayMCAction1()
    {
        SoundManager.Instance.PlaySE(SEIndex.OpeningMCAction1);
    }
    /// <summary>
    /// 動音2
    /// </summary>
    public void PlayMCAction2()
    {
        SoundManager.Instance.PlaySE(SEIndex.OpeningMCAction2);
    }
}
