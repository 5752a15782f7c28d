/*
 * Assets that hold an effect type and a despawn time turn an action at a position into a pooled
 * visual effect, and each subclass adds one sound effect after it. A caller invokes DoAction with
 * a position and an optional callback. The base spawns the effect and then runs the callback at
 * once. Each subclass plays its sound only after base returns. The base ignores the
 * checkSoundPlaying flag, and the subclasses hand it on to the sound call.
 */
using UnityEngine;
using UniFramework.Generic;
using System;

public class BaseActionController : ScriptableObject
{
    [SerializeField]
    protected GameEffectType effectType;

    [SerializeField]
    protected float despawnSeconds;


    /// <summary>
    /// The callback runs synchronously, right after the spawn request and not when the effect
    /// despawns; a null callback is skipped. In the subclasses the callback has therefore already
    /// run before their sound starts.
    /// </summary>
    public virtual void DoAction(Vector2 position, Action callback, bool checkSoundPlaying)
    {
        //エフェクトの生成
        EffectPoolManager.Instance.SpawnGameEffect(effectType, position, despawnSeconds);
        //イベント終了
        if (callback != null)
        {
            callback();
        }
    }
}

public class BreakActionController : BaseActionController
{
    public override void DoAction(Vector2 position, Action callback, bool checkSoundPlaying)
    {
        base.DoAction(position, callback, checkSoundPlaying);
        SoundManager.Instance.PlaySE(SEIndex.BreakRubble, checkSoundPlaying);
    }
}
public class MeltActionController : BaseActionController
{
    public override void DoAction(Vector2 position, Action callback, bool checkSoundPlaying)
    {
        base.DoAction(position, callback, checkSoundPlaying);
        // Melting and melting ice use the same sound effect index.
        SoundManager.Instance.PlaySE(SEIndex.Ice_MAGMA, checkSoundPlaying);
    }
}

public class MeltIceActionController : BaseActionController
{
    public override void DoAction(Vector2 position, Action callback, bool checkSoundPlaying)
    {
        base.DoAction(position, callback, checkSoundPlaying);
        SoundManager.Instance.PlaySE(SEIndex.Ice_MAGMA, checkSoundPlaying);
    }
}

public class RemovePoisonActionController : BaseActionController
{
    public override void DoAction(Vector2 position, Action callback, bool checkSoundPlaying)
    {
        base.DoAction(position, callback, checkSoundPlaying);
        SoundManager.Instance.PlaySE(SEIndex.Poison, checkSoundPlaying);
    }
}
public class RemovePollutionActionController : BaseActionController
{
    public override void DoAction(Vector2 position, Action callback, bool checkSoundPlaying)
    {
        base.DoAction(position, callback, checkSoundPlaying);
        SoundManager.Instance.PlaySE(SEIndex.Pollution, checkSoundPlaying);
    }
}
