/*
 * Lists a clinic's message groups. The page builds its view model from the clinic and its own
 * Navigation, and binds to it. The data reloads every time the page appears, and a static
 * application flag is raised while the page is visible. Picking a row opens that group's messages.
 */
using GartaDor.AppMessages.Infra;
using GartaDor.AppMessages.ViewModels;
using GartaDor.AppMessages.ViewModels.ListViewModels;
using Xamarin.Forms;

namespace GartaDor.AppMessages.Views
{
	public partial class ListGroupMessages : ContentPage
	{
        ListGroupMessagesViewModel vm;

        public ListGroupMessages(ClinicViewModel clinicViewModel)
		{
			InitializeComponent ();

            vm = new ListGroupMessagesViewModel(Navigation, clinicViewModel);
            BindingContext = vm;
            lstView.ItemSelected += LstView_ItemSelected;
            lstView.HasUnevenRows = true;
            NavigationPage.SetBackButtonTitle(this, "");
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();

            // This stays true only between OnAppearing and OnDisappearing, so other code can tell
            // that the group list is on screen.
            GartaDorAppMessagesApplication.NavigatedToGroup = true;

            vm.LoadDataAsync(true);
        }
        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            GartaDorAppMessagesApplication.NavigatedToGroup = false;
        }
        async void LstView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            var item = e.SelectedItem as ListGroupMessagesListViewModel;
            // Setting SelectedItem to null below raises ItemSelected again with a null item, and
            // this check ignores that second event.
            if (item != null)
            {
                await vm.NavigateToMessages(item);
                // Clearing the selection after navigation lets the same group be tapped again
                // later.
                lstView.SelectedItem = null;
            }
        }
    }
}
