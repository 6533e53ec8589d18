/*
 * Code-behind for a compiled XAML page that loads its layout, then sets a new LitCandleViewModel
 * as its binding source.
 */
using Garbetec.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Garbetec.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LitCandlePage : ContentPage
    {
        LitCandleViewModel _viewModel;
        public LitCandlePage()
        {
            InitializeComponent();

            // Runs after InitializeComponent, so the XAML bindings resolve against this view
            // model, which the field also keeps.
            BindingContext = _viewModel = new LitCandleViewModel();
        }

    }
}
