// Stand-in for Plugin.FirebasePushNotification.CrossFirebasePushNotification (package
// Plugin.FirebasePushNotification, not served here). There is no Firebase: the device stand-in delivers
// notices and tokens through the Raise* methods of FirebasePushNotificationImplementation. The name
// FirebasePushNotificationManager is left free for the Android-side statics (Initialize, ProcessIntent).
using System;
using System.Collections.Generic;
using System.Threading;
using Plugin.FirebasePushNotification.Abstractions;

namespace Plugin.FirebasePushNotification
{
    public static class CrossFirebasePushNotification
    {
        static readonly Lazy<FirebasePushNotificationImplementation> implementation =
            new Lazy<FirebasePushNotificationImplementation>(() => new FirebasePushNotificationImplementation(), LazyThreadSafetyMode.PublicationOnly);

        public static bool IsSupported => true;

        public static IFirebasePushNotification Current => implementation.Value;

        /// <summary>The implementation behind Current, for the device stand-in to drive.</summary>
        public static FirebasePushNotificationImplementation Implementation => implementation.Value;
    }

    public class FirebasePushNotificationImplementation : IFirebasePushNotification
    {
        /// <summary>The token this device gets once it registers, unless the device stand-in sets another.</summary>
        public const string DefaultToken = "standin-fcm-token";

        public string Token { get; private set; }

        public bool IsRegistered { get; private set; }

        public event FirebasePushNotificationTokenEventHandler OnTokenRefresh;
        public event FirebasePushNotificationDataEventHandler OnNotificationReceived;
        public event FirebasePushNotificationResponseEventHandler OnNotificationOpened;
        public event FirebasePushNotificationResponseEventHandler OnNotificationAction;

        public void RegisterForPushNotifications()
        {
            IsRegistered = true;
            if (Token == null)
                Token = DefaultToken;
        }

        /// <summary>A new token from the push service: stored and reported through OnTokenRefresh.</summary>
        public void RaiseTokenRefresh(string token)
        {
            Token = token;
            OnTokenRefresh?.Invoke(this, new FirebasePushNotificationTokenEventArgs(token));
        }

        /// <summary>A notice arriving while the app runs.</summary>
        public void RaiseNotificationReceived(IDictionary<string, object> data)
            => OnNotificationReceived?.Invoke(this, new FirebasePushNotificationDataEventArgs(data));

        /// <summary>The user tapping a notice.</summary>
        public void RaiseNotificationOpened(IDictionary<string, object> data, string identifier = "")
            => OnNotificationOpened?.Invoke(this, new FirebasePushNotificationResponseEventArgs(data, identifier));

        /// <summary>The user tapping one of a notice's action buttons.</summary>
        public void RaiseNotificationAction(IDictionary<string, object> data, string identifier)
            => OnNotificationAction?.Invoke(this, new FirebasePushNotificationResponseEventArgs(data, identifier));
    }
}
