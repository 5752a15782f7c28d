using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// アクション可能エフェクト（タイル上で点滅する印）のアニメーションコントローラ
/// 点滅の色は TileMapManager が全タイル共通で計算して SetColor で渡す
/// </summary>
public class ActionEnableAnimationController : MonoBehaviour
{
    /// <summary>エフェクト画像</summary>
    public Image effectImage;

    /// <summary>アニメーション中かどうか</summary>
    [HideInInspector]
    public bool startAnim;

    /// <summary>一時停止中かどうか</summary>
    private bool stopped;

    /// <summary>
    /// アニメーション中で一時停止していない間だけエフェクトを表示する
    /// </summary>
    private void Update()
    {
        effectImage.enabled = startAnim && !stopped;
    }

    /// <summary>
    /// 点滅の色を設定する
    /// </summary>
    /// <param name="color">色</param>
    public void SetColor(Color color)
    {
        if (!startAnim || stopped)
        {
            return;
        }

        effectImage.color = color;
    }

    /// <summary>
    /// アニメーションを一時停止し、エフェクトを隠す
    /// </summary>
    public void Stop()
    {
        stopped = true;
        effectImage.enabled = false;
    }

    /// <summary>
    /// 一時停止したアニメーションを再開する
    /// </summary>
    public void Restart()
    {
        stopped = false;
        effectImage.enabled = startAnim;
    }
}
