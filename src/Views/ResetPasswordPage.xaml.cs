/*
 * Builds a Xamarin.Forms page whose binding context is a new ResetPasswordViewModel, kept in a
 * field, and clears that model's input every time the page appears.
 */
using Garbetec.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Garbetec.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ResetPasswordPage : ContentPage
    {
        ResetPasswordViewModel _viewModel;

        public ResetPasswordPage()
        {
            InitializeComponent();

            BindingContext = _viewModel = new ResetPasswordViewModel();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Runs on each appearance, not only the first.
            _viewModel.ClearInput();
        }
    }
}
