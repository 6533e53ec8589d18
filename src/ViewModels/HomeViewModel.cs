/*
 * Drives the home page. One command opens the profile page. The other opens the donation location
 * page, then loads the local user profile into static fields that other view models read. Each
 * handler catches its own navigation or loading failure and sends the escaped message to the
 * global exception page.
 */
using Garbetec.BrilanexSQLite;
using Garbetec.Models;
using Garbetec.Services;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Garbetec.ViewModels
{
    public class HomeViewModel : BaseViewModel
    {
        public Command OpenProfileCommand { get; }
        public Command LocationDonateCommand { get; }
        private bool activityIndicatorRunning;
        /// <summary>
        /// Static, so the database handle and the profile loaded here stay visible to
        /// LocationDetailViewModel, which reads GlobalUserProfileLocal's Email when it builds the
        /// payment URL.
        /// </summary>
        public static UserProfileLocalDatabase Database;
        public static UserProfileLocal GlobalUserProfileLocal;

        public HomeViewModel()
        {
            OpenProfileCommand = new Command(OnOpenProfile);
            LocationDonateCommand = new Command(OnLocationDonate);
        }

        private async void OnLocationDonate(object obj)
        {
            Exception myException = null;
            try
            {
                // The property setter raises no notification, so each change is followed by an
                // explicit OnPropertyChanged.
                ActivityIndicatorRunning = true;
                OnPropertyChanged(nameof(ActivityIndicatorRunning));
                await Shell.Current.GoToAsync("LocationDonatePage");
                // Runs only after navigation completes. GetUserInfo catches its own exceptions, so
                // its failures never reach the catch below.
                await GetUserInfo();
                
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
        /// Pushes ProfilePage relative to the current route.
        /// </summary>
        private async void OnOpenProfile(object obj)
        {
            Exception myException = null;
            try
            {
                await Shell.Current.GoToAsync("ProfilePage");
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

        private async Task GetUserInfo()
        {
            Exception myException = null;
            try
            {
                Database = await UserProfileLocalDatabase.Instance;
                // Always reads the profile stored under ID 1.
                GlobalUserProfileLocal = await Database.GetUserLocalByIDAsync(1);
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
