/*
 * A profile screen whose bindings all target one ProfileViewModel, created with the page and kept
 * in _viewModel.
 */
using Garbetec.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Garbetec.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProfilePage : ContentPage
    {
        ProfileViewModel _viewModel;

        public ProfilePage()
        {
            InitializeComponent();

            BindingContext = _viewModel = new ProfileViewModel();
        }
    }
}
