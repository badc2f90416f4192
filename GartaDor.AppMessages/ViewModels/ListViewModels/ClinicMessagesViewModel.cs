/*
 * Extends the ClinicMessages API object with display values a list row binds to: an icon, a type
 * label, a bottom BoxView flag, font attributes and a background color, none of which raise change
 * notifications.
 */
using Acr.UserDialogs;
using GartaDor.AppMessages.Service;
using GartaDor.AppMessages.Service.APIObjects;
using GartaDor.AppMessages.Service.APIResponses;
using GartaDor.AppMessages.ViewModels;
using Xamarin.Forms;

namespace GartaDor.AppMessages.ViewModels.ListViewModels
{
    public class ClinicMessagesViewModel : ClinicMessages
    {
        public ImageSource MessageTypeImage { get; set; }
        public string MessageTypeText { get; set; }
        public bool ShowBottomBoxView { get; set; }
        public FontAttributes TheFontAtribute { get; set; }
        public Color TheGridBackgroundColor { get; set; }
    }
}
