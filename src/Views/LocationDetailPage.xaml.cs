/*
 * Builds the page from its compiled XAML, then binds it to a new LocationDetailViewModel.
 */
namespace Garbetec.Views
{
	using Xamarin.Forms.Xaml;
	
	
	[Xamarin.Forms.Xaml.XamlCompilationAttribute(Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
	public partial class LocationDetailPage : Xamarin.Forms.ContentPage
	{
		
		private Garbetec.ViewModels.LocationDetailViewModel _viewModel;
		
		public LocationDetailPage()
		{
			this.InitializeComponent();
			// The chained assignment makes the field and BindingContext refer to one shared
			// instance.
			this.BindingContext = this._viewModel = new Garbetec.ViewModels.LocationDetailViewModel();
		}
	}
}
