// Stand-in for the Facebook SDK (Facebook.Unity), a sign-in and social service that is not rebuilt:
// Init completes at once; a share answers with no post (cancelled) unless a test's own call makes it post.
using System;

namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public delegate void HideUnityDelegate(bool isUnityShown);

    public delegate void FacebookDelegate<T>(T result);

    public interface IShareResult
    {
        string RawResult { get; }
        bool Cancelled { get; }
        string PostId { get; }
    }

    public static class FB
    {
        private static string _nextPostId;

        private class ShareResult : IShareResult
        {
            public string RawResult { get; set; }
            public bool Cancelled { get; set; }
            public string PostId { get; set; }
        }

        public static bool IsInitialized { get; private set; }

        public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
        {
            IsInitialized = true;
            if (onInitComplete != null)
            {
                onInitComplete();
            }
        }

        public static void ShareLink(Uri contentURL = null, string contentTitle = "", string contentDescription = "", Uri photoURL = null, FacebookDelegate<IShareResult> callback = null)
        {
            var result = _nextPostId == null
                ? new ShareResult { Cancelled = true, RawResult = "{\"cancelled\":true}" }
                : new ShareResult { PostId = _nextPostId, RawResult = "{\"postId\":\"" + _nextPostId + "\"}" };
            _nextPostId = null;
            if (callback != null)
            {
                callback(result);
            }
        }

        /// <summary>
        /// Stand-in only, for a test's own call: the next share posts with this id.
        /// </summary>
        public static void PostNextShare(string postId)
        {
            _nextPostId = postId;
        }

        internal static void Reset()
        {
            IsInitialized = false;
            _nextPostId = null;
        }
    }
}
