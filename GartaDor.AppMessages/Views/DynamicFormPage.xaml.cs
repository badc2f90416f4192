/*
 * Builds a form page whose content is supplied by a view model made from the current user, clinic
 * id, actions view model and the page's own navigation.
 */
using GartaDor.AppMessages.ViewModels;
using Xamarin.Forms;

namespace GartaDor.AppMessages.Views
{
    public partial class DynamicFormPage : ContentPage
    {
        private DynamicFormPageViewModel _vm;
        public DynamicFormPage(
            Service.APIObjects.CurrentUser currentUser, 
            int clinicId,
            Controls.ViewModels.ActionsViewModel actionsViewModel)
        {
            InitializeComponent();
            Title = "Formulário";
            _vm = new DynamicFormPageViewModel(
                Navigation, currentUser, clinicId, actionsViewModel);
            // The view model is assigned as binding context only after it is constructed, so XAML
            // bindings resolve against it.
            BindingContext = _vm;
        }
    }
}
