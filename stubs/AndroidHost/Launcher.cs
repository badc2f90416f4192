// Stands in for the phone's launcher and screen: what Android does to the app's components, found through their
// manifest attributes as Android finds them: starting the MainLauncher activity, delivering a push and a token refresh,
// opening a notification. Each runs on the phone's main thread and returns when the app is idle.
using System.Reflection;
using Android.App;
using Android.Content;
using Firebase.Iid;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace GartaDor.AppMessages.Stubs.AndroidHost;

public static class Launcher
{
	static readonly Type[] types = Assembly.Load("GartaDor.AppMessages.Droid").GetTypes();
	static Context AppContext => Android.App.Application.Context;
	static Activity current;

	static Type Filtering(string action) =>
		types.Single(t => t.GetCustomAttributes<IntentFilterAttribute>().Any(f => f.Actions.Contains(action)));

	/// <summary>Starts the MainLauncher activity with these extras (NAME=VALUE), as the launcher's icon does.</summary>
	public static Task LaunchAsync(params string[] extras)
	{
		var intent = new Intent(AppContext, types.Single(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true));
		foreach (var extra in extras.Select(e => e.Split('=', 2)))
			intent.PutExtra(extra[0], extra[1]);
		return StartAsync(intent);
	}

	/// <summary>A new instance of the intent's activity, OnCreate with the intent (ClearTop without OnNewIntent).</summary>
	public static Task StartAsync(Intent intent) => Phone.RunAsync(() =>
	{
		// The activity this one replaces is destroyed, and its App stops listening, as when Android has collected it.
		current?.GetType().GetMethod("OnDestroy", BindingFlags.Instance | BindingFlags.NonPublic)
			.Invoke(current, BindingFlags.DoNotWrapExceptions, null, null, null);
		if (Xamarin.Forms.Application.Current is Xamarin.Forms.Application old)
			foreach (var message in new[] { "FilterClinics", "UpdateFilterName" })
				MessagingCenter.Unsubscribe<string>(old, message);
		var activity = (Activity)Activator.CreateInstance(intent.Component);
		activity.Intent = intent;
		current = activity;
		activity.GetType().GetMethod("OnCreate", BindingFlags.Instance | BindingFlags.NonPublic)
			.Invoke(activity, BindingFlags.DoNotWrapExceptions, null, new object[] { null }, null);
	});

	/// <summary>A push message: the "message" extra to the receiver of com.google.android.c2dm.intent.RECEIVE.</summary>
	public static Task PushAsync(string json) => Phone.RunAsync(() =>
	{
		var receiver = (BroadcastReceiver)Activator.CreateInstance(Filtering("com.google.android.c2dm.intent.RECEIVE"));
		receiver.OnReceive(AppContext, new Intent().PutExtra("message", json));
	});

	/// <summary>A token refresh: OnTokenRefresh of the service of com.google.firebase.INSTANCE_ID_EVENT.</summary>
	public static Task TokenAsync() => Phone.RunAsync(() =>
		((FirebaseInstanceIdService)Activator.CreateInstance(Filtering("com.google.firebase.INSTANCE_ID_EVENT"))).OnTokenRefresh());

	/// <summary>Taps the newest notification: it goes away (AutoCancel) and its content intent starts.</summary>
	public static Task OpenAsync()
	{
		Notification newest;
		lock (Phone.Notifications)
		{
			newest = Phone.Notifications.LastOrDefault() ?? throw new InvalidOperationException("no notification to open");
			if (newest.AutoCancel) Phone.Notifications.Remove(newest);
		}
		return StartAsync(newest.ContentIntent.Send());
	}
}
