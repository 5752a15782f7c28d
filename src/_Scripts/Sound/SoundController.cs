/*
 * Plays background music and sound effects from audio sources and clip arrays assigned in the
 * inspector. There are two BGM channels: a general one, and a map one whose clip is chosen by map
 * id. Starting either channel stops both first, so at most one plays after a start call. Each
 * SEIndex is sent to one AudioSource of seAudioSourceArray by GetSEAudioSource and to one clip by
 * GetSEAudioClip. The two switches must group the same values so that a sound plays on the source
 * that belongs to its clip array. Each source plays one clip at a time, while effects on different
 * sources can overlap.
 */
using UnityEngine;

public class SoundController : MonoBehaviour
{
    public BGMControl bgmControl = null;
    public BGMControl gameBGMControl = null;
    public SEControl seControl = null;
    /// <summary>
    /// Each private enum lists the clips of one array in inspector order, and a value's number is
    /// its array index. For example, SE2AudioClipIndex.CreateItem is 10, so audioClips_SE2 needs at
    /// least 11 clips, and reordering either side changes which sound plays.
    /// </summary>
    private enum SE1AudioClipIndex
    {
        BreakRubble,
        Fix,
        Ice_MAGMA,
        Poison,
        Pollution,
    }
    private enum SE2AudioClipIndex
    {
        Digging,
        Disappear,
        Buy,
        OpenTreasure,
        BreakStone,
        ChargeBattery1,
        Flash,
        OpeningMCAction1,
        OpeningMCAction2,
        CreateParts,
        CreateItem,
    }
    private enum SE3AudioClipIndex
    {
        Appear,
    }
    private enum SE4AudioClipIndex
    {
        ChargeBattery2,
        Analysis,
        Error,
        Failed,
        Notification,
        Succeeded,
    }
    private enum SE5AudioClipIndex
    {
        ButtonPositive,
        ButtonNegative,
    }
    private enum SE6AudioClipIndex
    {
        Notice,
    }
    private enum SEJingleAudioClipIndex
    {
        LevelUp,
        AreaClear,
    }
    /// <summary>
    /// The chained assignment gives both BGM sources the same volume.
    /// </summary>
    public void SetBGMVolume(float value)
    {
        bgmControl.bgmAudioSource.volume = gameBGMControl.bgmAudioSource.volume = value;
    }
    /// <summary>
    /// This includes the jingle source, because GetSEAudioSource takes jingles from the same array.
    /// </summary>
    public void SetSEVolume(float value)
    {
        //全てのオーディオソースのボリューム設定
        foreach (AudioSource a in seControl.seAudioSourceArray)
        {
            a.volume = value;
        }
    }
    #region BGM関連
    /// <summary>
    /// Both channels are stopped before the clip is looked up, so passing BGMIndex.None stops all
    /// music and plays nothing. Any other value is cast to int and used directly as the index into
    /// audioClips_BGM.
    /// </summary>
    public void PlayBGM(BGMIndex bgmIndex, bool loop)
    {
        StopBGM();
        StopGameBGM();
        bgmControl.bgmAudioSource.loop = loop;
        AudioClip clip = GetBGMAudioClip(bgmIndex);
        if (clip == null) { return; }
        bgmControl.bgmAudioSource.clip = clip;
        bgmControl.bgmAudioSource.Play();
    }
    /// <summary>
    /// PauseBGM and RestartBGM act only on the general channel; the map channel has its own pair
    /// below.
    /// </summary>
    public void PauseBGM()
    {
        bgmControl.bgmAudioSource.Pause();
    }
    public void RestartBGM()
    {
        bgmControl.bgmAudioSource.UnPause();
    }
    public void StopBGM()
    {
        bgmControl.bgmAudioSource.Stop();
    }
    private AudioClip GetBGMAudioClip(BGMIndex index)
    {
        if (index == BGMIndex.None) { return null; }
        return bgmControl.audioClips_BGM[(int)index];
    }
    #region ゲームBGM関連
    /// <summary>
    /// Map ids start at 1: mapId 1 plays element 0 of the map channel's clip array, and mapId 3
    /// plays element 2.
    /// </summary>
    public void PlayGameBGM(int mapId, bool loop)
    {
        StopBGM();
        //もしBGMが再生中の場合は停止
        StopGameBGM();
        gameBGMControl.bgmAudioSource.loop = loop;
        AudioClip clip = GetGameBGMAudioClip(mapId);
        gameBGMControl.bgmAudioSource.clip = clip;
        gameBGMControl.bgmAudioSource.Play();

    }
    public void PauseGameBGM()
    {
        gameBGMControl.bgmAudioSource.Pause();
    }
    public void RestartGameBGM()
    {
        gameBGMControl.bgmAudioSource.UnPause();
    }
    public void StopGameBGM()
    {
        gameBGMControl.bgmAudioSource.Stop();
    }
    /// <summary>
    /// Only the map channel is checked; the general channel's state is not reflected here.
    /// </summary>
    public bool IsGameBGMPlaying()
    {
        return gameBGMControl.bgmAudioSource.isPlaying;
    }
    private AudioClip GetGameBGMAudioClip(int mapId)
    {
        // An out-of-range id, such as 0 giving index -1, throws, is logged, and falls back to the
        // first clip. If the array is empty or null, the fallback line throws again, and that
        // exception is not caught here.
        try
        {
            //MapTypeと紐づいている音をセット
            return gameBGMControl.audioClips_BGM[mapId - 1];
        }
        catch (System.Exception e)
        {
            Debug.Log(e.Message);
            return gameBGMControl.audioClips_BGM[0];
        }
    }
    #endregion
    #endregion
    #region SE関連
    /// <summary>
    /// Jingles go to the Jingle source, the SE1 group to SE1, and so on, matching the clip arrays
    /// used in GetSEAudioClip. An SEIndex that is not listed returns null, which makes PlaySE do
    /// nothing.
    /// </summary>
    private AudioSource GetSEAudioSource(SEIndex index)
    {
        switch (index)
        {
            case SEIndex.LevelUp:
            case SEIndex.AreaClear:
                return seControl.seAudioSourceArray[(int)AudioSourceIndex.Jingle];
            case SEIndex.BreakRubble:
            case SEIndex.Fix:
            case SEIndex.Ice_MAGMA:
            case SEIndex.Poison:
            case SEIndex.Pollution:
                return seControl.seAudioSourceArray[(int)AudioSourceIndex.SE1];
            case SEIndex.Digging:
            case SEIndex.Disappear:
            case SEIndex.Buy:
            case SEIndex.OpenTreasure:
            case SEIndex.BreakStone:
            case SEIndex.ChargeBattery1:
            case SEIndex.Flash:
            case SEIndex.OpeningMCAction1:
            case SEIndex.OpeningMCAction2:
            case SEIndex.CreateParts:
            case SEIndex.CreateItem:
                return seControl.seAudioSourceArray[(int)AudioSourceIndex.SE2];
            case SEIndex.Appear:
                return seControl.seAudioSourceArray[(int)AudioSourceIndex.SE3];
            case SEIndex.ChargeBattery2:
            case SEIndex.Analysis:
            case SEIndex.Error:
            case SEIndex.Failed:
            case SEIndex.Notification:
            case SEIndex.Succeeded:
                return seControl.seAudioSourceArray[(int)AudioSourceIndex.SE4];
            case SEIndex.ButtonPositive:
            case SEIndex.ButtonNegative:
                return seControl.seAudioSourceArray[(int)AudioSourceIndex.SE5];
            case SEIndex.Notice:
                return seControl.seAudioSourceArray[(int)AudioSourceIndex.SE6];
            default:
                return null;
        }
    }


    /// <summary>
    /// With checkPlaying true, a sound already playing on the chosen source is stopped first. Loop
    /// is set before the clip is looked up, so it changes even when GetSEAudioClip returns null and
    /// nothing plays.
    /// </summary>
    public void PlaySE(SEIndex seIndex, bool checkPlaying, bool loop)
    {
        AudioSource source = GetSEAudioSource(seIndex);
        if (source == null) { return; }
        if (checkPlaying)
        {
            if (source.isPlaying)
            {
                source.Stop();
            }
        }
        source.loop = loop;
        AudioClip clip = GetSEAudioClip(seIndex);
        if (clip == null) { return; }
        source.clip = clip;
        source.Play();
    }

    /// <summary>
    /// Every case indexes, through the matching private enum, the clip array of the same channel
    /// that GetSEAudioSource picks for it. Adding an SEIndex therefore needs a case in both
    /// switches.
    /// </summary>
    private AudioClip GetSEAudioClip(SEIndex index)
    {
        switch (index)
        {
            case SEIndex.LevelUp:
                return seControl.audioClips_Jingle[(int)SEJingleAudioClipIndex.LevelUp];
            case SEIndex.AreaClear:
                return seControl.audioClips_Jingle[(int)SEJingleAudioClipIndex.AreaClear];
            case SEIndex.BreakRubble:
                return seControl.audioClips_SE1[(int)SE1AudioClipIndex.BreakRubble];
            case SEIndex.Fix:
                return seControl.audioClips_SE1[(int)SE1AudioClipIndex.Fix];
            case SEIndex.Ice_MAGMA:
                return seControl.audioClips_SE1[(int)SE1AudioClipIndex.Ice_MAGMA];
            case SEIndex.Poison:
                return seControl.audioClips_SE1[(int)SE1AudioClipIndex.Poison];
            case SEIndex.Pollution:
                return seControl.audioClips_SE1[(int)SE1AudioClipIndex.Pollution];
            case SEIndex.Digging:
                return seControl.audioClips_SE2[(int)SE2AudioClipIndex.Digging];
            case SEIndex.Disappear:
                return seControl.audioClips_SE2[(int)SE2AudioClipIndex.Disappear];
            case SEIndex.Buy:
                return seControl.audioClips_SE2[(int)SE2AudioClipIndex.Buy];
            case SEIndex.OpenTreasure:
                return seControl.audioClips_SE2[(int)SE2AudioClipIndex.OpenTreasure];
            case SEIndex.BreakStone:
                return seControl.audioClips_SE2[(int)SE2AudioClipIndex.BreakStone];
            case SEIndex.ChargeBattery1:
                return seControl.audioClips_SE2[(int)SE2AudioClipIndex.ChargeBattery1];
            case SEIndex.Flash:
                return seControl.audioClips_SE2[(int)SE2AudioClipIndex.Flash];
            case SEIndex.OpeningMCAction1:
                return seControl.audioClips_SE2[(int)SE2AudioClipIndex.OpeningMCAction1];
            case SEIndex.OpeningMCAction2:
                return seControl.audioClips_SE2[(int)SE2AudioClipIndex.OpeningMCAction2];
            case SEIndex.CreateParts:
                return seControl.audioClips_SE2[(int)SE2AudioClipIndex.CreateParts];
            case SEIndex.CreateItem:
                return seControl.audioClips_SE2[(int)SE2AudioClipIndex.CreateItem];
            case SEIndex.Appear:
                return seControl.audioClips_SE3[(int)SE3AudioClipIndex.Appear];
            case SEIndex.ChargeBattery2:
                return seControl.audioClips_SE4[(int)SE4AudioClipIndex.ChargeBattery2];
            case SEIndex.Analysis:
                return seControl.audioClips_SE4[(int)SE4AudioClipIndex.Analysis];
            case SEIndex.Error:
                return seControl.audioClips_SE4[(int)SE4AudioClipIndex.Error];
            case SEIndex.Failed:
                return seControl.audioClips_SE4[(int)SE4AudioClipIndex.Failed];
            case SEIndex.Notification:
                return seControl.audioClips_SE4[(int)SE4AudioClipIndex.Notification];
            case SEIndex.Succeeded:
                return seControl.audioClips_SE4[(int)SE4AudioClipIndex.Succeeded];
            case SEIndex.ButtonPositive:
                return seControl.audioClips_SE5[(int)SE5AudioClipIndex.ButtonPositive];
            case SEIndex.ButtonNegative:
                return seControl.audioClips_SE5[(int)SE5AudioClipIndex.ButtonNegative];
            case SEIndex.Notice:
                return seControl.audioClips_SE6[(int)SE6AudioClipIndex.Notice];
            default:
                return null;
        }
    }
    #endregion
}
/// <summary>
/// Serializable so that its fields appear grouped in the SoundController inspector; the general and
/// map BGM channels both use this type.
/// </summary>
[System.Serializable]
public class BGMControl
{
    public AudioSource bgmAudioSource = null;
    public AudioClip[] audioClips_BGM = null;
}
/// <summary>
/// Holds the effect sources, indexed by AudioSourceIndex, and one clip array per source, each
/// ordered like its private enum in SoundController.
/// </summary>
[System.Serializable]
public class SEControl
{
    public AudioSource[] seAudioSourceArray = null;
    public AudioClip[] audioClips_Jingle = null;
    public AudioClip[] audioClips_SE1 = null;
    public AudioClip[] audioClips_SE2 = null;
    public AudioClip[] audioClips_SE3 = null;
    public AudioClip[] audioClips_SE4 = null;
    public AudioClip[] audioClips_SE5 = null;
    public AudioClip[] audioClips_SE6 = null;
}
