using System;
using System.Collections.Generic;
using GartaDor.AppMessages.Service.APIObjects;

namespace GartaDor.AppMessages.Infra
{
    /// <summary>
    /// The app's shared state: the phone's accounts, the clinic list's filter and the push token.
    /// </summary>
    public static class GartaDorAppMessagesApplication
    {
        public static List<CurrentUser> CurrentUsers { get; set; } = new List<CurrentUser>();
        public static int? CompanyTypeId { get; set; }
        public static string FilterName { get; set; }
        public static bool NavigatedToGroup { get; set; }
        public static bool FirebaseConfigured { get; set; }
        public static string FCMToken { get; set; }

        /// <summary>
        /// Raised once every saved account has tried to log in again.
        /// </summary>
        public static event EventHandler CurrentUsersLoaded;

        public static void RaiseCurrentUsersLoaded()
        {
            CurrentUsersLoaded?.Invoke(null, EventArgs.Empty);
        }
    }
}
