/*
 * Backs a donation screen where the user narrows a country, then a province or state, then a
 * church, from lists copied from App at construction. The user can also type a name to donate in,
 * then press pay. Pay fills that name from the typed text or from the logged-in profile, checks
 * that a church is chosen, and picks one of that church's devices at random through the
 * repository. Only after a device is picked does it route to the church detail page with the
 * church ID and the escaped name. The chosen device and the name are also kept in static fields,
 * and every command sends a caught exception's message to the global exception page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Garbetec.Data.Api;
using Garbetec.Data.Interface;
using Garbetec.BrilanexSQLite;
using Garbetec.Models;
using Garbetec.Views;
using Xamarin.Forms;

namespace Garbetec.ViewModels
{
    public class LocationDonateViewModel : BaseViewModel
    {
        /// <summary>
        /// Static, and replaced by a new API repository each time this view model is built, so the
        /// last instance built decides which repository is used.
        /// </summary>
        public static IESP32DeviceRepository eSP32DeviceRepository;
        /// <summary>
        /// Set only by SelectRandomESP32 when at least one device is found; static, so it is still
        /// readable after this instance is gone.
        /// </summary>
        public static ESP32Device SelectedESP32Device;
        /// <summary>
        /// After each pay press this holds the same text as InTheNameToPayment: the typed name or
        /// the profile's full name.
        /// </summary>
        public static string InTheNameOfGlobal;

        private string _errorMessageLocationDonate;

        /// <summary>
        /// Raises PropertyChanged only when the text really changes; isValid and clearError write
        /// it.
        /// </summary>
        public string ErrorMessageLocationDonate
        {
            get { return _errorMessageLocationDonate; }
            set
            {
                if (_errorMessageLocationDonate != value)
                {
                    _errorMessageLocationDonate = value;
                    OnPropertyChanged("ErrorMessageLocationDonate");
                }
            }
        }

        /// <summary>
        /// Each command forwards its parameter, but none of the handlers read it.
        /// </summary>
        public Command BtnPayClicked { get; }
        public Command BtnCancelClicked { get; }
        public Command BtnBackShell { get; }



        public LocationDonateViewModel()
        {

            BtnPayClicked = new Command((obj) => PayClicked(obj));
            BtnCancelClicked = new Command((obj) => CancelClicked(obj));
            BtnBackShell = new Command((obj) => BackShell(obj));

            // The list setters keep a list only when it has items, so an empty App list leaves the
            // backing field null. The province setter joins against App.listChurches directly, so
            // it does not need ListOfChurches to be set first.
            ListOfCountries = App.listCountries;
            ListOfProvinceState = App.listProvinceStates;
            ListOfChurches = App.listChurches;
            eSP32DeviceRepository = new ApiESP32DeviceRepository();
        }

        /// <summary>
        /// Goes to the absolute HomePage route. A failed navigation opens the exception page with
        /// the message URL-escaped; for example "Not found" becomes "Not%20found".
        /// </summary>
        private async void CancelClicked(object obj)
        {
            Exception exception = null;

            try
            {
                await Shell.Current.GoToAsync("//HomePage");
            }
            catch (Exception ex)
            {
                exception = ex;
            }
            finally
            {
                if (exception != null)
                {
                    await Shell.Current.GoToAsync(nameof(GlobalExceptionPage) + "?MyExceptionMessage=" + Uri.EscapeDataString(exception.Message));
                }
            }
        }

        /// <summary>
        /// Behaves exactly like CancelClicked.
        /// </summary>
        private async void BackShell(object obj)
        {
            Exception exception = null;

            try
            {
                await Shell.Current.GoToAsync("//HomePage");
            }
            catch (Exception ex)
            {
                exception = ex;
            }
            finally
            {
                if (exception != null)
                {
                    await Shell.Current.GoToAsync(nameof(GlobalExceptionPage) + "?MyExceptionMessage=" + Uri.EscapeDataString(exception.Message));
                }
            }
        }

        /// <summary>
        /// The command cannot await this async void handler, so every exception must be caught
        /// here. The outer catch covers the steps up to validation. The inner catch turns a failed
        /// device lookup or navigation into the inline error text instead of the exception page.
        /// </summary>
        private async void PayClicked(object obj)
        {
            Exception exception = null;

            try
            {
                // ActivityIndicatorRunning raises no PropertyChanged of its own, so every change
                // to it here is followed by an explicit notification.
                ActivityIndicatorRunning = true;

                OnPropertyChanged("ActivityIndicatorRunning");

                // A typed name wins. Otherwise the profile's names are joined with one space, so
                // first name "Ann" and last name "Lee" give "Ann Lee". This runs before
                // validation, so both name fields are set even when no church is chosen.
                if (!string.IsNullOrEmpty(inTheName))
                {
                    InTheNameToPayment = inTheName;
                    InTheNameOfGlobal = inTheName;
                }
                else
                {
                    InTheNameToPayment = HomeViewModel.GlobalUserProfileLocal.FirstName + " " + HomeViewModel.GlobalUserProfileLocal.LastName;
                    InTheNameOfGlobal = HomeViewModel.GlobalUserProfileLocal.FirstName + " " + HomeViewModel.GlobalUserProfileLocal.LastName;
                }

                // When this fails, isValid has already shown the localized message, and control
                // falls through to the indicator reset below.
                if (isValid())
                {
                    try
                    {
                        // Goes on only when a device of this church was picked: with none, or
                        // when the lookup fails, SelectedESP32Device is not this church's.
                        if (await SelectRandomESP32(_selectedChurch))
                        {
                            // This builds a route such as
                            // "LocationDetailPage?ChurchID=12&InTheNameOf=Ann%20Lee". The name is
                            // escaped.
                            await Shell.Current.GoToAsync(string.Format("{0}?{1}={2}&{3}={4}", nameof(LocationDetailPage), "ChurchID", _selectedChurch.ID, "InTheNameOf", Uri.EscapeDataString(InTheNameToPayment)));
                        }

                        // Reached whether or not a device was found. With none, the page stays
                        // where it is and no error text is set here.
                        ActivityIndicatorRunning = false;

                        OnPropertyChanged("ActivityIndicatorRunning");

                        return;
                    }
                    catch (Exception ex)
                    {
                        // The return below skips the outer indicator reset, so the indicator is
                        // turned off here.
                        ErrorMessageLocationDonate = ex.Message;
                        IsVisibleErrorMessage = true;
                        OnPropertyChanged("IsVisibleErrorMessage");
                        ActivityIndicatorRunning = false;

                        OnPropertyChanged("ActivityIndicatorRunning");
                        return;
                    }
                }

                // Reached only when validation failed.
                ActivityIndicatorRunning = false;

                OnPropertyChanged("ActivityIndicatorRunning");
            }
            catch (Exception ex)
            {
                exception = ex;
            }
            finally
            {
                if (exception != null)
                {
                    await Shell.Current.GoToAsync(nameof(GlobalExceptionPage) + "?MyExceptionMessage=" + Uri.EscapeDataString(exception.Message));
                }
            }
        }

        /// <summary>
        /// Only the church decides the result; a country or province alone is not enough. Errors
        /// are cleared first, so an old message does not stay on screen when the check passes.
        /// </summary>
        private bool isValid()
        {
            clearError();

            var valid = false;

            if (_selectedChurch != null)
            {
                valid = true;
            }
            else
            {
                // Picks the message by phone language. Any value not listed falls back to the same
                // English text as Default.
                switch (App.phoneLanguage)
                {
                    case App.mutilingual.Default:
                        {
                            ErrorMessageLocationDonate = "You must select a Church";
                            break;
                        }
                    case App.mutilingual.French:
                        {
                            ErrorMessageLocationDonate = "Vous devez choisir une église";
                            break;
                        }
                    case App.mutilingual.Italian:
                        {
                            ErrorMessageLocationDonate = "Devi selezionare una chiesa";
                            break;
                        }
                    case App.mutilingual.German:
                        {
                            ErrorMessageLocationDonate = "Sie müssen eine Kirche auswählen";
                            break;
                        }
                    case App.mutilingual.Spanish:
                        {
                            ErrorMessageLocationDonate = "Debe seleccionar una iglesia";
                            break;
                        }
                    case App.mutilingual.Portuguese:
                        {
                            ErrorMessageLocationDonate = "É obrigatório escolher uma igreja";
                            break;
                        }
                    default:
                        {
                            ErrorMessageLocationDonate = "You must select a Church";
                            break;
                        }
                }


                // The visibility flag does not notify by itself, so the change is raised here.
                IsVisibleErrorMessage = true;

                OnPropertyChanged("IsVisibleErrorMessage");
            }

            return valid;
        }

        /// <summary>
        /// These private auto-properties are the backing stores. The public properties next to them
        /// hold the change logic.
        /// </summary>
        Country _selectedCountry { get; set; }
        /// <summary>
        /// A country change re-filters both dependent lists by raising their change events, because
        /// their getters compute from the current selection. The province selection is not reset,
        /// so a province chosen earlier still decides the church list.
        /// </summary>
        public Country SelectedCountry
        {
            get => _selectedCountry;
            set
            {
                if (_selectedCountry != value)
                {
                    _selectedCountry = value;

                    OnPropertyChanged("ListOfProvinceState");
                    OnPropertyChanged("ListOfChurches");

                    clearError();
                }
            }
        }

        ProvinceState _selectedProvinceState { get; set; }
        /// <summary>
        /// Only the church list depends on the province, so only that list is refreshed.
        /// </summary>
        public ProvinceState SelectedProvinceState
        {
            get => _selectedProvinceState;
            set
            {
                if (_selectedProvinceState != value)
                {
                    _selectedProvinceState = value;

                    OnPropertyChanged("ListOfChurches");
                    clearError();
                }
            }
        }

        Church _selectedChurch { get; set; }
        /// <summary>
        /// This setter raises no PropertyChanged for itself. FavChurchAsSelChurch raises it after
        /// setting the value.
        /// </summary>
        public Church SelectedChurch
        {
            get => _selectedChurch;
            set
            {
                if (_selectedChurch != value)
                {
                    _selectedChurch = value;
                    clearError();
                }

            }
        }

        List<Country> _listOfCountries { get; set; }
        /// <summary>
        /// A list with no items is ignored and the current one stays. A list with items replaces
        /// the current one after the old list object is cleared, which also empties it for anything
        /// else holding that same object. The value must not be null, because Count is read first.
        /// </summary>
        public List<Country> ListOfCountries
        {
            get => _listOfCountries;
            set
            {
                if (value.Count > 0)
                {
                    if (_listOfCountries != null)
                    {
                        _listOfCountries.Clear();
                    }

                    _listOfCountries = value;
                }
            }
        }

        List<ProvinceState> _listOfProvinceState { get; set; }
        /// <summary>
        /// With a country chosen, this returns a new list of only the provinces whose CountryID
        /// equals that country's ID. With no country chosen, it returns the stored list.
        /// </summary>
        public List<ProvinceState> ListOfProvinceState
        {
            get
            {
                if (_selectedCountry != null)
                {
                    return _listOfProvinceState
                            .Where(provinceState => provinceState.CountryID == _selectedCountry.ID)
                            .ToList();
                }
                else
                {
                    return _listOfProvinceState;
                }
            }
            set
            {
                if (value.Count > 0)
                {
                    if (_listOfProvinceState != null)
                    {
                        _listOfProvinceState.Clear();
                    }

                    // The join keeps only provinces that have at least one church in
                    // App.listChurches, ordered by name. A province with three churches comes out
                    // of the join three times, and Distinct collapses those repeats to one.
                    var e = from provinceState in value
                            join church in App.listChurches on provinceState.ID equals church.ProvinceStateID
                            orderby provinceState.Name
                            select provinceState;

                    _listOfProvinceState = e.Distinct().ToList();
                }
            }
        }

        List<Church> _listOfChurches { get; set; }
        /// <summary>
        /// Uses the most specific choice made. A chosen province filters by ProvinceStateID.
        /// Otherwise a chosen country keeps the churches whose province belongs to it. With neither
        /// chosen, the whole list is returned.
        /// </summary>
        public List<Church> ListOfChurches
        {
            get
            {
                if (_selectedProvinceState != null)
                {
                    return _listOfChurches
                            .Where(church => church.ProvinceStateID == _selectedProvinceState.ID)
                                        .ToList();
                }
                else
                {
                    if (_selectedCountry != null)
                    {
                        // Joins with the stored province list, which holds only provinces that
                        // have churches, and sorts by church name. A church whose province is not
                        // in that list is left out.
                        var e = from church in _listOfChurches
                                join provinceState in _listOfProvinceState on church.ProvinceStateID equals provinceState.ID
                                where provinceState.CountryID == _selectedCountry.ID
                                orderby church.Name
                                select church;

                        return e.ToList();
                    }
                    else
                    {
                        return _listOfChurches;
                    }
                }
            }
            set
            {
                if (value.Count > 0)
                {
                    if (_listOfChurches != null)
                    {
                        _listOfChurches.Clear();
                    }

                    _listOfChurches = value;
                }
            }
        }

        /// <summary>
        /// Stores the typed text only. It raises no change event, so a value set from code does not
        /// reach the view by itself.
        /// </summary>
        string inTheName { get; set; }

        public string InTheName
        {
            get => inTheName;
            set
            {
                if (inTheName != value)
                {
                    inTheName = value;
                }

            }
        }

        /// <summary>
        /// Filled by PayClicked and sent, escaped, as the InTheNameOf route value.
        /// </summary>
        string inTheNameToPayment { get; set; }
        public string InTheNameToPayment
        {
            get => inTheNameToPayment;
            set
            {
                if (inTheNameToPayment != value)
                {
                    inTheNameToPayment = value;
                }
            }
        }

        /// <summary>
        /// This is public async void, so callers cannot await it and the selection arrives after
        /// the call returns. It asks the local favorite-church store for record 1 and matches its
        /// ChurchID against App.listChurches. If no favorite is stored, nothing changes. If no
        /// church matches, FirstOrDefault gives null and the selection is cleared.
        /// </summary>
        public async void FavChurchAsSelChurch()
        {
            Exception exception = null;

            try
            {
                ChurchLocal favoriteChurch = await (await FavoriteChurchDatabase.Instance).GetChurchAsync(1);

                if (favoriteChurch != null)
                {
                    var churches = from church in App.listChurches
                                   where church.ID == favoriteChurch.ChurchID
                                   select church;

                    SelectedChurch = churches.ToList().FirstOrDefault();

                    OnPropertyChanged("SelectedChurch");
                }
            }
            catch (Exception ex)
            {
                exception = ex;
            }
            finally
            {
                if (exception != null)
                {
                    await Shell.Current.GoToAsync(nameof(GlobalExceptionPage) + "?MyExceptionMessage=" + Uri.EscapeDataString(exception.Message));
                }
            }
        }

        /// <summary>
        /// These are plain properties without notification. Callers raise PropertyChanged by name
        /// after setting them.
        /// </summary>
        bool activityIndicatorRunning;
        public bool ActivityIndicatorRunning { get { return activityIndicatorRunning; } set { activityIndicatorRunning = value; } }

        bool isVisibleErrorMessage;
        public bool IsVisibleErrorMessage { get { return isVisibleErrorMessage; } set { isVisibleErrorMessage = value; } }

        /// <summary>
        /// Empties and hides the error text, raising both notifications because
        /// IsVisibleErrorMessage does not raise its own.
        /// </summary>
        void clearError()
        {
            ErrorMessageLocationDonate = "";
            IsVisibleErrorMessage = false;
            OnPropertyChanged("ErrorMessageLocationDonate");
            OnPropertyChanged("IsVisibleErrorMessage");
        }

        /// <summary>
        /// Returns true only when the repository returns at least one device for the church ID,
        /// after storing one of them in SelectedESP32Device. The church must not be null, which
        /// isValid ensures for the caller.
        /// </summary>
        private async Task<bool> SelectRandomESP32(Church church)
        {
            Random random = new Random();
            Exception exception = null;
            try
            {
                List<ESP32Device> eSP32Devices = await eSP32DeviceRepository.getESP32DevicesByChurch(church.ID);

                if (eSP32Devices.Count > 0)
                {
                    // Next(n) returns a value from 0 to n-1. With 3 devices the index is 0, 1 or
                    // 2, each a valid position.
                    int randomIndex = random.Next(eSP32Devices.Count);
                    SelectedESP32Device = eSP32Devices[randomIndex];
                    return true;
                }
                else
                {
                    return false;
                }

            }
            catch (Exception ex)
            {
                exception = ex;
                return false;
            }
            finally
            {
                if (exception != null)
                {
                    // On failure the exception page is shown and false is returned, so the caller
                    // does not navigate.
                    await Shell.Current.GoToAsync(nameof(GlobalExceptionPage) + "?MyExceptionMessage=" + Uri.EscapeDataString(exception.Message));
                }
            }
        }
    }
}
