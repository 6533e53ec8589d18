/*
 * A login screen bound to one LoginViewModel, created with the page. Each time this instance
 * appears, including later appearances, it calls the view model's ClearInput.
 */
using Garbetec.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Garbetec.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginPage : ContentPage
    {
        LoginViewModel _viewModel;

        public LoginPage()
        {
            InitializeComponent();

            BindingContext = _viewModel = new LoginViewModel();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            _viewModel.ClearInput();
        }
    }
}
