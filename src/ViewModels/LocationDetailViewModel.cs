/*
 * Shows a church's details and builds the signed payment-page URL for its offering. Shell sets
 * ChurchID from the query, which starts a chain of lookups. The church is found in
 * App.listChurches, its province in App.listProvinceStates, then that province's country in
 * App.listCountries. Only when all three are found does LoadChurchToScreen fill and announce the
 * display fields. Continue then reads UrlPaymentGateway, which assembles the query from the
 * church, province, country and stored user profile. It signs the query with a fresh order number
 * and keeps the result in the static UrlApiPaymentGateway.
 */
using Garbetec.Data;
using Garbetec.Models;
using System;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using Xamarin.Forms;

namespace Garbetec.ViewModels
{
    /// <summary>
    /// Shell assigns these two properties from the query parameters of the same names on
    /// navigation.
    /// </summary>
    [QueryProperty(nameof(ChurchID), nameof(ChurchID))]
    [QueryProperty(nameof(InTheNameOf), nameof(InTheNameOf))]
    public class LocationDetailViewModel : BaseViewModel
    {
        /// <summary>
        /// Static so that LitCandleViewModel can read the chosen church.
        /// </summary>
        public static Church SelectedChurchGlobal;
        public Command BtnCancelClicked { get; }
        public Command BtnBackShell { get; }
        public Command BtnContinueClicked { get;  }

        private string apiGateway = "https://web.na.bambora.com/scripts/payment/payment.asp?";
        public static string UrlApiPaymentGateway;
        private string inTheNameOf;
        private string trnOrderNumber;
        private bool activityIndicatorRunning;

        public LocationDetailViewModel()
        {
            BtnContinueClicked = new Command(ContinueClicked);
            BtnCancelClicked = new Command(CancelClicked);
            BtnBackShell = new Command(BackShell);
        }

        private async void ContinueClicked(object obj)
        {
            Exception myException = null;
            try
            {
                // The setter raises no notification, hence the explicit OnPropertyChanged after
                // each change.
                ActivityIndicatorRunning = true;
                OnPropertyChanged(nameof(ActivityIndicatorRunning));
                // Reading UrlPaymentGateway here builds and stores the full URL with a new order
                // number. The query value itself is the fixed string that property returns. A null
                // church, province, country or GlobalUserProfileLocal throws during the build and
                // lands in the catch.
                await Shell.Current.GoToAsync($"PaymentPage?UrlToPaymentGateway={UrlPaymentGateway}");
                ActivityIndicatorRunning = false;
                OnPropertyChanged(nameof(ActivityIndicatorRunning));
            }
            catch (Exception ex)
            {
                myException = ex;
                ActivityIndicatorRunning = false;
                OnPropertyChanged(nameof(ActivityIndicatorRunning));
            }
            finally
            {
                if (myException != null)
                {
                    await Shell.Current.GoToAsync("GlobalExceptionPage?MyExceptionMessage=" + Uri.EscapeDataString(myException.Message));
                }
            }

        }

        /// <summary>
        /// Identical to CancelClicked: both return to LocationDonatePage by relative route and
        /// forward failures to the exception page.
        /// </summary>
        private async void BackShell(object obj)
        {
            Exception myException = null;
            try
            {
                await Shell.Current.GoToAsync("LocationDonatePage");
            }
            catch (Exception ex)
            {
                myException = ex;
            }
            finally
            {
                if (myException != null)
                {
                    await Shell.Current.GoToAsync("GlobalExceptionPage?MyExceptionMessage=" + Uri.EscapeDataString(myException.Message));
                }
            }
        }

        private async void CancelClicked(object obj)
        {
            Exception myException = null;
            try
            {
                await Shell.Current.GoToAsync("LocationDonatePage");
            }
            catch (Exception ex)
            {
                myException = ex;
            }
            finally
            {
                if (myException != null)
                {
                    await Shell.Current.GoToAsync("GlobalExceptionPage?MyExceptionMessage=" + Uri.EscapeDataString(myException.Message));
                }
            }
        }

        private int churchID { get; set; }
        public int ChurchID
        {
            get => churchID;
            set
            {
                churchID = value;
                // FirstOrDefault yields null when no church has this ID. PassedChurch ignores
                // null, so SelectedChurchGlobal below keeps whatever passedChurch already held.
                var searchResult = App.listChurches.Where(church => church.ID == churchID);
                PassedChurch = searchResult.FirstOrDefault();
                // Reads the backing field, which PassedChurch has just updated when a match was
                // found.
                SelectedChurchGlobal = passedChurch;
            }
        }

        private Church passedChurch { get; set; }
        public Church PassedChurch
        {
            get => passedChurch;
            set
            {
                // Null values are dropped here and in the two setters below. The chain therefore
                // stops at the first lookup that fails, and the screen is left unchanged.
                if (value != null)
                {
                    passedChurch = value;
                    var myResult = App.listProvinceStates.Where(province => province.ID == passedChurch.ProvinceStateID);
                    // Example: a church with ProvinceStateID 4 takes the first province whose ID
                    // is 4. That province goes to PassedProvinceState, which in turn looks up the
                    // country by its CountryID.
                    PassedProvinceState = myResult.ToList().FirstOrDefault();
                }
            }
        }
        private ProvinceState passedProvinceState { get; set; }
        public ProvinceState PassedProvinceState
        {
            get => passedProvinceState;
            set
            {
                if (value != null)
                {
                    passedProvinceState = value;
                    var result = App.listCountries.Where(country => country.ID == passedProvinceState.CountryID);
                    PassedCountry = result.ToList().FirstOrDefault();
                }
            }
        }

        private Country passedCountry { get; set; }
        public Country PassedCountry
        {
            get => passedCountry;
            set
            {
                if (value != null)
                {
                    passedCountry = value;
                    // Last link of the chain. Church, province and country are all non-null by
                    // now, and LoadChurchToScreen relies on that.
                    LoadChurchToScreen(PassedChurch);
                }
            }
        }

        private string churchName { get; set; }
        public string ChurchName
        {
            get => churchName;
            set => churchName = value;
        }

        private string address { get; set; }
        public string Address
        {
            get => address;
            set => address = value;
        }
        private string postZipCode { get; set; }
        public string PostZipCode
        {
            get => postZipCode;
            set => postZipCode = value;
        }

        private string city { get; set; }
        public string City
        {
            get => city;
            set => city = value;
        }

        private string churchProvinceState { get; set; }

        public string ChurchProvinceState
        {
            get => churchProvinceState;
            set
            {
                if (churchProvinceState != value)
                {
                    churchProvinceState = value;
                }
            }
        }

        private string churchCountry { get; set; }
        public string ChurchCountry
        {
            get => churchCountry;
            set
            {
                if (churchCountry != value)
                {
                    churchCountry = value;
                }
            }
        }

        private decimal offering { get; set; }

        public decimal Offering
        {
            get => offering;
            set => offering = value;
        }

        /// <summary>
        /// The plain setters raise nothing, so all seven values are assigned first and then
        /// announced together. PassedProvinceState and PassedCountry must already be set, which the
        /// ChurchID chain ensures.
        /// </summary>
        public void LoadChurchToScreen(Church selectedChurch)
        {
            ChurchName = selectedChurch.Name;
            Address = selectedChurch.Address;
            PostZipCode = selectedChurch.Postcode;
            City = selectedChurch.City;
            ChurchProvinceState = PassedProvinceState.Name;
            ChurchCountry = PassedCountry.Name;
            Offering = selectedChurch.Price;

            OnPropertyChanged(nameof(ChurchName));
            OnPropertyChanged(nameof(Address));
            OnPropertyChanged(nameof(PostZipCode));
            OnPropertyChanged(nameof(City));
            OnPropertyChanged(nameof(ChurchProvinceState));
            OnPropertyChanged(nameof(ChurchCountry));
            OnPropertyChanged(nameof(Offering));
        }

        public string InTheNameOf
        {
            get => inTheNameOf;
            set => inTheNameOf = value;
        }

        private string merchantID => "merchant_id=" + PassedChurch.MerchantID;
        /// <summary>
        /// "F2" with the invariant culture always gives two decimals and a dot separator: 5 becomes
        /// "5.00" and 12.5 becomes "12.50".
        /// </summary>
        private string trnAmount => "&trnAmount=" + PassedChurch.Price.ToString("F2", CultureInfo.InvariantCulture);
        public string TrnOrderNumber
        {
            // The getter adds the query prefix, so it never returns the bare number; the setter
            // stores the bare value.
            get => "&trnOrderNumber=" + trnOrderNumber;
            set
            {
                if (trnOrderNumber != value)
                {
                    trnOrderNumber = value;
                }
            }
        }


        private string hashKey => PassedChurch.HashKey;
        private string hashValue
        {
            get
            {
                // Every read replaces the order number, taken from the local clock. FFF drops
                // trailing zero fractions, so the number has 14 to 17 digits.
                TrnOrderNumber = DateTime.Now.ToString("yyyyMMddHHmmssFFF");
                // The signed text is the three query fragments joined without separators, with the
                // church's hash key appended at the end. Example:
                // "merchant_id=M&trnAmount=5.00&trnOrderNumber=N" followed directly by the key.
                string retValue = merchantID + trnAmount + TrnOrderNumber + hashKey;
                var sha1 = new SHA1Managed();
                byte[] retValueBytes = Encoding.UTF8.GetBytes(retValue);
                byte[] hash = sha1.ComputeHash(retValueBytes);
                StringBuilder sb = new StringBuilder();
                foreach (byte b in hash)
                {
                    // Two lowercase hex digits per byte, so the 20-byte SHA-1 digest becomes 40
                    // characters.
                    sb.AppendFormat("{0:x2}", b);
                }

                string retHexNum = sb.ToString();
                // Returns the order-number fragment together with the hash, so the URL carries the
                // same order number that was signed.
                return TrnOrderNumber + "&hashValue=" + retHexNum;
            }
        }

        private string trnType => "&trnType=P";

        private string ordName => "&ordName=" + WebUtility.UrlEncode(InTheNameOf);
        private string ordEmailAddress => "&ordEmailAddress=" + WebUtility.UrlEncode(HomeViewModel.GlobalUserProfileLocal.Email);
        private string ref1 => "&ref1=" + "Add order name here".Replace(" ", "+");
        /// <summary>
        /// UrlEncode turns spaces into "+". The parts are joined as address, city, province,
        /// country, postcode, with ",+" after the first two and "," after the next two.
        /// </summary>
        private string ref2 => "&ref2=" + WebUtility.UrlEncode(PassedChurch.Address) +
                               ",+" + WebUtility.UrlEncode(PassedChurch.City) +
                               ",+" +  WebUtility.UrlEncode(PassedProvinceState.Name.ToString()) +
                               "," + WebUtility.UrlEncode(PassedCountry.Name.ToString()) +
                               "," + WebUtility.UrlEncode(PassedChurch.Postcode.ToString());
        private string ref3 => "&ref3=mobile";
        private string ref4 => "&ref4=" + PassedChurch.ID.ToString();
        private string ref5 => "&ref5=" + WebUtility.UrlEncode(PassedChurch.Name);
        
        private string trnLanguage
        {
            get
            {
                string retMyResult = "&trnLanguage=";
                // Only French selects "fre"; every other language, listed or not, gets "eng".
                switch (App.phoneLanguage)
                {
                    case App.mutilingual.Default:
                        retMyResult += "eng";
                        break;
                    case App.mutilingual.French:
                        retMyResult += "fre";
                        break;
                    case App.mutilingual.Italian:
                        retMyResult += "eng";
                        break;
                    case App.mutilingual.German:
                        retMyResult += "eng";
                        break;
                    case App.mutilingual.Spanish:
                        retMyResult += "eng";
                        break;
                    case App.mutilingual.Portuguese:
                        retMyResult += "eng";
                        break;
                    default:
                        retMyResult += "eng";
                        break;
                }
                return retMyResult;
            }
        }
        
        
        public string UrlPaymentGateway
        {
            get
            {
                // The URL opens with exactly the signed fragments in the signed order. Then come
                // the order number and the hash, followed by the fields that are not part of the
                // hash.
                UrlApiPaymentGateway =
                    apiGateway + merchantID + trnAmount + hashValue + trnType +
                      ordName + ordEmailAddress + ref1 + ref2 + ref3 +
                       ref4 + ref5 + trnLanguage + 
                       "";
                // Only the static field holds the built URL. This getter returns a fixed literal,
                // which ContinueClicked passes as the query value.
                return "UrlSettedByLocationDetailViewPage";
            }
        }
        public bool ActivityIndicatorRunning
        {
            get => activityIndicatorRunning;
            set
            {
                activityIndicatorRunning = value;
            }
        }

    }
}
