// Stands in for what the phone's user sees outside the app: the toasts shown, the notifications posted and the
// activities started (a notification's or a link's intent), kept for the host to show and open.
using System.Collections.Generic;

namespace Xamarin.Forms.Platform.Android
{
    public static partial class Phone
    {
        /// <summary>Each toast's text, in order.</summary>
        public static List<string> Toasts { get; } = new List<string>();

        /// <summary>The notifications posted and not replaced, each with its title, text, small icon and content intent.</summary>
        public static List<global::Android.App.Notification> Notifications { get; } = new List<global::Android.App.Notification>();

        /// <summary>The intents passed to StartActivity, in order.</summary>
        public static List<global::Android.Content.Intent> StartedActivities { get; } = new List<global::Android.Content.Intent>();
    }
}
