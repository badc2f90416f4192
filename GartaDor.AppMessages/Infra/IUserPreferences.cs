/*
 * Declares a contract for storing and reading string values by key.
 */
using Xamarin.Forms;

namespace GartaDor.AppMessages.Infra
{
    public interface IUserPreferences
    {
        void PutString(string key, string value);
        string GetString(string key);
    }
}
