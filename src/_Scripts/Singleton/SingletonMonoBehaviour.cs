/*
 * Gives each subclass type T one instance through a static Instance property. The first access,
 * under a lock, looks for an existing T in the loaded scenes. If none exists, it builds a new
 * GameObject with T attached and keeps it across scene loads. If several exist, it logs an error
 * and keeps the first one found. Later accesses return the cached object until Unity reports it
 * destroyed, after which the lookup runs again.
 */
using UnityEngine;

namespace UniFramework.Generic
{
    /// <summary>
    /// MonoBehaviourのSingletonクラス<br />
    /// http://wiki.unity3d.com/index.php/Singleton
    /// </summary>
    public class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static T _instance;
        private static object _lock = new object();
        /// <summary>
        /// While true, Instance returns null instead of finding or creating an object.
        /// </summary>
        private static bool applicationIsQuitting = false;

        /// <summary>
        /// Singletonのインスタンス
        /// </summary>
        /// <value>The instance.</value>
        public static T Instance
        {
            get
            {
                if (applicationIsQuitting)
                {
                    return null;
                }

                lock (_lock)
                {
                    // Unity's overloaded equality treats a destroyed object as null, so a
                    // destroyed instance is looked up or recreated here.
                    if (_instance == null)
                    {
                        //１個目
                        _instance = (T)FindObjectOfType(typeof(T));

                        if (FindObjectsOfType(typeof(T)).Length > 1)
                        {
                            Debug.LogError("[Singleton] Something went really wrong " +
                                            " - there should never be more than 1 singleton!" +
                                            " Reopening the scene might fix it.");
                            return _instance;
                        }

                        //インスタンス無しの場合はフレームワーク用のオブジェクトを生成
                        //DDOLを付与しておく
                        if (_instance == null)
                        {
                            var singleton = new GameObject();
                            _instance = singleton.AddComponent<T>();
                            singleton.name = "(singleton) " + typeof(T).ToString();

                            // Without this, the created object would be destroyed on the next
                            // scene load, and the next access would create another one.
                            DontDestroyOnLoad(singleton);

                            Debug.Log("[Singleton] An instance of " + typeof(T) +
                                " is needed in the scene, so '" + singleton +
                                "' was created with DontDestroyOnLoad.");
                        }
                        //見つかった場合はそれを格納
                        else
                        {
                            Debug.Log("[Singleton] Using instance already created: " +
                                _instance.gameObject.name);
                        }
                    }

                    return _instance;
                }
            }
        }

        /// <summary>
        /// アプリケーション終了時の処理
        /// </summary>
        public virtual void OnApplicationQuit()
        {
        }

        /// <summary>
        /// インスタンス終了時の処理
        /// </summary>
        public virtual void OnDestroy()
        {
        }
    }
}
