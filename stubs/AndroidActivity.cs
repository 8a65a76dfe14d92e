// Stand-in for the publisher's Android activity, reached through Unity's AndroidJavaClass and AndroidJavaObject:
// its billing and ad services are not rebuilt. It writes and keeps each call made to it, and answers unpaid:
// it grants nothing, writes no PlayerPrefs and calls nothing back.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        public static readonly List<string> calls = new List<string>();

        public void Call(string methodName, params object[] args)
        {
            string call = (methodName + " " + string.Join(" ", args)).Trim();
            calls.Add(call);
            Console.WriteLine("activity: " + call);
        }

        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) { }

        // The one static asked for is the current activity.
        public T GetStatic<T>(string fieldName) where T : new() { return new T(); }
    }
}
