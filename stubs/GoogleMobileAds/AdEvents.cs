// Stand-in for Google Mobile Ads (GoogleMobileAds.Api): the SDK's callbacks, which come on a later frame as the real ones come from another thread
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    internal static class AdEvents
    {
        // 広告がない時のメッセージ (SDK の "No fill")
        internal const string NoFillMessage = "No fill.";

        private static readonly List<Action> pending = new List<Action>();

        static AdEvents()
        {
            EngineHost.Frame += Flush;
            EngineHost.Resetting += Clear;
        }

        internal static event Action Resetting;

        // 次のフレームで呼ぶ
        internal static void Post(Action raise)
        {
            pending.Add(raise);
        }

        private static void Flush()
        {
            Action[] raises = pending.ToArray();
            pending.Clear();
            foreach (Action raise in raises)
            {
                raise();
            }
        }

        private static void Clear()
        {
            pending.Clear();
            Resetting?.Invoke();
        }
    }
}
