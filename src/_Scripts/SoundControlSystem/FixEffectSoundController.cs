/*
 * Exposes one public method that plays the fix sound effect through the SoundManager singleton.
 */
using UnityEngine;
using UniFramework.Generic;

public class FixEffectSoundController : MonoBehaviour
{
    /// <summary>
    /// 修復音
    /// </summary>
    public void PlayFixSE()
    {
        SoundManager.Instance.PlaySE(SEIndex.Fix);
    }
}
