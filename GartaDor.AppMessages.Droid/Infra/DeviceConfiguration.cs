/*
 * Android versions of the device configuration and user preference services; the assembly
 * attribute registers UserPreferences with DependencyService, which stores strings in a private
 * SharedPreferences file.
 */
using GartaDor.AppMessages.Infra;

[assembly: Xamarin.Forms.Dependency(typeof(GartaDor.AppMessages.Droid.Infra.UserPreferences))]

namespace GartaDor.AppMessages.Droid.Infra
{
    public class DeviceConfiguration : IDeviceConfiguration
    {
        public string GetDevicePhoneNumber()
        {
            // Returns a fixed value, not one read from the device.
            return "112233";
        }
    }

    public class UserPreferences : IUserPreferences
    {
        private const string name = "GartaDorAppMessages";

        public void PutString(string key, string value)
        {
            var prefs = Android.App.Application.Context.GetSharedPreferences(name, Android.Content.FileCreationMode.Private);
            var prefEditor = prefs.Edit();
            prefEditor.PutString(key, value);
            // Commit writes synchronously, so the value is on disk when PutString returns.
            prefEditor.Commit();
        }

        public string GetString(string key)
        {
            // Returns null when the key has never been stored.
            return Android.App.Application.Context.GetSharedPreferences(name, Android.Content.FileCreationMode.Private).GetString(key, null);
        }
    }
}
