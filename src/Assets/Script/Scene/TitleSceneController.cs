/*
 * Runs the title screen. Awake shows the version and a loading indicator, then signs in when the
 * device reports network access and otherwise continues at once. The shared continuation
 * initializes the game, hides loading, starts BGM and fades in the logo and the tap prompt, which
 * then pulses. On the first tap the watched flag is set and saved before the opening movie plays,
 * and the scene changes with a white fade when the movie ends. Later taps change scene directly.
 */
using UnityEngine;
using UnityEngine.UI;
using UniFramework.Generic;

/// <summary>タイトルシーンコントローラ</summary>
public class TitleSceneController : BaseSceneController
{
    /// <summary>タップ促し用画像フェードコントローラ</summary>
    public FadeImageAnimationController tapToStart;
    
    /// <summary>ロゴ画像フェードコントローラ</summary>
    public FadeImageAnimationController logo;
    
    /// <summary>オープニングムービーコントローラ</summary>
    public OpeningMovieController movieController;
    
    /// <summary>背景</summary>
    public GameObject background;
    
    /// <summary>ローディングインジケータ</summary>
    public GameObject loadingIndicator;
    
    /// <summary>タップエリア</summary>
    public GameObject tapArea;

    /// <summary>バージョンテキスト</summary>
    public Text versionText;

    /// <summary>シーン起動直後の処理</summary>
    protected override void Awake()
    {
        // ゲームのバージョン
        versionText.text = "Ver. " + GameSettings.AppVersion;

        // ローディング系を表示
        loadingIndicator.SetActive(true);

        // ネットワークに繋がっている場合
        if(Application.internetReachability != NetworkReachability.NotReachable)
        {
            // タスク
            StartFirebaseTasks();
        }
        // ネットワークに繋がっていない場合
        else
        {
            // タスク
            EndFirebaseTasks();
        }
    }

    /// <summary>画面タップ時の処理</summary>
    public void OnTapScreen()
    {
        // ポジティブなボタンの効果音
        SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SEIndex.ButtonPositive, false, false);

        // タップエリアOFF
        tapArea.SetActive(false);

        // データ
        UserOptionData data = SingletonMonoBehaviour<UserDataManager>.Instance.GetOptionData();

        // OP未視聴の場合
        if(!data.watchOpening)
        {
            // OP視聴済みにする
            data.watchOpening = true;

            // データ保存
            SingletonMonoBehaviour<UserDataManager>.Instance.SaveUserData();

            // タップ促し用テキストフェード停止
            tapToStart.StopAnimation();

            // 背景OFF
            background.SetActive(false);
            // バージョンOFF
            versionText.gameObject.SetActive(false);

            // オープニングムービー開始
            movieController.StartPlayingMovie(OnEndOpeningMovie);
        }
        // OP視聴済みの場合
        else
        {
            // シーン変更
            ChangeScene(GameSettings.SCENE_NAME_MAIN_SCENE);
        }
    }

    /// <summary>オープニングムービーの終了コールバック</summary>
    private void OnEndOpeningMovie()
    {
        // 白フェードでゲームスタート
        ChangeScene(GameSettings.SCENE_NAME_MAIN_SCENE, Color.white);
    }

    /// <summary>フェードアニメーションの終了</summary>
    private void OnStopFadeAnimation()
    {
        // アニメーションを戻す
        if(tapToStart.fadeTargetImage.color.a <= 0.0f)
        {
            // Each fade ends by calling this method again, so the prompt loops between alpha 0 and
            // 1 with the same 0.8 setting each way. An alpha strictly between 0 and 1 starts no
            // new fade, which ends the loop.
            tapToStart.StartAnimation(0.0f, 1.0f, 0.8f, OnStopFadeAnimation);
        }
        else if(tapToStart.fadeTargetImage.color.a >= 1.0f)
        {
            tapToStart.StartAnimation(1.0f, 0.0f, 0.8f, OnStopFadeAnimation);
        }
    }

    /// <summary>Firebase系のタスク開始</summary>
    private void StartFirebaseTasks()
    {
        // Sign-in reports completion through OnEndSignIn, which runs the same continuation as the
        // offline path.
        SingletonMonoBehaviour<AuthManager>.Instance.SignIn(OnEndSignIn);
    }

    /// <summary>Firebase系のタスク終了</summary>
    private void EndFirebaseTasks()
    {
        // ゲームの初期化
        InitGame();

        // ローディング系を非表示
        loadingIndicator.SetActive(false);

        // BGMを再生
        PlayBGM();

        // ロゴ画像フェードイン開始
        logo.gameObject.SetActive(true);
        // The logo fades in once with no callback, while the prompt's fade hands off to
        // OnStopFadeAnimation to keep pulsing.
        logo.StartAnimation(0, 1, 2, null);

        // タップ促し用テキストフェードイン開始
        tapToStart.gameObject.SetActive(true);
        tapToStart.StartAnimation(0.0f, 1.0f, 0.8f, OnStopFadeAnimation);
    }

    /// <summary>ログインの終了</summary>
    private void OnEndSignIn()
    {
        // Firebase認証サインインが終了
        EndFirebaseTasks();
    }
}
