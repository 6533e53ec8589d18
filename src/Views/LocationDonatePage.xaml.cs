/*
 * Each time the page appears, it checks the app-wide church, country and province/state lists,
 * lists any empty ones in a result label, then has its view model select the favourite church.
 */
using System;
using Garbetec.Helpers;
using Multilingual;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Garbetec.Models;
using Garbetec.ViewModels;


namespace Garbetec.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LocationDonatePage : ContentPage
    {
        LocationDonateViewModel _viewModel;
        public LocationDonatePage()
        {
            InitializeComponent();
            // The same view model instance serves as the XAML binding source and is used in
            // OnAppearing.
            BindingContext = _viewModel = new LocationDonateViewModel();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // to make sure that the class has loaded everything...
            string strMsg = "";
            bool listsLoaded = true;
            if (App.listChurches.Count <= 0)
            {
                strMsg += "- Cannot load Churches\n";
                listsLoaded = false;
            }
            if (App.listCountries.Count <= 0)
            {
                strMsg += "- Cannot load Countries\n";
                listsLoaded = false;
            }
            if (App.listProvinceStates.Count <= 0)
            {
                strMsg += "- Cannot load Provinces/State\n";
                listsLoaded = false;
            }

            // When all lists have items, lblResult is not cleared and keeps its earlier text.
            if (listsLoaded == false)
            {
                lblResult.Text = strMsg;
            }

            // Runs even when a list failed to load.
            _viewModel.FavChurchAsSelChurch();
        }
    }
}
