/*
 * Exposes one public method that plays the digging sound effect through the SoundManager
 * singleton.
 */
using UnityEngine;
using UniFramework.Generic;

public class DigEffectSoundController : MonoBehaviour
{
    /// <summary>
    /// 掘削・設置音
    /// </summary>
    public void PlayDigSE()
    {
        SoundManager.Instance.PlaySE(SEIndex.Digging);
    }
}
