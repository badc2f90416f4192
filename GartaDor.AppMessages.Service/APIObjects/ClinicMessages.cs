/*
 * A flat record for one clinic message: title, send time, id, numeric type with its text, and
 * importance and read flags.
 */
using System;

namespace GartaDor.AppMessages.Service.APIObjects
{
    public class ClinicMessages
    {
        public string Title { get; set; }
        public DateTime SentDate { get; set; }
        public int MessageId { get; set; }
        public int MessageType { get; set; }
        public bool IsImportant { get; set; }
        public string MessageTypeText { get; set; }
        public bool Read { get; set; }
    }
}
