/*
 * Loads the locally stored user profile and favorite church and exposes the user's full name,
 * email and church name for binding, along with commands that return to the home page and sign
 * out. The constructor starts the load without awaiting it, so the three display properties stay
 * null until it finishes and raises change notifications. The loaded records are kept in static
 * fields shared by every instance, which lets FillData rebuild the display values later without
 * querying again. Every handler catches any exception and sends its message to the global
 * exception page through Shell navigation.
 */
using Garbetec.BrilanexSQLite;
using Garbetec.Models;
using System;
using Xamarin.Forms;

namespace Garbetec.ViewModels
{
    public class ProfileViewModel : BaseViewModel
    {
        //my database
        public static UserProfileLocal CurrentUser;
        /// <summary>
        /// Static database handles are set by GetUserAndChurch and shared across instances.
        /// </summary>
        public static UserProfileLocalDatabase DatabaseUser;
        /// <summary>
        /// This is null when no favorite church record with ID 1 exists, and FavoriteChurchName
        /// then shows an empty string.
        /// </summary>
        public static ChurchLocal CurrentFavoriteChurch;
        public static FavoriteChurchDatabase DatabaseChurchLocal;

        private string name;
        private string email;
        private string favoriteChurchName;


        public Command LogoutCommand { get; }
        public Command LightNewCandleCommand { get; }

        public ProfileViewModel()
        {
            LogoutCommand = new Command(OnLogout);
            LightNewCandleCommand = new Command(OnLightNewCandle);
            // GetUserAndChurch is async void, so the constructor returns before the data arrives,
            // and bindings see nulls until the notifications at its end.
            GetUserAndChurch();
        }
        async void GetUserAndChurch()
        {
            Exception error = null;
            try
            {
                // Both database singletons are awaited before any query, and both reads use the
                // fixed record ID 1.
                DatabaseUser = await UserProfileLocalDatabase.Instance;
                DatabaseChurchLocal = await FavoriteChurchDatabase.Instance;
                CurrentUser = await DatabaseUser.GetUserLocalByIDAsync(1);
                CurrentFavoriteChurch = await DatabaseChurchLocal.GetChurchAsync(1);
                // If no user with ID 1 exists, CurrentUser is null and this line throws, which
                // leads to the error page. Example: first name X and last name Y give "X Y".
                Name = CurrentUser.FirstName + " " + CurrentUser.LastName;
                Email = CurrentUser.Email;
                if (CurrentFavoriteChurch != null)
                {
                    FavoriteChurchName = CurrentFavoriteChurch.Name;
                }
                else
                {
                    FavoriteChurchName = "";
                }
                // The properties have plain setters with no notification, so these explicit calls
                // are what refresh the bound labels.
                OnPropertyChanged(nameof(Name));
                OnPropertyChanged(nameof(Email));
                OnPropertyChanged(nameof(FavoriteChurchName));
            }
            catch (Exception ex)
            {
                error = ex;
            }
            finally
            {
                if (error != null)
                {
                    // The message is URL-escaped so that spaces and symbols survive as the
                    // MyExceptionMessage query parameter.
                    await Shell.Current.GoToAsync("GlobalExceptionPage?MyExceptionMessage=" + Uri.EscapeDataString(error.Message));
                }
            }
        }
        private async void OnLightNewCandle(object obj)
        {
            Exception error = null;
            try
            {
                // The pop acts on the stack of whichever section is current, so it has to come
                // after the route change.
                await Shell.Current.GoToAsync("//HomePage");
                // From the Profile flyout item, Home's stack still holds the pages pushed before.
                await Shell.Current.Navigation.PopToRootAsync();
            }
            catch (Exception ex)
            {
                error = ex;
            }
            finally
            {
                if (error != null)
                {
                    await Shell.Current.GoToAsync("GlobalExceptionPage?MyExceptionMessage=" + Uri.EscapeDataString(error.Message));
                }
            }
        }
        private async void OnLogout(object obj)
        {
            Exception error = null;
            try
            {
                // The flag is stored as the string "False", not a bool, and SavePropertiesAsync
                // persists it so the signed-out state outlasts an app restart.
                Application.Current.Properties["Logged"] = "False";
                await Application.Current.SavePropertiesAsync();
                // Pop the stack being left and the sign-in page's, as AppShell's sign out does.
                await Shell.Current.Navigation.PopToRootAsync();
                // The route switch sits between the two pops so that each pop clears a different
                // section's stack.
                await Shell.Current.GoToAsync("//LoginPage");
                await Shell.Current.Navigation.PopToRootAsync();
            }
            catch (Exception ex)
            {
                error = ex;
            }
            finally
            {
                if (error != null)
                {
                    await Shell.Current.GoToAsync("GlobalExceptionPage?MyExceptionMessage=" + Uri.EscapeDataString(error.Message));
                }
            }
        }

        #region DataValues
        /// <summary>
        /// These are plain backing-field properties, so whoever sets them must raise
        /// OnPropertyChanged.
        /// </summary>
        public string Name { get => name; set => name = value; }
        public string Email { get => email; set => email = value; }
        public string FavoriteChurchName { get => favoriteChurchName; set => favoriteChurchName = value; }
        #endregion DataValues

        #region ReUseCode
        /// <summary>
        /// Recomputes the display values from the static records without touching the databases,
        /// and throws if CurrentUser has not been set yet.
        /// </summary>
        public void FillData()
        {
            Name = CurrentUser.FirstName + " " + CurrentUser.LastName;
            Email = CurrentUser.Email;
            if (CurrentFavoriteChurch != null)
            {
                FavoriteChurchName = CurrentFavoriteChurch.Name;
            }
            else
            {
                FavoriteChurchName = "";
            }
            OnPropertyChanged(nameof(Name));
            OnPropertyChanged(nameof(Email));
            OnPropertyChanged(nameof(FavoriteChurchName));
        }
        #endregion ReUseCode
    }
}
