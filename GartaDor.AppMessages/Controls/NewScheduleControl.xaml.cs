using System;
using GartaDor.AppMessages.Controls.ViewModels;
using GartaDor.AppMessages.Service.APIObjects;
using GartaDor.AppMessages.ViewModels;
using Xamarin.Forms;

namespace GartaDor.AppMessages.Controls
{
    /// <summary>
    /// The request form: month, weekday and year (this year or the next) and the send button.
    /// </summary>
    public partial class NewScheduleControl : ContentView
    {
        NewScheduleControlViewModel vm;

        public NewScheduleControl(INavigation navigation, CurrentUser currentUser, Clinic clinic, NewScheduleViewModel newSchedule)
        {
            InitializeComponent();
            vm = new NewScheduleControlViewModel(navigation, currentUser, clinic, newSchedule);
            BindingContext = vm;
            pckYear.Items.Add(DateTime.Now.Year.ToString());
            pckYear.Items.Add((DateTime.Now.Year + 1).ToString());
            // A year is always chosen, the current one unless the user picks the next.
            pckYear.SelectedIndex = 0;
        }

        void PckMonth_SelectedIndexChanged(object sender, EventArgs e)
        {
            vm.ReturnMonths((string)pckMonth.SelectedItem);
        }

        void PckDayOfWeek_SelectedIndexChanged(object sender, EventArgs e)
        {
            vm.ReturnDayOfWeek((string)pckDayOfWeek.SelectedItem);
        }

        void PckYear_SelectedIndexChanged(object sender, EventArgs e)
        {
            vm.YearSuggested = int.Parse((string)pckYear.SelectedItem);
        }
    }
}
