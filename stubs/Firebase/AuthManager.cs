// Stand-in for the Firebase sign-in (Firebase.Auth) behind AuthManager: signs nobody in, so the user id stays empty, and calls back
using System;
using UniFramework.Generic;

public class AuthManager : SingletonMonoBehaviour<AuthManager>
{
    /// <summary>サインイン中のユーザーID (サインインしていなければ空)</summary>
    public string CurrentUserId { get; private set; } = string.Empty;

    /// <summary>サインインして、終わったらコールバックする</summary>
    /// <param name="onEnd">サインイン終了時のコールバック</param>
    public void SignIn(Action onEnd)
    {
        // Firebase が無いので誰もサインインせずに終わる
        onEnd();
    }
}
