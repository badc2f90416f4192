/*
 * Android Firebase messaging glue. FCMInstanceIDListenerService receives token refresh events,
 * stores the new token on the application class and sends it to the API for each current user.
 * FCMListenerService is a broadcast receiver for message intents: it parses the JSON in the
 * "message" extra into NotificationData and shows a notification that opens MainActivity with the
 * message's ids as extras.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using GartaDor.AppMessages.Infra;
using GartaDor.AppMessages.Service;
using GartaDor.AppMessages.Service.APIObjects;
using Firebase.Iid;
using Newtonsoft.Json;

namespace GartaDor.AppMessages.Droid.Services
{
    [Service]
    [IntentFilter(new[] { "com.google.firebase.INSTANCE_ID_EVENT" })]
    public class FCMInstanceIDListenerService : FirebaseInstanceIdService
    {
        public override async void OnTokenRefresh()
        {
            base.OnTokenRefresh();

            // Asks for the token with the sender id and the "FCM" scope; the result is kept for
            // users who sign in later.
            var refreshedToken = FirebaseInstanceId.Instance.GetToken("YOUR_FCM_SENDER_ID", "FCM");
            GartaDorAppMessagesApplication.FCMToken = refreshedToken;
            if (GartaDorAppMessagesApplication.CurrentUsers != null)
            {
                // Users are updated one after another, each await completing before the next call;
                // with no current users the token is only stored.
                foreach (var currentUser in GartaDorAppMessagesApplication.CurrentUsers)
                {
                    await APIHelper.AddClientFCMToken(currentUser, refreshedToken);
                }
            }
        }
    }


    /// <summary>
    /// Properties are named like the JSON keys in the "message" extra; missing keys leave numbers
    /// at 0 and strings null.
    /// </summary>
    public class NotificationData
    {
        public string title { get; set; }
        public string message { get; set; }
        public long messageId { get; set; }
        public int clinicId { get; set; }
        public int messageType { get; set; }
        public int scheduleId { get; set; }
    }

    [BroadcastReceiver(Permission = "com.google.android.c2dm.permission.SEND")]
    [IntentFilter(new[] { "com.google.android.c2dm.intent.RECEIVE" }, Categories = new[] { "br.com.gartador.csmob" })]
    [IntentFilter(new[] { "com.google.android.c2dm.intent.REGISTRATION" }, Categories = new[] { "br.com.gartador.csmob" })]
    [IntentFilter(new[] { "com.google.android.gcm.intent.RETRY" }, Categories = new[] { "br.com.gartador.csmob" })]
    [IntentFilter(new[] { "com.google.firebase.MESSAGING_EVENT" }, Categories = new[] { "br.com.gartador.csmob" })]
    [IntentFilter(new[] { Intent.ActionBootCompleted }, Categories = new[] { Intent.CategoryDefault })]
    public class FCMListenerService : BroadcastReceiver
    {
        public override void OnReceive(Context context, Intent intent)
        {
            // The result is set to Ok for every intent; one without a "message" extra gets nothing
            // else.
            this.SetResult(Result.Ok, null, null);
            string mensagem = intent.GetStringExtra("message");
            if (mensagem != null)
            {
                NotificationData notificationData = JsonConvert.DeserializeObject<NotificationData>(mensagem);
                Intent resultIntent = new Intent(context, typeof(MainActivity));
                resultIntent.AddFlags(ActivityFlags.ClearTop);
                // Values are sent as strings, so the reader of MainActivity's extras gets text
                // such as "0" for a missing field.
                resultIntent.PutExtra("clinicId", notificationData.clinicId + "");
                resultIntent.PutExtra("messageId", notificationData.messageId + "");
                resultIntent.PutExtra("messageType", notificationData.messageType + "");
                resultIntent.PutExtra("scheduleId", notificationData.scheduleId + "");
                // With request code 0 and UpdateCurrent, every notification reuses the same
                // PendingIntent and overwrites its extras with the latest message's ids.
                PendingIntent pendingIntent = PendingIntent.GetActivity(context, 0, resultIntent, PendingIntentFlags.OneShot | PendingIntentFlags.UpdateCurrent);
                var builder = new Notification.Builder(Xamarin.Forms.Forms.Context ?? context).SetContentTitle(notificationData.title)
                   .SetContentText(notificationData.message)
                   .SetAutoCancel(true)
					.SetPriority(1)
					.SetVibrate(new long[5] { 1000, 1000, 1000, 1000, 1000 })
       .SetContentIntent(pendingIntent);
                // The small icon depends on messageType: types 1 to 5 each have an icon, -10
                // shares type 5's icon and any other value gets the default icon.
                switch (notificationData.messageType) {
                    case 1:
                        builder.SetSmallIcon(Resource.Drawable.igosnotification);
                        break;
                    case 2:
                        builder.SetSmallIcon(Resource.Drawable.synxisnotification);
                        break;
                    case 3:
                        builder.SetSmallIcon(Resource.Drawable.ocupanotification);
                        break;
                    case 4:
                        builder.SetSmallIcon(Resource.Drawable.multihilnotification);
                        break;
                    case 5:
                        builder.SetSmallIcon(Resource.Drawable.avaliacaonotification);
                        break;
                    case -10:
                        builder.SetSmallIcon(Resource.Drawable.avaliacaonotification);
                        break;
                    default:
                        builder.SetSmallIcon(Resource.Drawable.daeleditornotification);
                        break;
                }
                NotificationManager notificationManager = (NotificationManager)( Xamarin.Forms.Forms.Context ?? context).GetSystemService(Context.NotificationService);
                // A fixed id of 0 means each new notification replaces the one shown before.
                notificationManager.Notify(0, builder.Build());
            }
        }
    }
}
