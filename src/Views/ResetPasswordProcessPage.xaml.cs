/*
 * Page that builds its own view model, binds to it, and calls that view model's ClearInput on
 * every appearance, not only the first.
 */
using Garbetec.Helpers;
using Garbetec.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Garbetec.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ResetPasswordProcessPage : ContentPage
    {
        ResetPasswordProcessViewModel _viewModel;

        public ResetPasswordProcessPage()
        {
            InitializeComponent();

            // The same instance is kept in the field so OnAppearing can reach it without casting
            // BindingContext.
            this.BindingContext = _viewModel = new ResetPasswordProcessViewModel();
        }


        protected override void OnAppearing()
        {
            base.OnAppearing();
            _viewModel.ClearInput();
        }



    }
}
