/*
 * Code-behind for a Xamarin.Forms page that loads its compiled XAML layout, then binds it to a new
 * view model.
 */
using Garbetec.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Garbetec.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ErrorPaymentPage : ContentPage
    {
        ErrorPaymentViewModel _viewModel;

        public ErrorPaymentPage()
        {
            InitializeComponent();

            // XAML bindings resolve against this object, and the field keeps a typed reference to
            // it.
            BindingContext = _viewModel = new ErrorPaymentViewModel();
        }
    }
}
