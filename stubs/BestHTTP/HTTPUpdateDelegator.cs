// Stand-in for BestHTTP's HTTPUpdateDelegator: the MonoBehaviour whose Update hands finished and
// streamed requests back to the game on the main thread, as the library does.
using System;
using System.Collections.Concurrent;
using UnityEngine;

namespace BestHTTP
{
    internal class HTTPUpdateDelegator : MonoBehaviour
    {
        private static readonly ConcurrentQueue<Action> _callbacks = new ConcurrentQueue<Action>();
        private static HTTPUpdateDelegator _instance;

        /// <summary>
        /// Called on the main thread before a request starts, so the delegator exists to run its
        /// callbacks.
        /// </summary>
        public static void CheckInstance()
        {
            if (_instance != null)
            {
                return;
            }
            GameObject go = new GameObject("HTTP Update Delegator");
            DontDestroyOnLoad(go);
            _instance = go.AddComponent<HTTPUpdateDelegator>();
        }

        public static void Post(Action callback)
        {
            _callbacks.Enqueue(callback);
        }

        void Update()
        {
            Action callback;
            while (_callbacks.TryDequeue(out callback))
            {
                callback();
            }
        }
    }
}
