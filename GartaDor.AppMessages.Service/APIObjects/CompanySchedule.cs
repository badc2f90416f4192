/*
 * A schedule entry with ids, a phone number, a client name, an optional date and an optional
 * client confirmation; one read-only flag is derived from the date.
 */
using System;
namespace GartaDor.AppMessages.Service.APIObjects
{
    public class CompanySchedule
    {
        public int Id { get; set; }
        public int CompanyId { get; set; }
        public string PhoneNumber { get; set; }
        public string Client { get; set; }
        public Nullable<DateTime> Date { get; set; }
        public Nullable<bool> ConfirmedByClient {get;set;}

        /// <summary>
        /// True exactly when Date has a value, for example any set date gives true and null gives
        /// false; ConfirmedByClient is never consulted.
        /// </summary>
        public bool ShowConfirmationButton {
            get {
                if (Date.HasValue)
                {
                    return true;
                }
                return false;
            }
        }
    }
}
