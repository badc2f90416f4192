// Stands in for part of Mono.Android: the manifest attributes, intents, notifications, toasts, system services and the
// exception hook the Android head uses. What the phone's user would see or start is handed to the host through Phone.
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms.Platform.Android;

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public string Icon { get; set; }
        public string Theme { get; set; }
        public bool MainLauncher { get; set; }
        public global::Android.Content.PM.ConfigChanges ConfigurationChanges { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ServiceAttribute : Attribute
    {
    }

    public enum Result { Ok = -1 }

    [Flags]
    public enum PendingIntentFlags { OneShot = 0x40000000, UpdateCurrent = 0x08000000 }

    public partial class Activity
    {
        /// <summary>The intent that started the activity; the launcher (the host) sets it before OnCreate.</summary>
        public global::Android.Content.Intent Intent { get; set; } = new global::Android.Content.Intent();
        public Application Application => (Application)global::Android.App.Application.Context;
        public global::Android.Views.LayoutInflater LayoutInflater => new global::Android.Views.LayoutInflater();
        /// <summary>The activity's action bar, which holds the tabs.</summary>
        public ActionBar ActionBar { get; } = new ActionBar();

        /// <summary>The host calls it on the activity that a new one replaces.</summary>
        protected virtual void OnDestroy()
        {
        }

        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions,
            [global::Android.Runtime.GeneratedEnum] global::Android.Content.PM.Permission[] grantResults)
        {
        }
    }

    public class Service : global::Android.Content.Context
    {
    }

    /// <summary>
    /// An intent to be started later, kept by the system as Android keeps it: asking again with the same request code
    /// and an intent for the same activity, action and data gives the pending one, with its old extras unless
    /// UpdateCurrent puts the new intent in; a OneShot one is no longer pending once sent.
    /// </summary>
    public class PendingIntent
    {
        static readonly List<PendingIntent> pending = new List<PendingIntent>();
        int requestCode;
        PendingIntentFlags flags;

        public global::Android.Content.Intent Intent { get; private set; }

        public static PendingIntent GetActivity(global::Android.Content.Context context, int requestCode,
            global::Android.Content.Intent intent, PendingIntentFlags flags)
        {
            lock (pending)
            {
                var same = pending.FirstOrDefault(p => p.requestCode == requestCode && p.Intent.Component == intent.Component
                    && p.Intent.Action == intent.Action && p.Intent.Data?.ToString() == intent.Data?.ToString());
                if (same == null)
                    pending.Add(same = new PendingIntent { requestCode = requestCode, Intent = intent, flags = flags });
                else if (flags.HasFlag(PendingIntentFlags.UpdateCurrent))
                    same.Intent = intent;
                return same;
            }
        }

        /// <summary>The host sends it when its notification is tapped: the intent to start.</summary>
        public global::Android.Content.Intent Send()
        {
            if (flags.HasFlag(PendingIntentFlags.OneShot))
                lock (pending) pending.Remove(this);
            return Intent;
        }
    }

    public class Notification
    {
        /// <summary>The id it was posted with: a later one with the same id replaces it.</summary>
        public int Id { get; internal set; }
        public string Title { get; private set; }
        public string Text { get; private set; }
        public int SmallIcon { get; private set; }
        public PendingIntent ContentIntent { get; private set; }
        public bool AutoCancel { get; private set; }

        public class Builder
        {
            readonly Notification notification = new Notification();

            public Builder(global::Android.Content.Context context)
            {
            }

            public Builder SetContentTitle(string title) { notification.Title = title; return this; }
            public Builder SetContentText(string text) { notification.Text = text; return this; }
            public Builder SetAutoCancel(bool autoCancel) { notification.AutoCancel = autoCancel; return this; }
            public Builder SetPriority(int priority) => this;
            public Builder SetVibrate(long[] pattern) => this;
            public Builder SetContentIntent(PendingIntent intent) { notification.ContentIntent = intent; return this; }
            public Builder SetSmallIcon(int icon) { notification.SmallIcon = icon; return this; }
            public Notification Build() => notification;
        }
    }

    public class NotificationManager
    {
        /// <summary>Posts the notification to Phone.Notifications, replacing the one with the same id.</summary>
        public void Notify(int id, Notification notification)
        {
            notification.Id = id;
            lock (Phone.Notifications)
            {
                Phone.Notifications.RemoveAll(n => n.Id == id);
                Phone.Notifications.Add(notification);
            }
            Console.WriteLine($"[notificação] {notification.Title}: {notification.Text}");
        }
    }

    public class ActionBar
    {
        /// <summary>The tabs, one per page of the tabbed page shown (Forms' TabbedRenderer makes them).</summary>
        internal List<Tab> Tabs { get; } = new List<Tab>();
        public int TabCount => Tabs.Count;
        public Tab GetTabAt(int index) => Tabs[index];
        public void SetStackedBackgroundDrawable(global::Android.Graphics.Drawables.Drawable drawable) { }

        public class Tab
        {
            public global::Android.Views.View CustomView { get; private set; }
            public Tab SetCustomView(global::Android.Views.View view) { CustomView = view; return this; }
        }
    }
}

namespace Android.Content
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class BroadcastReceiverAttribute : Attribute
    {
        public string Permission { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class IntentFilterAttribute : Attribute
    {
        public IntentFilterAttribute(string[] actions) => Actions = actions;
        public string[] Actions { get; }
        public string[] Categories { get; set; }
    }

    [Flags]
    public enum ActivityFlags { ClearTop = 0x04000000, NewTask = 0x10000000 }

    public enum FileCreationMode { Private = 0 }

    public class Intent
    {
        public const string ActionBootCompleted = "android.intent.action.BOOT_COMPLETED";
        public const string ActionView = "android.intent.action.VIEW";
        public const string CategoryDefault = "android.intent.category.DEFAULT";
        readonly Dictionary<string, string> extras = new Dictionary<string, string>();

        public Intent() { }
        public Intent(Context context, Type type) => Component = type;
        public Intent(string action, global::Android.Net.Uri uri) { Action = action; Data = uri; }

        /// <summary>The class the intent starts (an Activity type), or null for an action intent.</summary>
        public Type Component { get; }
        public string Action { get; }
        public global::Android.Net.Uri Data { get; }
        public ActivityFlags Flags { get; private set; }

        public Intent AddFlags(ActivityFlags flags) { Flags |= flags; return this; }
        public Intent PutExtra(string name, string value) { extras[name] = value; return this; }
        public string GetStringExtra(string name) => extras.TryGetValue(name, out var value) ? value : null;
    }

    public abstract class BroadcastReceiver
    {
        public global::Android.App.Result ResultCode { get; private set; }
        public abstract void OnReceive(Context context, Intent intent);
        public void SetResult(global::Android.App.Result code, string data, global::Android.OS.Bundle extras) => ResultCode = code;
    }

    public partial class Context
    {
        public const string NotificationService = "notification";
        public const string TelephonyService = "phone";

        /// <summary>The one app installed here, by its manifest's package.</summary>
        public string PackageName => "br.com.gartador.csmob";
        public global::Android.Content.Res.Resources Resources { get; } = new global::Android.Content.Res.Resources();

        public object GetSystemService(string name) =>
            name == NotificationService ? new global::Android.App.NotificationManager()
            : name == TelephonyService ? (object)new global::Android.Telephony.TelephonyManager() : null;

        /// <summary>Hands the intent to the host (Phone.StartedActivities) and prints it.</summary>
        public void StartActivity(Intent intent)
        {
            lock (Phone.StartedActivities)
                Phone.StartedActivities.Add(intent);
            Console.WriteLine($"[atividade] {intent.Action} {intent.Data}");
        }
    }
}

namespace Android.Content.PM
{
    [Flags]
    public enum ConfigChanges { Orientation = 0x80, ScreenSize = 0x400 }

    public enum Permission { Denied = -1, Granted = 0 }
}

namespace Android.Content.Res
{
    public class Resources
    {
        // The app's resources: the fields of its Resource class's nested classes (AssemblyName.Resource+Drawable, +Id …).
        static IEnumerable<System.Reflection.FieldInfo> Fields() => AppDomain.CurrentDomain.GetAssemblies()
            .SelectMany(a => a.GetType(a.GetName().Name + ".Resource")?.GetNestedTypes() ?? Type.EmptyTypes).SelectMany(t => t.GetFields());

        /// <summary>The id of the app's resource named so, from its Resource class, or 0.</summary>
        public int GetIdentifier(string name, string defType, string defPackage) =>
            (int?)Fields().FirstOrDefault(f => f.Name == name && f.DeclaringType.Name.Equals(defType, StringComparison.OrdinalIgnoreCase))?.GetValue(null) ?? 0;

        public string GetResourceEntryName(int resid) => Entry(resid).Name;

        /// <summary>The app's layout with that id, which its assembly carries as the resource layout/NAME.xml.</summary>
        internal System.Xml.Linq.XElement GetLayout(int id)
        {
            var entry = Entry(id);
            return System.Xml.Linq.XElement.Load(entry.DeclaringType.Assembly.GetManifestResourceStream($"layout/{entry.Name}.xml"));
        }

        System.Reflection.FieldInfo Entry(int resid) => Fields().First(f => f.GetValue(null) is int id && id == resid);
    }
}

namespace Android.Net
{
    public class Uri
    {
        readonly string text;
        Uri(string text) => this.text = text;
        public static Uri Parse(string uriString) => new Uri(uriString);
        public override string ToString() => text;
    }
}

namespace Android.Runtime
{
    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
    public sealed class GeneratedEnumAttribute : Attribute
    {
    }

    public class RaiseThrowableEventArgs : EventArgs
    {
        public Exception Exception { get; set; }
    }

    public static class AndroidEnvironment
    {
        // Android raises it for exceptions thrown through Java frames; there are none here.
#pragma warning disable CS0067
        public static event EventHandler<RaiseThrowableEventArgs> UnhandledExceptionRaiser;
#pragma warning restore CS0067
    }
}

namespace Android.Telephony
{
    public class TelephonyManager
    {
        /// <summary>Empty, as when the SIM stores no number.</summary>
        public string Line1Number => "";
    }
}

namespace Android.Widget
{
    public enum ToastLength { Short = 0, Long = 1 }

    public class Toast
    {
        string text;

        public static Toast MakeText(global::Android.Content.Context context, string text, ToastLength duration) => new Toast { text = text };

        /// <summary>Hands the text to the host (Phone.Toasts) and prints it.</summary>
        public void Show()
        {
            lock (Phone.Toasts)
                Phone.Toasts.Add(text);
            Console.WriteLine("[toast] " + text);
        }
    }
}
