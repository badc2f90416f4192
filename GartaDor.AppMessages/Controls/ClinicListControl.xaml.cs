using GartaDor.AppMessages.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GartaDor.AppMessages.Controls
{
    /// <summary>
    /// The clinic list with its filter header. It takes ClinicListPage's view model from the page
    /// and loads the clinics when it gets it.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ClinicListControl : ContentView
    {
        public ClinicListControl()
        {
            InitializeComponent();
            lstView.ItemSelected += LstView_ItemSelected;
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            (BindingContext as ClinicListPageViewModel)?.LoadDataAsync();
        }

        async void LstView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            var item = e.SelectedItem as ClinicViewModel;
            // Clearing the selection below raises ItemSelected again with null, which is skipped.
            if (item != null)
            {
                await (BindingContext as ClinicListPageViewModel).NavigateToGroup(item);
                lstView.SelectedItem = null;
            }
        }
    }
}
