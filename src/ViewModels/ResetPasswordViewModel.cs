/*
 * Handles the first step of a password reset. It validates a typed email, asks a service to email
 * a reset code, and on success opens the page where that code is checked. The constructor starts
 * an unawaited load of the local user record with ID 1 into a static field, which isValid compares
 * the typed email against. isValid runs a blank check, a format check and a known-address check in
 * order and stops at the first failure, showing a message localized by App.phoneLanguage. Back and
 * Cancel return to the login route, and any exception is routed to the global exception page with
 * its URL-escaped message.
 */
using Garbetec.BrilanexSQLite;
using System;
using System.Text.RegularExpressions;
using Xamarin.Forms;
using Garbetec.IdentityService;
using Garbetec.Models;

namespace Garbetec.ViewModels
{
    public class ResetPasswordViewModel : BaseViewModel
    {

        //my database
        public static UserProfileLocalDatabase Database;
        /// <summary>
        /// This field is shared by all instances, and isValid needs it non-null once an input
        /// passes the format check.
        /// </summary>
        public static UserProfileLocal CurrentUser;


        //privates
        private string email;
        private string errorEmail;
        /// <summary>
        /// This flag controls whether the error label is shown; isValid and the send failure set it
        /// to true, and clearError resets it.
        /// </summary>
        private bool isVisibleErrorEmail;
        private bool activityIndicatorRunning;

        //Commands for BD buttons
        public Command BtnBackShell { get; }
        public Command BtnCancelClicked { get; }
        public Command BtnSendResetCode { get; }


        string emailRegex = @"^\w+([-+.']\w+)*@\w+([-.]\w+)*\.\w+([-.]\w+)*$";


        public ResetPasswordViewModel()
        {
            BtnBackShell = new Command(BackShell);

            BtnCancelClicked = new Command(CancelClicked);

            BtnSendResetCode = new Command(SendResetCode);

            // The load runs unawaited, so CurrentUser may still be null if validation reaches the
            // address comparison too early.
            GetCurrentUser();
            
        }

        async void GetCurrentUser()
        {
            Exception error = null;
            try
            {
                Database = await UserProfileLocalDatabase.Instance;
                // This read waits through .Result instead of await, and any exception from it
                // arrives wrapped in an AggregateException and is caught below.
                CurrentUser = Database.GetUserLocalByIDAsync(1).Result;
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
        async void SendResetCode(object obj)
        {
            Exception error = null;
            try
            {
                // The spinner turns on before validation, and every path that does not throw turns
                // it off again.
                ActivityIndicatorRunning = true;
                OnPropertyChanged(nameof(ActivityIndicatorRunning));

                if (isValid())
                {
                    // SendResetCodeViaEmail returns whether the code was sent. A false result
                    // shows a fixed English server message through the same error fields that
                    // isValid uses.
                    if (await SendResetCodeToUser.SendResetCodeViaEmail(Email))
                    {
                        // This relative route pushes the process page on top of this one rather
                        // than switching to a root route.
                        await Shell.Current.GoToAsync("ResetPasswordProcessPage");
                        ActivityIndicatorRunning = false;
                        OnPropertyChanged(nameof(ActivityIndicatorRunning));
                    }
                    else
                    {
                        ErrorEmail = "Server Error please close and reopen the APP";
                        OnPropertyChanged(nameof(ErrorEmail));
                        IsVisibleErrorEmail = true;
                        OnPropertyChanged(nameof(IsVisibleErrorEmail));
                        ActivityIndicatorRunning = false;
                        OnPropertyChanged(nameof(ActivityIndicatorRunning));
                    }
                }
                // This runs after either branch and also after a failed validation, which has no
                // reset of its own.
                ActivityIndicatorRunning = false;
                OnPropertyChanged(nameof(ActivityIndicatorRunning));
            }
            catch (Exception ex)
            {
                error = ex;
            }
            finally
            {
                if (error != null)
                {
                    // Failures from validation, the send call or navigation all end here.
                    await Shell.Current.GoToAsync("GlobalExceptionPage?MyExceptionMessage=" + Uri.EscapeDataString(error.Message));
                }
            }
        }

        async void BackShell(object obj)
        {
            Exception error = null;
            try
            {
                // The absolute route returns to the login root.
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

        async void CancelClicked(object obj)
        {
            Exception error = null;
            try
            {
                // This does the same as BackShell.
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
        /// OnPropertyChanged after setting them.
        /// </summary>
        public string Email { get => email; set => email = value; }
        public string ErrorEmail { get => errorEmail; set => errorEmail = value; }
        public bool IsVisibleErrorEmail { get => isVisibleErrorEmail; set => isVisibleErrorEmail = value; }
        public bool ActivityIndicatorRunning { get => activityIndicatorRunning; set => activityIndicatorRunning = value; }
        #endregion DataValues

        #region ReUseCode
        /// <summary>
        /// The checks form an else-if chain, so only the first failure is reported. Example: ""
        /// gives the blank message, "x" gives the format message, and a well-formed address that
        /// differs from CurrentUser.Email gives the not-found message.
        /// </summary>
        bool isValid()
        {
            clearError();

            bool result = true;
            if (string.IsNullOrEmpty(Email))
            {
                // Languages that are not listed fall through to the English default.
                switch (App.phoneLanguage)
                {
                    case App.mutilingual.Default:
                        ErrorEmail = "Email cannot be blank";
                        break;
                    case App.mutilingual.French:
                        //French
                        ErrorEmail = "L’adresse de courriel ne peut être laissée en blanc";
                        break;
                    case App.mutilingual.Italian:
                        //Italian
                        ErrorEmail = "L’indirizzo email non può essere lasciato in bianco";
                        break;
                    case App.mutilingual.German:
                        //German
                        ErrorEmail = "E-Mail darf nicht leer sein";
                        break;
                    case App.mutilingual.Spanish:
                        //Spanish
                        ErrorEmail = "El correo electrónico no puede quedar en blanco";
                        break;
                    case App.mutilingual.Portuguese:
                        //Portuguese
                        ErrorEmail = "O correio eletrónico não pode ficar em branco";
                        break;
                    default:
                        ErrorEmail = "Email cannot be blank";
                        break;
                }
                OnPropertyChanged(nameof(ErrorEmail));
                IsVisibleErrorEmail = true;
                OnPropertyChanged(nameof(IsVisibleErrorEmail));
                result = false;
            }
            else if (!Regex.IsMatch(Email, emailRegex))
            {
                // This is reached only for non-empty input that the email pattern rejects.
                switch (App.phoneLanguage)
                {
                    case App.mutilingual.Default:
                        ErrorEmail = "Input is not email";
                        break;
                    case App.mutilingual.French:
                        //French
                        ErrorEmail = "La réponse n’est pas une adresse de courriel";
                        break;
                    case App.mutilingual.Italian:
                        //Italian
                        ErrorEmail = "Quanto inserito non è un indirizzo email";
                        break;
                    case App.mutilingual.German:
                        //German
                        ErrorEmail = "Eingabe ist keine E-Mail";
                        break;
                    case App.mutilingual.Spanish:
                        //Spanish
                        ErrorEmail = "El texto que acaba de ingresar no es un correo electrónico";
                        break;
                    case App.mutilingual.Portuguese:
                        //Portuguese
                        ErrorEmail = "A entrada não é o correio eletrónico";
                        break;
                    default:
                        ErrorEmail = "Input is not email";
                        break;
                }
                OnPropertyChanged(nameof(ErrorEmail));
                IsVisibleErrorEmail = true;
                OnPropertyChanged(nameof(IsVisibleErrorEmail));
                result = false;
            }
            else if (CurrentUser.Email != Email)
            {
                // This is reached only for a well-formed address. The comparison is exact and
                // case-sensitive, so a differently cased address also fails here.
                switch (App.phoneLanguage)
                {
                    case App.mutilingual.Default:
                        ErrorEmail = "The input email doesn't exist in the Brilanex APP system";
                        break;
                    case App.mutilingual.French:
                        //French
                        ErrorEmail = "L'e-mail d'entrée n'existe pas dans le système Brilanex APP";
                        break;
                    case App.mutilingual.Italian:
                        //Italian
                        ErrorEmail = "L'e-mail di input non esiste nel sistema Brilanex APP";
                        break;
                    case App.mutilingual.German:
                        //German
                        ErrorEmail = "Die Eingabe-E-Mail existiert nicht im Brilanex-APP-System";
                        break;
                    case App.mutilingual.Spanish:
                        //Spanish
                        ErrorEmail = "El correo electrónico de entrada no existe en el sistema Brilanex APP";
                        break;
                    case App.mutilingual.Portuguese:
                        //Portuguese
                        ErrorEmail = "O email de entrada não existe no sistema Brilanex APP";
                        break;
                    default:
                        ErrorEmail = "The input email doesn't exist in the Brilanex APP system";
                        break;
                }

                OnPropertyChanged(nameof(ErrorEmail));
                IsVisibleErrorEmail = true;
                OnPropertyChanged(nameof(IsVisibleErrorEmail));
                result = false;
            }

            return result;
        }
        /// <summary>
        /// Hides the error label and clears its text, and it runs first in every validation so a
        /// previous message never lingers.
        /// </summary>
        void clearError()
        {
            ErrorEmail = "";
            IsVisibleErrorEmail = false;
            OnPropertyChanged(nameof(ErrorEmail));
            OnPropertyChanged(nameof(IsVisibleErrorEmail));
        }
        /// <summary>
        /// Empties the email entry, notifies the view so it clears on screen, then hides any error.
        /// </summary>
        public void ClearInput()
        {
            Email = "";
            OnPropertyChanged(nameof(Email));
            clearError();
        }
        #endregion ReUseCode
    }
}
