/*
 * Code-behind that loads this page's compiled XAML, then binds it to a new
 * UpdateSoftwareViewModel.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Garbetec.ViewModels;

namespace Garbetec.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UpdateSoftwarePage : ContentPage
    {
        UpdateSoftwareViewModel _viewModel;

        public UpdateSoftwarePage()
        {
            InitializeComponent();
            // The chained assignment keeps the view model in a field, so this class holds the same
            // instance that the XAML bindings read.
            BindingContext = _viewModel = new UpdateSoftwareViewModel();
        }
    }
}
