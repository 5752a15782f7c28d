/*
 * Thin singleton front for sound playback. Awake loads a SoundController prefab from Resources,
 * places it under this object and applies the saved BGM and SE volumes. Each public method then
 * forwards to that controller, which has one channel for general BGM and another for per-map game
 * BGM. Every method uses the controller, so calls must come after Awake.
 */
using UnityEngine;
using UniFramework.Generic;

public class SoundManager : SingletonMonoBehaviour<SoundManager>
{
    private SoundController controller;
    private readonly string SOUND_CONTROLLER_PATH = "Prefabs/SoundControlSystem/SoundController";

    private void Awake()
    {
        controller = Instantiate(Resources.Load<SoundController>(SOUND_CONTROLLER_PATH), transform);

        UserOptionData optionData = UserDataManager.Instance.GetOptionData();
        SetBGMVolume(optionData.bgmVolume);
        SetSEVolume(optionData.seVolume);
    }

    public void SetBGMVolume(float value)
    {
        controller.SetBGMVolume(value);
    }

    public void PlayBGM(BGMIndex bgmIndex, bool loop = true)
    {
        // BGMIndex.None means no music, so the controller is never asked to play it.
        if (bgmIndex == BGMIndex.None)
        {
            return;
        }
        controller.PlayBGM(bgmIndex, loop);
    }

    public void PauseBGM()
    {
        controller.PauseBGM();
    }

    public void RestartBGM()
    {
        controller.RestartBGM();
    }

    public void StopBGM()
    {
        controller.StopBGM();
    }

    public void PlayGameBGM(int mapId, bool loop = true)
    {
        controller.PlayGameBGM(mapId, loop);
    }

    public void PauseGameBGM()
    {
        controller.PauseGameBGM();
    }

    public void RestartGameBGM()
    {
        controller.RestartGameBGM();
    }

    public void StopGameBGM()
    {
        controller.StopGameBGM();
    }

    public bool IsGameBGMPlaying()
    {
        return controller.IsGameBGMPlaying();
    }

    public void SetSEVolume(float value)
    {
        controller.SetSEVolume(value);
    }

    public void PlaySE(SEIndex seIndex, bool checkPlaying = false, bool loop = false)
    {
        controller.PlaySE(seIndex, checkPlaying, loop);
    }

    public void PlayJingle(SEIndex seIndex)
    {
        controller.PlaySE(seIndex, false, false);
    }
}
