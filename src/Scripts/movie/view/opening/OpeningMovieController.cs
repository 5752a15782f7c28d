/*
 * Plays the opening by activating four animation objects one after another for fixed times, then
 * calls onEnd. Update fades a subtitle band in or out each frame, driven by the appear and
 * disappear flags, which the two private show and hide methods set. Stopping halts the sequence,
 * clears the subtitle state and hides all four objects.
 */
using System.Collections;
using UniFramework.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// オープニングムービー制御
/// </summary>
public class OpeningMovieController : MovieController
{
    // Prefab
    public GameObject op1; //　アニメーション　黒テロップ　黒点表示まで
    public GameObject op2; //　アニメーション　オーガの部屋から出て、螺旋階段のアップ
    public GameObject op3; //　アニメーション　発掘、カメラ横移動
    public GameObject op4; //　アニメーション　つるはし掲げ　カメラ、リンに近づいて停止
    public Image subtitle; //　ナレーション演出用の黒帯
    /// <summary>
    /// Update checks appear first, so only one fade runs in any frame.
    /// </summary>
    private bool appear = false;
    private bool disappear = false;
    /// <summary>
    /// Both fades share this alpha, so a fade-out starts from wherever the fade-in stopped.
    /// </summary>
    private float alphaValue = 0.0f;

    public float subtitleFadeInDuration = 0.7f; //オープニングアニメーションの指定シーンのみナレーションのフェードイン時間
    public float subtitleFadeOutDuration = 1.0f; //オープニングアニメーションの指定シーンのみナレーションのフェードアウト時間

    // アニメーション再生時間
    readonly float op1Duration = 12.0f; // アニメーション　黒テロップ　黒点表示まで
    readonly float op2Duration = 3.0f; // アニメーション　オーガの部屋から出て、螺旋階段のアップ
    readonly float op3Duration = 11.0f; // アニメーション　発掘、カメラ横移動
    readonly float op4Duration = 6.0f; // アニメーション　つるはし掲げ　カメラ、リンに近づいて停止

    /// <summary>
    /// 毎フレーム毎に処理
    /// </summary>
    void Update()
    {
        if (appear)
        {
            // Alpha rises by 1/duration per second. With 0.7 s it climbs about 1.43 per second,
            // going from 0 to 1 in 0.7 s, and it stops once it reaches or passes 1.
            alphaValue += 1.0f / subtitleFadeInDuration * Time.deltaTime;
            subtitle.color = new Color(1.0f, 1.0f, 1.0f, alphaValue);
            if (alphaValue >= 1.0f)
            {
                appear = false;
            }
        }
        else if (disappear)
        {
            // With the 1.0 s default, alpha falls from 1 to 0 in one second. Then the band is
            // hidden.
            alphaValue -= 1.0f / subtitleFadeOutDuration * Time.deltaTime;
            subtitle.color = new Color(1.0f, 1.0f, 1.0f, alphaValue);
            if (alphaValue <= 0.0f)
            {
                disappear = false;
                subtitle.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// オープニングムービー再生
    /// </summary>
    protected override IEnumerator PlayMovie()
    {
        op1.SetActive(true);
        // The four waits add up to 12 + 3 + 11 + 6 = 32 seconds.
        yield return new WaitForSeconds(op1Duration);

        op1.SetActive(false);
        op2.SetActive(true);
        yield return new WaitForSeconds(op2Duration);

        op2.SetActive(false);
        op3.SetActive(true);
        yield return new WaitForSeconds(op3Duration);

        op3.SetActive(false);
        op4.SetActive(true);
        // op4 stays active after the sequence ends; only StopPlayingMovie hides it. onEnd runs
        // only if the coroutine reaches this point, so a stop before then skips it.
        yield return new WaitForSeconds(op4Duration);
        
        // ムービー終了時
        if (onEnd != null)
        {
            onEnd();
        }
    }

    /// <summary>
    /// オープニングムービー停止
    /// </summary>
    public override void StopPlayingMovie()
    {
        base.StopPlayingMovie();

        // Subtitle
        alphaValue = 0.0f;
        // Alpha is reset to 0 so that a later show fades in from fully transparent.
        subtitle.color = new Color(1.0f, 1.0f, 1.0f, alphaValue);
        subtitle.gameObject.SetActive(false);
        // Clearing both flags keeps Update from carrying on an interrupted fade.
        appear = false;
        disappear = false;

        // Prefab
        op1.SetActive(false);
        op2.SetActive(false);
        op3.SetActive(false);
        op4.SetActive(false);
    }

    /// <summary>
    /// 表示制御用関数
    /// </summary>
    private void ShowSubtitleViaSubtitleController()
    {
        // Alpha is not reset here. Showing halfway through a fade-out at 0.4 reaches 1 after 0.6 ×
        // 0.7 = 0.42 s.
        subtitle.gameObject.SetActive(true);
        appear = true;
        disappear = false;
    }

    /// <summary>
    /// 非表示制御用関数
    /// </summary>
    private void HideSubtitleViaSubtitleController()
    {
        // The band stays active until Update brings alpha down to 0.
        disappear = true;
        appear = false;
    }
}
