/*
 * Drives the second step of a password reset. It checks a typed security code against one stored
 * locally, checks that the new password matches its confirmation, then writes the new password
 * into the local user record, marks the app as signed in and goes to the home page. The
 * constructor starts an unawaited load of the user profile and the stored code into static fields,
 * which ResetPassword and isValid later read. isValid clears the error, runs both checks, and
 * leaves the message of the last failing check in ErrorResult, localized by App.phoneLanguage.
 * Back and Cancel both return to the login route, and any exception goes to the global exception
 * page.
 */
using Garbetec.BrilanexSQLite;
using Garbetec.Models;
using System;
using Xamarin.Forms;

namespace Garbetec.ViewModels
{
    public class ResetPasswordProcessViewModel : BaseViewModel
    {

        //my database
        public static UserProfileLocal CurrentUserProfileLocal;
        /// <summary>
        /// This is the stored code record with ID 1, and isValid compares the typed code with its
        /// SecurityCodeStored.
        /// </summary>
        public static SecurityCode CurrentSecurityCode;
        public static UserProfileLocalDatabase DatabaseUser;
        public static SecurityCodeDatabase Database;


        //privates
        private string securityCode;
        private bool activityIndicatorRunning;
        private string errorResult;
        private string password;
        private string confirmPassword;

        //Commands for BD buttons
        public Command BtnBackShell { get; }
        public Command BtnCancelClicked { get; }
        public Command BtnResetPassword { get; }

        public ResetPasswordProcessViewModel()
        {
            BtnBackShell = new Command(BackShell);

            BtnCancelClicked = new Command(CancelClicked);

            BtnResetPassword = new Command(ResetPassword);

            // The load runs unawaited, and ResetPassword depends on it having finished, because
            // isValid and the new record both read the static fields it sets.
            GetUserSecurityCode();

        }
        public async void GetUserSecurityCode()
        {
            Exception error = null;
            try
            {
                DatabaseUser = await UserProfileLocalDatabase.Instance;
                // The profile is read before the code record, and both reads use the fixed ID 1.
                CurrentUserProfileLocal = await DatabaseUser.GetUserLocalByIDAsync(1);
                Database = await SecurityCodeDatabase.Instance;
                CurrentSecurityCode = await Database.GetSecurityCodeAsync(1);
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
        async void ResetPassword(object obj)
        {
            Exception error = null;
            try
            {
                // Nothing is saved when validation fails, because isValid has already set and
                // announced ErrorResult.
                if (isValid())
                {
                    //save new password
                    UserProfileLocal user = new UserProfileLocal
                    {
                        ID = 1,
                        FirstName = CurrentUserProfileLocal.FirstName,
                        LastName = CurrentUserProfileLocal.LastName,
                        Email = CurrentUserProfileLocal.Email,
                        Password = Password,
                        ConfirmPassword = ConfirmPassword
                    };
                    // The record reuses ID 1 and copies name and email from the loaded profile, so
                    // it differs from that profile only in the password pair, and
                    // CurrentUserProfileLocal must be non-null here.
                    await DatabaseUser.SaveUserLocalAsync(user);

                    // Add throws on a key that already exists, so the ContainsKey branch chooses
                    // between the indexer and Add. Either way "Logged" ends up as the string
                    // "True" and is persisted.
                    if (Application.Current.Properties.ContainsKey("Logged"))
                    {
                        Application.Current.Properties["Logged"] = "True";
                        await Application.Current.SavePropertiesAsync();
                    }
                    else
                    {
                        Application.Current.Properties.Add("Logged", "True");
                        await Application.Current.SavePropertiesAsync();
                    }

                    // The absolute route switches to the home section only after the save and the
                    // flag write have both completed.
                    await Shell.Current.GoToAsync("//HomePage");

                }

            }
            catch (Exception ex)
            {
                error = ex;
            }
            finally
            {
                if (error != null)
                {
                    // Any failure in validation, saving or navigation ends here, with the message
                    // escaped for the query string.
                    await Shell.Current.GoToAsync("GlobalExceptionPage?MyExceptionMessage=" + Uri.EscapeDataString(error.Message));
                }
            }
        }
        async void BackShell(object obj)
        {
            Exception error = null;
            try
            {
                // The absolute route returns to the login root rather than popping one page.
                await Shell.Current.GoToAsync("//LoginPage");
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

        /// <summary>
        /// This does the same as BackShell, so both buttons lead to the login route.
        /// </summary>
        async void CancelClicked(object obj)
        {
            Exception error = null;
            try
            {
                await Shell.Current.GoToAsync("//LoginPage");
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
        /// These are plain properties without notification, so the methods below raise
        /// OnPropertyChanged themselves.
        /// </summary>
        public string SecurityCode { get => securityCode; set => securityCode = value; }
        public bool ActivityIndicatorRunning { get => activityIndicatorRunning; set => activityIndicatorRunning = value; }


        public string ErrorResult { get => errorResult; set => errorResult = value; }
        public string Password { get => password; set => password = value; }
        public string ConfirmPassword { get => confirmPassword; set => confirmPassword = value; }
        #endregion DataValues

        #region ReUseCode
        /// <summary>
        /// Both checks always run, so when both fail the password message overwrites the code
        /// message. Example: a wrong code with Password "a" and ConfirmPassword "b" returns false
        /// and shows only the password text.
        /// </summary>
        bool isValid()
        {
            clearError();

            bool result = true;

            // This is an exact, case-sensitive string comparison, and a null or empty input never
            // matches a non-empty stored code.
            if (SecurityCode != CurrentSecurityCode.SecurityCodeStored)
            {
                // Any language not listed falls through to the English default.
                switch (App.phoneLanguage)
                {
                    case App.mutilingual.Default:
                        ErrorResult = "The security code does not match";
                        break;
                    case App.mutilingual.French:
                        //French
                        ErrorResult = "Le code de sécurité ne correspond pas";
                        break;
                    case App.mutilingual.Italian:
                        //Italian
                        ErrorResult = "Il codice di sicurezza non corrisponde";
                        break;
                    case App.mutilingual.German:
                        //German
                        ErrorResult = "Der Sicherheitscode stimmt nicht überein";
                        break;
                    case App.mutilingual.Spanish:
                        //Spanish
                        ErrorResult = "El código de seguridad no coincide";
                        break;
                    case App.mutilingual.Portuguese:
                        //Portuguese
                        ErrorResult = "O código de segurança não corresponde";
                        break;
                    default:
                        ErrorResult = "The security code does not match";
                        break;
                }

                result = false;
                OnPropertyChanged(nameof(ErrorResult));
            }

            // A null or empty Password fails even when ConfirmPassword is equal to it, and it
            // reports the mismatch message.
            if (string.IsNullOrEmpty(Password) || Password != ConfirmPassword)
            {
                // The same language switch is used here, with the English text again as the
                // default.
                switch (App.phoneLanguage)
                {
                    case App.mutilingual.Default:
                        ErrorResult = "Password and Confirm Password do not match";
                        break;
                    case App.mutilingual.French:
                        //French
                        ErrorResult = "Le mot de passe entré et le mot de passe confirmé ne correspondent pas";
                        break;
                    case App.mutilingual.Italian:
                        //Italian
                        ErrorResult = "La password e la conferma password non corrispondono";
                        break;
                    case App.mutilingual.German:
                        //German
                        ErrorResult = "Passwort und Bestätigungspasswort stimmen nicht überein";
                        break;
                    case App.mutilingual.Spanish:
                        //Spanish
                        ErrorResult = "La contraseña y la confirmación de la contraseña no coinciden";
                        break;
                    case App.mutilingual.Portuguese:
                        //Portuguese
                        ErrorResult = "A senha e a sua confirmação não correspondem";
                        break;
                    default:
                        ErrorResult = "Password and Confirm Password do not match";
                        break;
                }

                result = false;
                OnPropertyChanged(nameof(ErrorResult));
            }

            return result;
        }
        /// <summary>
        /// Clears the error and notifies the view, and it runs at the start of every validation so
        /// stale messages disappear.
        /// </summary>
        void clearError()
        {
            ErrorResult = "";
            OnPropertyChanged(nameof(ErrorResult));
        }

        /// <summary>
        /// Empties all three inputs and notifies the view so the bound entries clear on screen,
        /// then removes any shown error.
        /// </summary>
        public void ClearInput()
        {
            Password = "";
            ConfirmPassword = "";
            SecurityCode = "";
            OnPropertyChanged(nameof(Password));
            OnPropertyChanged(nameof(ConfirmPassword));
            OnPropertyChanged(nameof(SecurityCode));
            clearError();
        }
        #endregion ReUseCode

    }
}
