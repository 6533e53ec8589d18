/*
 * Sets the app up at launch. The constructor loads the XAML-defined parts and maps the device
 * culture name to a language value in a static field. It then registers the mock data store and
 * sets the shell as the main page. Public static fields hold shared lists, the server version and
 * the username for the rest of the app.
 */
using Multilingual;

using Garbetec.Models;
using Garbetec.Services;
using Xamarin.Forms;
using Garbetec.Views;
using System.Collections.Generic;
using System;




using Rg.Plugins.Popup.Services;
using Rg.Plugins.Popup;



namespace Garbetec
{
    public partial class App : Application
    {
        public static List<Church> listChurches;
        public static List<Country> listCountries;
        public static List<ProvinceState> listProvinceStates;

        public static SoftwareVersion softwareVersionOnServer;
        public static string currentUsername;

        //Added for mutilingual support
        public static mutilingual phoneLanguage;
        public static int softwareVersionLocal = 21;

        public enum mutilingual
        {
            Default,
            French,
            Italian,
            German,
            Spanish,
            Portuguese
        }


        public App()
        {
            InitializeComponent();


            // here we read the language of the phone.
            // this will be used to translate hardcoded strings to a foreign language
            var phonelanguage = MultilingualCore.Current.CurrentCultureInfo.Name;

            // about the language supported
            // https://msdn.microsoft.com/en-us/library/ee825488(v=cs.20).aspx

            if (phonelanguage.Contains("fr-"))
            {
                // Each test checks for a substring, so "fr-CA" selects French, while a neutral
                // "fr" with no hyphen falls through to Default.
                phoneLanguage = mutilingual.French;
            }

            else if (phonelanguage.Contains("it-"))
            {

                phoneLanguage = mutilingual.Italian;
            }
            else if (phonelanguage.Contains("de-"))
            {

                phoneLanguage = mutilingual.German;
            }
            else if (phonelanguage.Contains("pt-"))
            {

                phoneLanguage = mutilingual.Portuguese;
            }



            else
            {
                // Any culture not matched above, such as "en-US", ends here.
                phoneLanguage = mutilingual.Default;
            }

           



            // This is registered before MainPage is assigned, so any lookup made while AppShell is
            // constructed finds the store.
            DependencyService.Register<MockDataStore>();
            MainPage = new AppShell();

        }

        protected override void OnStart()
        {
        }

        protected override void OnSleep()
        {
        }

        protected override void OnResume()
        {
        }
    }
}
