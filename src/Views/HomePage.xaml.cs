/*
 * Loads shared app data when the home page is created. The constructor builds API-backed
 * repositories into static fields, sets a view model as binding context, and starts loading. While
 * a loading popup shows, the load fills static App fields with churches, provinces or states,
 * countries, the server software version and the current username. Afterwards it closes the popup,
 * may route to an update page, and routes to an exception page if any step failed.
 */
using System;
using System.Threading.Tasks;
using Garbetec.Models;
using Garbetec.Data.Api;
using Garbetec.Data.Interface;
using Garbetec.BrilanexSQLite;
using Garbetec.ViewModels;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Garbetec.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HomePage : ContentPage
    {

        /// <summary>
        /// Static, so these are replaced each time a HomePage is constructed.
        /// </summary>
        public static IChurchRepository churchRepository;
        public static ICountryRepository countriesRepository;
        public static IProvinceStateRepository provinceStatesRepository;
        public static ISoftwareVersionRepository softwareVersionRepository;

        HomeViewModel _viewModel;

        public Command LoadData { get; }

        public HomePage()
        {
            InitializeComponent();

            churchRepository = new ApiChurchRepository();
            countriesRepository = new ApiCountryRepository();
            provinceStatesRepository = new ApiProvinceStateRepository();
            softwareVersionRepository = new ApiSoftwareVersionRepository();

            BindingContext = _viewModel = new HomeViewModel();

            // Not awaited, so the constructor returns before loading finishes.
            OnLoadData();
        }

        private async Task OnLoadData()
        {
            await PopupNavigation.Instance.PushAsync(new LoadingPage());
            Exception exceptionStored = null;

            // The calls run one after another, and the first failure skips the rest.
            try
            {
                App.listChurches = await churchRepository.GetChurches();
                App.listProvinceStates = await provinceStatesRepository.GetProvinceStates();
                App.listCountries = await countriesRepository.GetCountries();
                App.softwareVersionOnServer = await softwareVersionRepository.GetSoftwareVersion();
            // Reads the local profile with ID 1; a null result throws on the next line and is
            // stored like any other failure.
            var userProfile = await (await UserProfileLocalDatabase.Instance).GetUserLocalByIDAsync(1);
                App.currentUsername = userProfile.FirstName + " " + userProfile.LastName;
            }
            catch (Exception exception)
            {
                exceptionStored = exception;
            }
            finally
            {
                await PopupNavigation.Instance.PopAsync(true);

                // This check still runs after a failure and uses whatever version was fetched. If
                // both conditions hold, the update page is pushed before the exception page.
                if (App.softwareVersionOnServer != null && App.softwareVersionOnServer.versionNumber > App.softwareVersionLocal) {
                    await Shell.Current.GoToAsync("UpdateSoftwarePage");
                }

                if (exceptionStored != null) {
                    // The message is escaped so it forms a valid query-string value.
                    await Shell.Current.GoToAsync("GlobalExceptionPage?MyExceptionMessage=" + Uri.EscapeDataString(exceptionStored.Message));
                }
            }
        }

    }
}
