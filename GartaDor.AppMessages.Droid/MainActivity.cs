/*
 * Starts the Android side of a Xamarin.Forms app. OnCreate hooks two process-wide exception events
 * that show a toast, initializes Forms, dialogs, maps and the barcode scanner, and sets a
 * certificate callback. It then loads App with four launch intent extras, sets up Firebase and
 * sends the messaging token for each current user. OnDestroy removes the two exception handlers,
 * and the permission result handler prints the device line number when access is granted.
 */
using Android.App;
using Android.OS;
using Android.Runtime;
using Android.Widget;
using GartaDor.AppMessages.Droid;
using GartaDor.AppMessages.Infra;
using GartaDor.AppMessages.Service;
using GartaDor.AppMessages.Service.APIObjects;
using Firebase;
using Firebase.Iid;
using System;
using System.Net;
using System.Net.Security;
using System.Threading.Tasks;
using ZXing.Mobile;

namespace GartaDor.AppMessages.Droid
{
    [Activity(
        Label = "CS MOB", 
        MainLauncher = true,
        Icon = "@drawable/transparent_icon",
        ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize, 
        Theme = "@style/AppTheme.Bar")]
    public class MainActivity : global::Xamarin.Forms.Platform.Android.FormsApplicationActivity
    {
        /// <summary>
        /// Keep the exact delegates added in OnCreate, because removing an event handler needs the
        /// same delegate instance.
        /// </summary>
        EventHandler<RaiseThrowableEventArgs> androidExceptions;
        UnhandledExceptionEventHandler domainExceptions;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);


            // Register for unhandled exceptions taking place throughout the .NET framework.
            AndroidEnvironment.UnhandledExceptionRaiser += androidExceptions = (sender, args) => {
                // The toast shows the whole exception text, stack trace included, for the
                // ToastLength.Long duration.
                Toast.MakeText(this, args.Exception.ToString(), ToastLength.Long).Show();
            };

            // Register for unhandled exceptions taking place throughout the Android runtime.
            AppDomain.CurrentDomain.UnhandledException += domainExceptions = (s, e) => {
                Toast.MakeText(this, e.ExceptionObject.ToString(), ToastLength.Long).Show();
            };

            // These initializers run before LoadApplication, since App and its pages rely on
            // Forms, dialogs and maps being ready.
            global::Xamarin.Forms.Forms.Init(this, bundle);
            Acr.UserDialogs.UserDialogs.Init(this);
            global::Xamarin.FormsMaps.Init(this, bundle);

            // initialize the scanner first so it can track the current context
            MobileBarcodeScanner.Initialize(Application);

            
            
            // Accepts a server certificate only when the platform reports no policy errors; it is
            // added to the static ServicePointManager, so it stays in place after this activity
            // ends.
            ServicePointManager.ServerCertificateValidationCallback += (sender, certificate, chain, sslPolicyErrors) => { return sslPolicyErrors == SslPolicyErrors.None; };

            // GetStringExtra gives null for any extra the launching intent lacks, so a plain
            // launcher start passes four nulls to App.
            LoadApplication(new App(
                 this.Intent.GetStringExtra("clinicId"),
                this.Intent.GetStringExtra("messageId"),
                this.Intent.GetStringExtra("messageType"),
                    this.Intent.GetStringExtra("scheduleId")));

            var options = new FirebaseOptions.Builder()
        .SetApplicationId("YOUR_FIREBASE_APP_ID")
        .SetApiKey("YOUR_FIREBASE_API_KEY")
        .SetDatabaseUrl("https://YOUR_FIREBASE_PROJECT_ID.firebaseio.com/")
        .SetGcmSenderId("YOUR_GCM_SENDER_ID")
        .SetStorageBucket("gs://YOUR_FIREBASE_PROJECT_ID.appspot.com")
        .Build();
            // The flag lives on the application class, so InitializeApp runs once per process even
            // when the activity is created again.
            if (!GartaDorAppMessagesApplication.FirebaseConfigured)
            {
                GartaDorAppMessagesApplication.FirebaseConfigured = true;
                FirebaseApp.InitializeApp(this, options);
            }



            // Token fetch and upload run on a pool thread, off the UI thread; users are sent one
            // after another, each awaited before the next, and if CurrentUsers is null the token
            // is only stored.
            Task.Factory.StartNew(async () =>
            {
                var fcmToken = FirebaseInstanceId.Instance.GetToken("YOUR_GCM_SENDER_ID", "FCM");
                GartaDorAppMessagesApplication.FCMToken = fcmToken;
                if (GartaDorAppMessagesApplication.CurrentUsers != null)
                {
                    foreach (CurrentUser user in GartaDorAppMessagesApplication.CurrentUsers)
                    {
                        await APIHelper.AddClientFCMToken(user, fcmToken);
                    }
                }
            });



        }


        protected override void OnDestroy()
        {
            // Both events are static: the handlers of this activity go with it.
            AndroidEnvironment.UnhandledExceptionRaiser -= androidExceptions;
            AppDomain.CurrentDomain.UnhandledException -= domainExceptions;
            base.OnDestroy();
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Android.Content.PM.Permission[] grantResults)
        {
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);

            // Only codes 99 and 98 are handled here; any other code goes just to the base class.
            if (requestCode == 99 || requestCode == 98) //request constants
            {
                // Only the first result is checked, and an empty array counts as denied.
                if (grantResults.Length > 0 && grantResults[0] == Android.Content.PM.Permission.Granted)
                {
                    System.Console.Write(((Android.Telephony.TelephonyManager)this.GetSystemService(Android.Content.Context.TelephonyService)).Line1Number);
                }
                else {
                    System.Console.Write("PERM: {0}", "The user denied access!");
                }
            }


        }
    }

}
