/*
 * Movie selection popup: it reads the user's option data to decide, for each of four movies, which
 * of two paired objects to show, then opens the panel through the base class's scale tween. Movie
 * button clicks go through the base class's click guard, which drops clicks while the panel is
 * animating, and then pass the index to the movie player popup.
 */
using UnityEngine;
using UniFramework.Generic;

/// <summary>
/// 動画選択ポップアップコントローラー
/// </summary>
public class MovieSelectionPopupController : SelectionPopupController {

    /// <summary>
    /// 全ツリーを倒し終わったのでOFFになっているオブ
    /// </summary>
    public GameObject[] disableButtons;

    /// <summary>
    /// 全ツリーを倒し終わったので表示されるオブ
    /// </summary>
    public GameObject[] activeButtons;

    /// <summary>
    /// ムービープレイヤー制御
    /// </summary>
    public MoviePlayPopupController moviePlayer;

    /// <summary>
    /// ムービーポップアップ表示
    /// </summary>
    public void ShowMoviePopup() {
        var option = SingletonMonoBehaviour<UserDataManager>.Instance.GetOptionData();
        //ビギニングムービー
        this.disableButtons[0].SetActive(!option.watchOpening);
        this.activeButtons[0].SetActive(option.watchOpening);
        //エンディングムービーA
        this.disableButtons[1].SetActive(!option.watchEndingA);
        this.activeButtons[1].SetActive(option.watchEndingA);
        //エンディングムービーB
        this.disableButtons[2].SetActive(!option.watchEndingB);
        this.activeButtons[2].SetActive(option.watchEndingB);
        //エンディングムービーC
        this.disableButtons[3].SetActive(!option.watchEndingC);
        this.activeButtons[3].SetActive(option.watchEndingC);
        // Button states are set first so the panel opens already showing them; if a panel tween is
        // still playing, ShowPanel returns early and only the states change.
        this.ShowPanel();
    }

    /// <summary>
    /// パース選択ボタンを押したとき
    /// </summary>
    /// <param name="btnIndex">ボタンインデックス</param>
    public void OnClickMovieButton(int btnIndex) {
        this.OnClickSelectionButton(btnIndex, this.OnClick);
    }

    /// <summary>
    /// ムービーボタンを押したとき
    /// </summary>
    /// <param name="btnIndex">ボタンインデックス</param>
    private void OnClick(int btnIndex) {
        // The index is passed unchanged, so button indexes must match the movie player's
        // numbering.
        this.moviePlayer.ShowMoviePlayPopup(btnIndex);
    }
}
