/*
 * Base class for coroutine-driven movies. Start plays the opening BGM, stores the end callback and
 * runs the subclass's PlayMovie as a coroutine. Stop halts that coroutine through the handle it
 * kept.
 */
using System;
using System.Collections;
using UniFramework.Generic;
using UnityEngine;

/// <summary>
/// ムービー制御
/// </summary>
public abstract class MovieController : MonoBehaviour
{
    protected Action onEnd; // アニメーション終了時に行うコールバック
    private Coroutine movieCoroutine; // 再生中のムービーコルーチン

    protected abstract IEnumerator PlayMovie();

    /// <summary>
    /// オープニングムービー再生
    /// </summary>
    /// <param name="onEndCallback">ムービー終了時に行う処理</param>
    public virtual void StartPlayingMovie(Action onEndCallback)
    {
        // ゲーム用のBGMの再生
        SingletonMonoBehaviour<SoundManager>.Instance.PlayBGM(BGMIndex.Opening, true);

        // This is set before the coroutine starts because PlayMovie runs at once up to its first
        // yield.
        onEnd = onEndCallback;

        movieCoroutine = StartCoroutine(PlayMovie());
    }

    /// <summary>
    /// ムービー停止
    /// </summary>
    public virtual void StopPlayingMovie()
    {
        // The null check turns a stop before any start, or a second stop, into a no-op.
        if (movieCoroutine != null)
        {
            StopCoroutine(movieCoroutine);
            movieCoroutine = null;
        }
    }
}
