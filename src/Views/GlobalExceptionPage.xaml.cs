/*
 * Builds a Xamarin.Forms page from compiled XAML and binds it to a new GlobalExceptionViewModel
 * instance.
 */
namespace Garbetec.Views {
    
    
    [global::Xamarin.Forms.Xaml.XamlCompilationAttribute(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class GlobalExceptionPage : global::Xamarin.Forms.ContentPage {
        
        private global::Garbetec.ViewModels.GlobalExceptionViewModel _viewModel;
        
        public GlobalExceptionPage() {
            this.InitializeComponent();
            // One view model instance is both stored in the field and set as the binding context,
            // so XAML bindings resolve against it.
            this.BindingContext = _viewModel = new global::Garbetec.ViewModels.GlobalExceptionViewModel();
        }
    }
}
