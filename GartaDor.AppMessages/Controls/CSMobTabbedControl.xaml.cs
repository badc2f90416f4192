using GartaDor.AppMessages.Controls.ViewModels;
using GartaDor.AppMessages.Service.APIObjects;
using Xamarin.Forms;

namespace GartaDor.AppMessages.Controls
{
    /// <summary>
    /// The clinic header: logo and name and, when ShowActions, the buttons that open the clinic's
    /// pages for CurrentUser. SelectAction makes those buttons tappable (false shows them disabled).
    /// </summary>
    public partial class CSMobTabbedControl : ContentView
    {
        public static readonly BindableProperty ClinicProperty =
            BindableProperty.Create(nameof(Clinic), typeof(Clinic), typeof(CSMobTabbedControl), propertyChanged: OnChanged);
        public static readonly BindableProperty CurrentUserProperty =
            BindableProperty.Create(nameof(CurrentUser), typeof(CurrentUser), typeof(CSMobTabbedControl), propertyChanged: OnChanged);
        public static readonly BindableProperty ShowActionsProperty =
            BindableProperty.Create(nameof(ShowActions), typeof(bool), typeof(CSMobTabbedControl), false, propertyChanged: OnChanged);
        public static readonly BindableProperty SelectActionProperty =
            BindableProperty.Create(nameof(SelectAction), typeof(bool), typeof(CSMobTabbedControl), false, propertyChanged: OnChanged);

        ActionsViewModel vm;

        public Clinic Clinic
        {
            get { return (Clinic)GetValue(ClinicProperty); }
            set { SetValue(ClinicProperty, value); }
        }

        public CurrentUser CurrentUser
        {
            get { return (CurrentUser)GetValue(CurrentUserProperty); }
            set { SetValue(CurrentUserProperty, value); }
        }

        public bool ShowActions
        {
            get { return (bool)GetValue(ShowActionsProperty); }
            set { SetValue(ShowActionsProperty, value); }
        }

        public bool SelectAction
        {
            get { return (bool)GetValue(SelectActionProperty); }
            set { SetValue(SelectActionProperty, value); }
        }

        public CSMobTabbedControl()
        {
            InitializeComponent();
            grdActions.IsVisible = false;
        }

        static void OnChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ((CSMobTabbedControl)bindable).Update();
        }

        // The bindings arrive after construction, so the view model is built once both the clinic
        // and the account are known, and again if either changes.
        void Update()
        {
            grdActions.IsVisible = ShowActions;
            foreach (var view in grdActions.Children)
                view.IsEnabled = SelectAction;

            if (Clinic != null && CurrentUser != null && (vm == null || vm.Clinic != Clinic || vm.ActualUser != CurrentUser))
            {
                vm = new ActionsViewModel(Navigation, CurrentUser, Clinic);
                stkHeader.BindingContext = vm;
            }
        }
    }
}
