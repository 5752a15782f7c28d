/*
 * Fades an Image's alpha between two values over a set time. StartAnimation arms it, and Update
 * advances it each frame. When time runs out it snaps to the target, stops, and runs the optional
 * callback once. StopAnimation leaves the alpha where it is and drops the callback.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>画像フェードアニメーションコントローラ</summary>
public class FadeImageAnimationController : MonoBehaviour
{
    /// <summary>フェード対象画像</summary>
    public Image fadeTargetImage;

    /// <summary>開始時のアルファ値</summary>
    private float fromAlpha;

    /// <summary>終了時のアルファ値</summary>
    private float toAlpha;

    /// <summary>フェード時間（秒）</summary>
    private float duration;

    /// <summary>経過時間（秒）</summary>
    private float elapsedTime;

    /// <summary>フェード中かどうか</summary>
    private bool playing;

    /// <summary>フェード終了時の処理</summary>
    private System.Action onStop;

    /// <summary>フェードアニメーション開始</summary>
    /// <param name="from">開始時のアルファ値</param>
    /// <param name="to">終了時のアルファ値</param>
    /// <param name="fadeDuration">フェード時間（秒）</param>
    /// <param name="onStopCallback">フェード終了時の処理</param>
    public void StartAnimation(float from, float to, float fadeDuration, System.Action onStopCallback = null)
    {
        fromAlpha = from;
        toAlpha = to;
        duration = fadeDuration;
        elapsedTime = 0.0f;
        onStop = onStopCallback;
        playing = true;

        // Applied at once, so the start alpha is already showing before the first Update.
        SetAlpha(fromAlpha);
    }

    /// <summary>フェードアニメーション停止（終了時の処理は呼ばない）</summary>
    public void StopAnimation()
    {
        playing = false;
        onStop = null;
    }

    /// <summary>毎フレームの処理</summary>
    private void Update()
    {
        if(!playing)
        {
            return;
        }

        elapsedTime += Time.deltaTime;

        // フェード中
        if(elapsedTime < duration)
        {
            // Example: from 0 to 1 over 0.5 s, after 0.2 s elapsed the alpha is 0.4. With a
            // duration of 0 or less this branch is never taken, and the first Update jumps
            // straight to the target.
            SetAlpha(Mathf.Lerp(fromAlpha, toAlpha, elapsedTime / duration));
            return;
        }

        // フェード終了
        SetAlpha(toAlpha);
        playing = false;

        // 終了時の処理の中で次のフェードが始まることがあるので、先に外しておく
        var callback = onStop;
        onStop = null;
        if(callback != null)
        {
            callback();
        }
    }

    /// <summary>対象画像のアルファ値設定</summary>
    /// <param name="alpha">アルファ値</param>
    private void SetAlpha(float alpha)
    {
        var color = fadeTargetImage.color;
        color.a = alpha;
        fadeTargetImage.color = color;
    }
}
