// Stand-in for Firebase's Unity client (app, analytics and messaging). No network: each analytics
// call writes what the service would receive, and the start delivers messages and tokens through
// FirebaseMessaging.Receive and ReceiveToken.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;

namespace Firebase
{
    public enum DependencyStatus
    {
        Available,
        UnavailableOther
    }

    public static class FirebaseApp
    {
        /// <summary>
        /// Returns Available at once without checking anything, unlike Firebase, which checks and
        /// may fix the platform's dependencies before completing.
        /// </summary>
        public static Task<DependencyStatus> CheckAndFixDependenciesAsync() => Task.FromResult(DependencyStatus.Available);
    }

    public class FirebaseException : Exception
    {
        public int ErrorCode;
    }
}

namespace Firebase.Analytics
{
    public class Parameter
    {
        internal string text;

        public Parameter(string name, object value)
        {
            text = name + "=" + Convert.ToString(value, CultureInfo.InvariantCulture);
        }
    }

    public static class FirebaseAnalytics
    {
        public const string EventLogin = "login", EventPostScore = "post_score", EventJoinGroup = "join_group", EventLevelUp = "level_up";
        public const string ParameterScore = "score", ParameterGroupId = "group_id", ParameterLevel = "level", ParameterCharacter = "character";
        public const string UserPropertySignUpMethod = "sign_up_method";
        static string instanceId;

        static void Send(string line) => Debug.Log("analytics: " + line);
        public static void LogEvent(string name, params Parameter[] parameters) => Send("event " + name + string.Concat(parameters.Select(p => " " + p.text)));
        public static void LogEvent(string name, string parameterName, object parameterValue) => LogEvent(name, new Parameter(parameterName, parameterValue));
        public static void SetAnalyticsCollectionEnabled(bool enabled) => Send("collection enabled " + enabled);
        public static void SetUserProperty(string name, string property) => Send("user property " + name + "=" + property);
        public static void SetUserId(string userId) => Send("user id " + userId);
        public static void SetMinimumSessionDuration(TimeSpan duration) => Send("minimum session " + duration);
        public static void SetSessionTimeoutDuration(TimeSpan duration) => Send("session timeout " + duration);

        public static void ResetAnalyticsData()
        {
            instanceId = null;
            Send("data reset");
        }

        /// <summary>
        /// Makes a random ID on first call and keeps it until ResetAnalyticsData, with no service
        /// call; Firebase asks the analytics service.
        /// </summary>
        public static Task<string> GetAnalyticsInstanceIdAsync() => Task.FromResult(instanceId ??= Guid.NewGuid().ToString("N"));
    }
}

namespace Firebase.Messaging
{
    public enum Error
    {
        None
    }

    public class FirebaseNotification
    {
        public string Title, Body;
    }

    public class FirebaseMessage
    {
        public FirebaseNotification Notification;
        public string From;
        public Uri Link;
        public IDictionary<string, string> Data;
    }

    public class MessageReceivedEventArgs : EventArgs
    {
        public FirebaseMessage Message;
    }

    public class TokenReceivedEventArgs : EventArgs
    {
        public string Token;
    }

    public static class FirebaseMessaging
    {
        public static bool TokenRegistrationOnInitEnabled;
        public static event EventHandler<MessageReceivedEventArgs> MessageReceived;
        public static event EventHandler<TokenReceivedEventArgs> TokenReceived;

        public static Task SubscribeAsync(string topic)
        {
            Debug.Log("messaging: subscribed to " + topic);
            return Task.CompletedTask;
        }

        public static Task RequestPermissionAsync()
        {
            Debug.Log("messaging: permission requested");
            return Task.CompletedTask;
        }

        /// <summary>
        /// Not in Firebase's API; the start calls these to raise the events the service would
        /// raise.
        /// </summary>
        public static void Receive(FirebaseMessage message) => MessageReceived?.Invoke(null, new MessageReceivedEventArgs { Message = message });
        public static void ReceiveToken(string token) => TokenReceived?.Invoke(null, new TokenReceivedEventArgs { Token = token });
    }
}
