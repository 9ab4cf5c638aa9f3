// Stand-ins for the services the scripts call: the Appodeal ads SDK (ads are shown by logging them;
// a rewarded video reports shown, finished and closed to its listener), the Facebook SDK with its
// example MenuBase (app links answered from Application.absoluteURL, no deferred link, events
// logged) and the iOS haptic feedback plug-in (a device: it logs the feedback type).
using System;
using UnityEngine;

namespace AppodealAds.Unity.Common
{
    public interface IRewardedVideoAdListener
    {
        void onRewardedVideoLoaded(bool precache);
        void onRewardedVideoFailedToLoad();
        void onRewardedVideoShown();
        void onRewardedVideoFinished(double amount, string name);
        void onRewardedVideoClosed(bool finished);
        void onRewardedVideoExpired();
    }
}

namespace AppodealAds.Unity.Api
{
    using AppodealAds.Unity.Common;

    public static class Appodeal
    {
        public const int INTERSTITIAL = 3, REWARDED_VIDEO = 128;
        static int _loaded;
        static IRewardedVideoAdListener _rewardedVideoListener;

        public static void initialize(string appKey, int adTypes) => _loaded = adTypes;

        public static bool isLoaded(int adTypes) => adTypes != 0 && (_loaded & adTypes) == adTypes;
        public static void setRewardedVideoCallbacks(IRewardedVideoAdListener listener) => _rewardedVideoListener = listener;

        public static bool show(int adTypes)
        {
            Debug.Log("Ad shown: " + (adTypes == REWARDED_VIDEO ? "rewarded video" : "interstitial"));
            if (adTypes == REWARDED_VIDEO && _rewardedVideoListener != null)
            {
                _rewardedVideoListener.onRewardedVideoShown();
                _rewardedVideoListener.onRewardedVideoFinished(1, "reward");
                _rewardedVideoListener.onRewardedVideoClosed(true);
            }
            return true;
        }
    }
}

namespace Facebook.Unity
{
    public delegate void InitDelegate();
    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public interface IResult
    {
        string RawResult { get; }
    }

    public interface IAppLinkResult : IResult
    {
        string Url { get; }
    }

    class AppLinkResult : IAppLinkResult
    {
        public string Url { get; set; }
        public string RawResult => string.IsNullOrEmpty(Url) ? "No app link" : "App link: " + Url;
    }

    public static class Constants
    {
        public static bool IsMobile => Application.isMobilePlatform;
    }

    public static class FB
    {
        public static void Init(InitDelegate onInitComplete) => onInitComplete();
        public static void LogAppEvent(string logEvent) => Debug.Log("Facebook event: " + logEvent);
        public static void GetAppLink(FacebookDelegate<IAppLinkResult> callback) => callback(new AppLinkResult { Url = Application.absoluteURL });

        public static class Mobile
        {
            public static void FetchDeferredAppLinkData(FacebookDelegate<IAppLinkResult> callback) => callback(new AppLinkResult());
        }
    }
}

namespace Facebook.Unity.Example
{
    /// <summary>The SDK example's menu: the subclass draws its buttons; the last result is shown under them.</summary>
    public abstract class MenuBase : MonoBehaviour
    {
        protected string LastResponse = "";
        protected abstract void GetGui();
        protected bool Button(string label) => GUILayout.Button(label);
        protected void HandleResult(IResult result) => LastResponse = result.RawResult;

        void OnGUI()
        {
            GetGui();
            GUILayout.Label(LastResponse);
        }
    }
}

public class iOSHapticFeedback
{
    public enum iOSFeedbackType { SelectionChange, ImpactLight, ImpactMedium, ImpactHeavy, Success, Warning, Failure }

    public static iOSHapticFeedback Instance { get; } = new iOSHapticFeedback();
    public void Trigger(iOSFeedbackType feedback) => Debug.Log("Haptic: " + feedback);
}

public class iOSHapticFeedbackAdvanced : MonoBehaviour { }
