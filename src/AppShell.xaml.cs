using Garbetec.BrilanexSQLite;
using Garbetec.Models;
using Garbetec.Views;
using System;
using Xamarin.Forms;
using Newtonsoft.Json;

namespace Garbetec
{
    public partial class AppShell : Shell
    {
        Garbetec.ViewModels.AppShellViewModel _viewModel;

        public AppShell()
        {
            InitializeComponent();

            Routing.RegisterRoute("LoginPage", typeof(LoginPage));
            Routing.RegisterRoute("UpdateSoftwarePage", typeof(UpdateSoftwarePage));
            Routing.RegisterRoute("Signup", typeof(Signup));

            Routing.RegisterRoute("LoadingPage", typeof(LoadingPage));

            Routing.RegisterRoute("HomePage", typeof(HomePage));


            Routing.RegisterRoute("ProfilePage", typeof(ProfilePage));

            Routing.RegisterRoute("LocationDonatePage", typeof(LocationDonatePage));

            Routing.RegisterRoute("LocationDetailPage", typeof(LocationDetailPage));


            Routing.RegisterRoute("PaymentPage", typeof(PaymentPage));
            Routing.RegisterRoute("LitCandlePage", typeof(LitCandlePage));
            Routing.RegisterRoute("ErrorPaymentPage", typeof(ErrorPaymentPage));

            Routing.RegisterRoute("ResetPasswordPage", typeof(ResetPasswordPage));
            Routing.RegisterRoute("ResetPasswordProcessPage", typeof(ResetPasswordProcessPage));
            Routing.RegisterRoute("GlobalExceptionPage", typeof(GlobalExceptionPage));

            // The flyout header's ProfileName binding resolves against this view model.
            BindingContext = _viewModel = new Garbetec.ViewModels.AppShellViewModel();
        }


        private async void OnMenuItemClicked(object sender, EventArgs e)
        {

            // The flag is stored as the string "False", not a bool, so readers must compare it as
            // text.
            Application.Current.Properties["Logged"] = "False";
            // Properties are saved before navigating so the signed-out state survives an app
            // restart.
            await Application.Current.SavePropertiesAsync();
            // The "//" prefix makes this absolute navigation to the LoginPage shell item. It keeps
            // the pages pushed in the stack it leaves and in the sign-in page's stack (sign up,
            // reset password), so both are popped to show the sign-in page itself.
            await Shell.Current.Navigation.PopToRootAsync();
            await Shell.Current.GoToAsync("//LoginPage");
            await Shell.Current.Navigation.PopToRootAsync();
        }

        /// <summary>
        /// FOR DEBUG ONLY
        /// </summary>
        private async void SeedLocalUser()
        {
            var userProfileLocalDatabase = await UserProfileLocalDatabase.Instance;
            // The default user is seeded only into an empty table.
            bool isEmpty = userProfileLocalDatabase.CountRowsAsync().Result == 0;
            if (isEmpty)
            {
                // The fixed ID 1 gives the seeded row a known key.
                var profileLocal = new UserProfileLocal()
                {
                    ID = 1,
                    FirstName = "Default",
                    LastName = "User",
                    Email = "default.user@mail.example",
                    Password = "password",
                    ConfirmPassword = "password"
                };
                await userProfileLocalDatabase.SaveUserLocalAsync(profileLocal);
            }
        }
    }
}
