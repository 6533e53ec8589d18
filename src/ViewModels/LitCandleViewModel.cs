/*
 * Completes a candle lighting as soon as the view model is built. It takes the dedication name and
 * the church from static state set by earlier view models. The constructor then starts three side
 * effects: saving the church as the favourite, sending the device or remote request, and
 * scheduling local notifications. The first two are async void, so the constructor returns before
 * they finish, and each reports its own failure by navigating to the global exception page.
 * StatementForUser renders a localized confirmation from the two resolved strings, and both back
 * commands return to the home route.
 */
using Amazon.IotData.Model;
using Garbetec.Data;
using Garbetec.Data.Api;
using Garbetec.Data.Interface;
using Garbetec.BrilanexSQLite;
using Garbetec.Models;
using System;
using System.Net.Http;
using System.Text;
using Xamarin.Forms;

namespace Garbetec.ViewModels
{
    public class LitCandleViewModel : BaseViewModel
    {
        public Command BtnBackClicked { get; }
        public Command BtnBackShell { get; }

        /// <summary>
        /// Static and reassigned on every constructor call, so any other reader sees the
        /// repositories created by the latest LitCandleViewModel.
        /// </summary>
        public static IESP32DeviceRepository eSP32DeviceRepository;
        public static ILightCandleRequestAWSLambdaRepository lightCandleRequestAWSLambdaRepository;

        /// <summary>
        /// Rebuilt on every read from inTheNameOfResponse and selectedChurchName. No change
        /// notification is raised for it, so it depends on the constructor setting both fields
        /// before the page binds. "\n" puts the church on its own line, and a language value
        /// without a case gets the English text.
        /// </summary>
        public string StatementForUser
        {
            get
            {
                string myStatement = "";
                switch (App.phoneLanguage)
                {
                    case App.mutilingual.Default:
                        myStatement = "Brilanex lit a candle in the name of " + inTheNameOfResponse + "\n at " + selectedChurchName;
                        break;
                    case App.mutilingual.French:
                        myStatement = "Brilanex allume un lampion au nom de " + inTheNameOfResponse + "\n  à " + selectedChurchName;
                        break;
                    case App.mutilingual.Italian:
                        myStatement = "Brilanex accende un cero a nome di " + inTheNameOfResponse + "\n presso " + selectedChurchName;
                        break;
                    case App.mutilingual.German:
                        myStatement = "Brilanex zündet eine Kerze für und in " + inTheNameOfResponse + "\n an " + selectedChurchName;
                        break;
                    case App.mutilingual.Spanish:
                        myStatement = "Brilanex enciende una vela en nombre de " + inTheNameOfResponse + "\n en " + selectedChurchName;
                        break;
                    case App.mutilingual.Portuguese:
                        myStatement = "Brilanex acende uma vela em nome de " + inTheNameOfResponse + "\n às " + selectedChurchName;
                        break;
                    default:
                        myStatement = "Brilanex lit a candle in the name of " + inTheNameOfResponse + "\n at " + selectedChurchName;
                        break;
                }
                return myStatement;
            }
        }

        private string inTheNameOfResponse;
        private Church selectedChurch;
        private string selectedChurchName;
        private UTF8Encoding uTF8Encoding;
        private PublishRequest publishRequest;
        public static string publishString = "{\"state\": {\"reported\": {\"trigger\": \"brilanex_1\"} } }";

        public LitCandleViewModel()
        {
            uTF8Encoding = new UTF8Encoding();
            publishRequest = new PublishRequest();

            BtnBackClicked = new Command(BackClicked);
            BtnBackShell = new Command(BackShell);

            eSP32DeviceRepository = new ApiESP32DeviceRepository();
            lightCandleRequestAWSLambdaRepository = new ApiLightCandleRequestAWSLambdaRepository();

            // A null or empty dedication name falls back to App.currentUsername. Example: an empty
            // InTheNameOfGlobal yields "...in the name of " followed by the current username.
            if (LocationDonateViewModel.InTheNameOfGlobal != null && LocationDonateViewModel.InTheNameOfGlobal != "")
            {
                inTheNameOfResponse = LocationDonateViewModel.InTheNameOfGlobal;
            }
            else
            {
                inTheNameOfResponse = App.currentUsername;
            }
            // SelectedChurchGlobal is set by LocationDetailViewModel.ChurchID. The Name read below
            // is outside any try, so a null here throws out of the constructor.
            selectedChurch = LocationDetailViewModel.SelectedChurchGlobal;


            selectedChurchName = selectedChurch.Name;

            // Started in this order but not awaited. PushNotification runs while the first two may
            // still be waiting on I/O.
            UpdateFavoriteChurch();
            updateCounterESP32OnServer();
            PushNotification();
        }

        /// <summary>
        /// Behaves the same as BackClicked: an absolute jump to HomePage, with any failure
        /// forwarded to the global exception page.
        /// </summary>
        private async void BackShell(object obj)
        {
            Exception myException = null;
            try
            {
                await Shell.Current.GoToAsync("//HomePage");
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

        private async void BackClicked(object obj)
        {
            Exception myException = null;
            try
            {
                await Shell.Current.GoToAsync("//HomePage");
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




        private async void UpdateFavoriteChurch()
        {
            Exception myException = null;
            try
            {

                // Read before the first await, so this runs synchronously inside the constructor
                // and sees the same church as selectedChurch.
                Church currentSelectedChurch = LocationDetailViewModel.SelectedChurchGlobal;
                var database = await FavoriteChurchDatabase.Instance;
                // The local ID is always 1, so every call targets the same key. The remaining
                // fields are copied from the selected church.
                ChurchLocal favoriteChurch = new ChurchLocal()
                {
                    ID = 1,
                    ChurchID = currentSelectedChurch.ID,
                    Gtname = currentSelectedChurch.Gtname,
                    Name = currentSelectedChurch.Name,
                    Surname = currentSelectedChurch.Surname,
                    MerchantID = currentSelectedChurch.MerchantID,
                    HashKey = currentSelectedChurch.HashKey
                };
                await database.SaveChurchLocalAsync(favoriteChurch);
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

        private async void updateCounterESP32OnServer()
        {
            Exception myException = null;
            try
            {
                // A non-empty AddressOptional sends a counter of 1 to the device chosen on the
                // donation page. Otherwise the request goes through the Lambda repository, keyed
                // by the church's Gtname.
                if (!String.IsNullOrEmpty(LocationDetailViewModel.SelectedChurchGlobal.AddressOptional) )
                {
                    Counter myCounter = new Counter() { counter = 1 };
                    // Needs LocationDonateViewModel.SelectedESP32Device to be set. A null there
                    // throws inside the try and is routed to the exception page.
                    await eSP32DeviceRepository.UpdateCounter(LocationDonateViewModel.SelectedESP32Device.ID, myCounter);
                }
                else
                {
                    //Send light candle request to AWS Lambda
                    var gateway = LocationDetailViewModel.SelectedChurchGlobal.Gtname;
                    // The body is a fixed literal; only the gateway name changes from church to
                    // church.
                    var body = "brilanex_0";
                    await lightCandleRequestAWSLambdaRepository.SendLightCandleRequest(gateway, body);
                }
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

        /// <summary>
        /// Schedules two local notifications in the phone's language. ID 101 appears two seconds
        /// from now and says when the candle goes dark, five days ahead. ID 102 is set to fire five
        /// days from now and invites a new candle. There is no try/catch, so a plugin failure or a
        /// null church Name escapes into the constructor.
        /// </summary>
        private void PushNotification()
        {
            // Computed once, for the message text only. The second notification calls DateTime.Now
            // again, so its trigger falls a moment after the time printed here.
            DateTime myMessageTime = DateTime.Now.AddDays(5d);
            
            var myChurch = LocationDetailViewModel.SelectedChurchGlobal;
            
            switch (App.phoneLanguage)
            {
                case App.mutilingual.Default:
                    // "{0:F}" is the full date and time pattern of the current culture, so the
                    // printed moment follows the device culture, not App.phoneLanguage.
                    Plugin.LocalNotifications.CrossLocalNotifications.Current.Show("Brilanex APP", "Your Candle will go dark on " + String.Format("{0:F}", myMessageTime),
                        101, DateTime.Now.AddSeconds(2d));
                    break;
                case App.mutilingual.French:
                    Plugin.LocalNotifications.CrossLocalNotifications.Current.Show("Brilanex APP", "Votre lampion s’éteindra le " + String.Format("{0:F}", myMessageTime),
                        101, DateTime.Now.AddSeconds(2d));
                    break;
                case App.mutilingual.Italian:
                    Plugin.LocalNotifications.CrossLocalNotifications.Current.Show("Brilanex APP", "Il tuo cero si spegnerà il giorno " + String.Format("{0:F}", myMessageTime),
                        101, DateTime.Now.AddSeconds(2d));
                    break;
                case App.mutilingual.German:
                    Plugin.LocalNotifications.CrossLocalNotifications.Current.Show("Brilanex APP", "Ihre Kerze erlischt am " + String.Format("{0:F}", myMessageTime),
                        101, DateTime.Now.AddSeconds(2d));
                    break;
                case App.mutilingual.Spanish:
                    Plugin.LocalNotifications.CrossLocalNotifications.Current.Show("Brilanex APP", "Su vela se apagará en " + String.Format("{0:F}", myMessageTime),
                        101, DateTime.Now.AddSeconds(2d));
                    break;
                case App.mutilingual.Portuguese:
                    Plugin.LocalNotifications.CrossLocalNotifications.Current.Show("Brilanex APP", "A vela irá apagar-se em " + String.Format("{0:F}", myMessageTime),
                        101, DateTime.Now.AddSeconds(2d));
                    break;
                default:
                    Plugin.LocalNotifications.CrossLocalNotifications.Current.Show("Brilanex APP", "Your Candle will go dark on " + String.Format("{0:F}", myMessageTime),
                        101, DateTime.Now.AddSeconds(2d));
                    break;
            }
            // A second switch over the same language picks the follow-up text, which fires at the
            // end of the five days that the first notification announced.
            switch (App.phoneLanguage)
            {
                case App.mutilingual.Default:
                    Plugin.LocalNotifications.CrossLocalNotifications.Current.Show("Time to light a new candle",
                    "The candle at " + myChurch.Name.ToString()
                    + " has gone dark. Do you want to light a new candle?",
                    102,
                    DateTime.Now.AddDays(5d));
                    break;
                case App.mutilingual.French:
                    Plugin.LocalNotifications.CrossLocalNotifications.Current.Show("Il est temps d’allumer un autre lampion",
                    "Le lampion " + myChurch.Name.ToString()
                    + " s’est éteint. Voulez-vous allumer un autre lampion?",
                    102,
                    DateTime.Now.AddDays(5d));
                    break;
                case App.mutilingual.Italian:
                    Plugin.LocalNotifications.CrossLocalNotifications.Current.Show("È tempo di accendere un nuovo cero",
                    "Il cero acceso presso " + myChurch.Name.ToString()
                    + " si è spento. Desideri accendere un nuovo cero?",
                    102,
                    DateTime.Now.AddDays(5d));
                    break;
                case App.mutilingual.German:
                    Plugin.LocalNotifications.CrossLocalNotifications.Current.Show("Zeit, um eine neue Kerze anzuzünden",
                    "Die Kerze " + myChurch.Name.ToString()
                    + " ist erloschen. Möchten Sie eine neue Kerze anzünden?",
                    102,
                    DateTime.Now.AddDays(5d));
                    break;
                case App.mutilingual.Spanish:
                    Plugin.LocalNotifications.CrossLocalNotifications.Current.Show("Es hora de encender una nueva vela",
                    "La vela de " + myChurch.Name.ToString()
                    + " se ha apagado. ¿Desea encender una nueva vela?",
                    102,
                    DateTime.Now.AddDays(5d));
                    break;
                case App.mutilingual.Portuguese:
                    Plugin.LocalNotifications.CrossLocalNotifications.Current.Show("Chegou o momento de acender uma nova vela",
                    "A vela " + myChurch.Name.ToString()
                    + " apagou-se. Quer acender uma nova vela?",
                    102,
                    DateTime.Now.AddDays(5d));
                    break;
                // Unlisted languages get the English text, as in the first switch.
                default:
                    Plugin.LocalNotifications.CrossLocalNotifications.Current.Show("Time to light a new candle",
                    "The candle at " + myChurch.Name.ToString()
                    + " has gone dark. Do you want to light a new candle?",
                    102,
                    DateTime.Now.AddDays(5d));
                    break;
            }
        }
        
    }
}
