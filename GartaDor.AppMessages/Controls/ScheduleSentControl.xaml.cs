using GartaDor.AppMessages.Controls.ViewModels;
using GartaDor.AppMessages.Service.APIObjects;
using Xamarin.Forms;

namespace GartaDor.AppMessages.Controls
{
    /// <summary>
    /// The status of the request already sent: three steps, their description and OK, which opens
    /// the schedule status page.
    /// </summary>
    public partial class ScheduleSentControl : ContentView
    {
        public ScheduleSentControl(INavigation navigation, CurrentUser currentUser, Clinic clinic)
        {
            InitializeComponent();
            BindingContext = new ScheduleSentControlViewModel(navigation, currentUser, clinic);
        }
    }
}
