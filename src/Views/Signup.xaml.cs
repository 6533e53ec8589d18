using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Garbetec.ViewModels;

using Multilingual;

namespace Garbetec.Views 
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Signup : ContentPage
    {
        SignupViewModel _viewModel;

        public Signup()
        {
            InitializeComponent();

            BindingContext = _viewModel = new SignupViewModel();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            _viewModel.ClearInput();
        }
    }
}
