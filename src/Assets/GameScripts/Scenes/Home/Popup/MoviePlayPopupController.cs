/*
 * Plays one of several movie prefabs in a popup. ShowMoviePlayPopup activates the prefab at the
 * given index, and the panel grows in over 0.1 s before playback starts with EndMovie as the
 * finish callback. EndMovie is reached either when the movie ends or through the close button. It
 * stops playback and shrinks the panel, after which the prefab and popup are turned off and the
 * home background music restarts.
 */
using UnityEngine;
using DG.Tweening;

using UniFramework.Generic;

public class MoviePlayPopupController : MonoBehaviour
{
    [SerializeField]
    public Transform panel;
    [SerializeField]
    public GameObject[] moviePrefabs;

    GameObject moviePrefab;
    MovieController player;

    Tweener panelTween;
    public void ShowMoviePlayPopup(int index)
    {
        moviePrefab = moviePrefabs[index];
        moviePrefab.SetActive(true);
        player = moviePrefab.GetComponent<MovieController>();
        if (player == null)
        {
            // Without a MovieController on the prefab, no panel opens and nothing plays.
            return;
        }
        ShowPanel();
    }

    void ShowPanel()
    {
        // tweenが再生中なら処理しない
        if (panelTween != null && panelTween.IsPlaying())
        {
            return;
        }

        panelTween = panel
            .DOScale(Vector2.one, 0.1f)
            .SetEase(Ease.Linear)
            .OnStart(() =>
            {
                gameObject.SetActive(true);
                panel.gameObject.SetActive(true);
            })
            .OnComplete(() =>
            {
                InitPanelTween();
                player.StartPlayingMovie(EndMovie);
            });
    }

    void HidePanel()
    {
        // tweenが再生中なら処理しない
        if (panelTween != null && panelTween.IsPlaying())
        {
            return;
        }

        panelTween = panel
            .DOScale(Vector2.zero, 0.1f)
            .SetEase(Ease.Linear)
            .OnComplete(() =>
            {
                InitPanelTween();
                moviePrefab.SetActive(false);
                panel.gameObject.SetActive(false);
                gameObject.SetActive(false);
                SingletonMonoBehaviour<SoundManager>.Instance.PlayBGM(BGMIndex.Home, true);
            });
    }

    void InitPanelTween()
    {
        // Clears the tween so the IsPlaying guards treat the panel as idle.
        panelTween.Kill();
        panelTween = null;
    }

    void EndMovie()
    {
        player.StopPlayingMovie();
        HidePanel();
    }

    public void OnClickClose()
    {
        SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SEIndex.ButtonNegative);
        EndMovie();
    }
}
