/*
 * Builds the payment screen from its compiled XAML and binds it to a new PaymentViewModel.
 */
using Garbetec.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Garbetec.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PaymentPage : ContentPage
    {
        PaymentViewModel _viewModel;
        public PaymentPage()
        {
            InitializeComponent();
            // The field and the BindingContext hold the same instance, so code in this page and
            // its XAML bindings share one view model.
            this.BindingContext = _viewModel = new PaymentViewModel();
        }  
    }
}
