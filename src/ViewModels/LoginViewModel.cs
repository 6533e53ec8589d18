/*
 * Backs the login screen, where the bound username and password are validated locally and then
 * checked against the local user profile database. Validation runs every check and shows a
 * localized message for each failure at once; the username must look like an email address.
 * Entering one fixed pair of default credentials makes validation start seeding a default profile
 * into an empty local database, and login awaits that seeding before its check. A successful check
 * stores a Logged flag in the application properties and routes to HomePage. A failed check shows
 * a localized message, and exceptions go to the global exception page.
 */
using System;
using System.Threading.Tasks;
using Garbetec.BrilanexSQLite;
using Xamarin.Forms;
using Garbetec.Views;
using System.Text.RegularExpressions;
using Garbetec.Models;

namespace Garbetec.ViewModels
{
    public class LoginViewModel : BaseViewModel
    {
        /// <summary>
        /// Each command forwards its parameter, but none of the handlers read it.
        /// </summary>
        public Command BtnLogin { get; }
        public Command BtnSignup { get; }
        public Command BtnForgotPassword { get; }

        string username;

        /// <summary>
        /// Any change clears all error messages, so an error disappears as soon as the user edits
        /// either field.
        /// </summary>
        public string Username
        {
            get => username;
            set
            {
                if (username != value)
                {
                    username = value;
                    clearError();
                }
            }
        }

        string errorUsername;
        /// <summary>
        /// The error and visibility properties below raise no notifications themselves. Code that
        /// sets them raises PropertyChanged by name afterward.
        /// </summary>
        public string ErrorUsername { get { return errorUsername; } set { errorUsername = value; } }

        bool isVisibleErrorUsername;
        public bool IsVisibleErrorUsername { get { return isVisibleErrorUsername; } set { isVisibleErrorUsername = value; } }
        string password;

        public string Password
        {
            get => password;
            set
            {
                if (password != value)
                {
                    password = value;
                    clearError();
                }
            }
        }

        string errorPassword;
        public string ErrorPassword { get { return errorPassword; } set { errorPassword = value; } }

        bool isVisibleErrorPassword;
        public bool IsVisibleErrorPassword { get { return isVisibleErrorPassword; } set { isVisibleErrorPassword = value; } }

        string errorLogin;
        public string ErrorLogin { get { return errorLogin; } set { errorLogin = value; } }

        bool isVisibleErrorLogin;
        public bool IsVisibleErrorLogin { get { return isVisibleErrorLogin; } set { isVisibleErrorLogin = value; } }

        bool activityIndicatorRunning;
        public bool ActivityIndicatorRunning { get { return activityIndicatorRunning; } set { activityIndicatorRunning = value; } }

        string emailRegex = @"^\w+([-+.']\w+)*@\w+([-.]\w+)*\.\w+([-.]\w+)*$";
        /// <summary>
        /// Starts completed, so awaiting it in OnLogin does nothing unless isValid has started a
        /// seed.
        /// </summary>
        Task seedLocalUser = Task.CompletedTask;
        public LoginViewModel()
        {
            BtnLogin = new Command((obj) => OnLogin(obj));
            BtnSignup = new Command((obj) => OnSignup(obj));
            BtnForgotPassword = new Command((obj) => ForgotPassword(obj));
        }

        /// <summary>
        /// A failed navigation opens the exception page with the escaped message.
        /// </summary>
        private async void ForgotPassword(object obj)
        {
            Exception exception = null;

            try
            {
                await Shell.Current.GoToAsync(nameof(ResetPasswordPage));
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

        private async void OnSignup(object obj)
        {
            await Shell.Current.GoToAsync("Signup");
        }

        /// <summary>
        /// This is an async void command handler. When isValid fails nothing else runs, so invalid
        /// input shows field errors without the activity indicator.
        /// </summary>
        private async void OnLogin(object obj)
        {
            Exception exception = null;

            try
            {
                if (isValid())
                {
                    ActivityIndicatorRunning = true;

                    OnPropertyChanged("ActivityIndicatorRunning");

                    // The default user is seeded before the local check. Only a true result marks
                    // the session as logged in.
                    await seedLocalUser;
                    if (await (await UserProfileLocalDatabase.Instance).LoginUserLocalAsync(Username, Password))
                    {
                        // Add would throw for a key that already exists, so the key is overwritten
                        // when present and added otherwise. Both paths save the properties so the
                        // flag persists.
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

                        // The // prefix makes this an absolute Shell route.
                        await Shell.Current.GoToAsync("//HomePage");

                        // The indicator is reset only after the navigation completes.
                        ActivityIndicatorRunning = false;

                        OnPropertyChanged("ActivityIndicatorRunning");

                    }
                    else
                    {

                        // Chooses the message by phone language. Any value not listed uses the
                        // English text.
                        switch (App.phoneLanguage)
                        {
                            case App.mutilingual.Default:
                                {
                                    ErrorLogin = "Username or Password is Incorrect!";
                                    break;
                                }
                            case App.mutilingual.French:
                                {
                                    ErrorLogin = "Le nom d’utilisateur ou le mot de passe est erroné!";
                                    break;
                                }
                            case App.mutilingual.Italian:
                                {
                                    ErrorLogin = "Nome Utente o Password non corretti!";
                                    break;
                                }
                            case App.mutilingual.German:
                                {
                                    ErrorLogin = "Benutzername oder Passwort ist falsch!";
                                    break;
                                }
                            case App.mutilingual.Spanish:
                                {
                                    ErrorLogin = "El nombre de usuario o la contraseña son incorrectos";
                                    break;
                                }
                            case App.mutilingual.Portuguese:
                                {
                                    ErrorLogin = "O nome de utilizador ou a senha estão incorretos";
                                    break;
                                }
                            default:
                                {
                                    ErrorLogin = "Username or Password is Incorrect!";
                                    break;
                                }
                        }


                        // ErrorLogin does not notify on its own, so the change is raised here
                        // before the label is made visible.
                        OnPropertyChanged("ErrorLogin");
                        IsVisibleErrorLogin = true;
                        OnPropertyChanged("IsVisibleErrorLogin");
                        ActivityIndicatorRunning = false;

                        OnPropertyChanged("ActivityIndicatorRunning");
                    }
                }
            }
            catch (Exception ex)
            {
                // The indicator is turned off here because an exception can skip every other
                // reset.
                exception = ex;
                ActivityIndicatorRunning = false;
                OnPropertyChanged("ActivityIndicatorRunning");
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
        /// valid starts true, and each failed check sets it false without returning. So an empty
        /// username together with an empty password shows both messages at once.
        /// </summary>
        private bool isValid()
        {
            clearError();

            var valid = true;

            if (string.IsNullOrEmpty(username))
            {
                switch (App.phoneLanguage)
                {
                    case App.mutilingual.Default:
                        {
                            ErrorUsername = "The username cannot be blank";
                            break;
                        }
                    case App.mutilingual.French:
                        {
                            ErrorUsername = "Le nom d’utilisateur ne peut pas être laissé en blanc";
                            break;
                        }
                    case App.mutilingual.Italian:
                        {
                            ErrorUsername = "Il nome utente non può essere lasciato in bianco";
                            break;
                        }
                    case App.mutilingual.German:
                        {
                            ErrorUsername = "Benutzername darf nicht leer sein";
                            break;
                        }
                    case App.mutilingual.Spanish:
                        {
                            ErrorUsername = "El nombre de usuario no puede quedar en blanco";
                            break;
                        }
                    case App.mutilingual.Portuguese:
                        {
                            ErrorUsername = "O espaço para o nome de utilizador não pode ficar em branco";
                            break;
                        }
                    default:
                        {
                            ErrorUsername = "The username cannot be blank";
                            break;
                        }
                }

                OnPropertyChanged("ErrorUsername");
                IsVisibleErrorUsername = true;
                OnPropertyChanged("IsVisibleErrorUsername");
                valid = false;
            }
            else
            {
                // Reached only for a non-empty username, so a blank one gets only the blank
                // message, not the format message too.
                if (!Regex.IsMatch(username, emailRegex))
                {
                    switch (App.phoneLanguage)
                    {
                        case App.mutilingual.Default:
                            {
                                ErrorUsername = "The Username must be an email address";
                                break;
                            }
                        case App.mutilingual.French:
                            {
                                ErrorUsername = "Le nom d’utilisateur doit être une adresse de courriel";
                                break;
                            }
                        case App.mutilingual.Italian:
                            {
                                ErrorUsername = "L’utente dev’essere un indirizzo email";
                                break;
                            }
                        case App.mutilingual.German:
                            {
                                ErrorUsername = "Benutzer muss E-Mail-Adresse sein";
                                break;
                            }
                        case App.mutilingual.Spanish:
                            {
                                ErrorUsername = "El usuario debe ser una dirección de correo electrónico";
                                break;
                            }
                        case App.mutilingual.Portuguese:
                            {
                                ErrorUsername = "O nome de utilizador deverá ser o endereço de correio eletrónico";
                                break;
                            }
                        default:
                            {
                                ErrorUsername = "The Username must be an email address";
                                break;
                            }
                    }

                    OnPropertyChanged("ErrorUsername");
                    IsVisibleErrorUsername = true;
                    OnPropertyChanged("IsVisibleErrorUsername");
                    valid = false;
                }
            }

            // The password has no format rule; it only has to be non-empty.
            if (string.IsNullOrEmpty(password))
            {
                switch (App.phoneLanguage)
                {
                    case App.mutilingual.Default:
                        {
                            ErrorPassword = "Password cannot be blank";
                            break;
                        }
                    case App.mutilingual.French:
                        {
                            ErrorPassword = "Le mot de passe ne peut pas être laissé en blanc";
                            break;
                        }
                    case App.mutilingual.Italian:
                        {
                            ErrorPassword = "La password non può essere lasciata in bianco";
                            break;
                        }
                    case App.mutilingual.German:
                        {
                            ErrorPassword = "Passwort darf nicht leer sein";
                            break;
                        }
                    case App.mutilingual.Spanish:
                        {
                            ErrorPassword = "La contraseña no puede quedar en blanco";
                            break;
                        }
                    case App.mutilingual.Portuguese:
                        {
                            ErrorPassword = "A senha não pode ficar em branco";
                            break;
                        }
                    default:
                        {
                            ErrorPassword = "Password cannot be blank";
                            break;
                        }
                }

                OnPropertyChanged("ErrorPassword");
                IsVisibleErrorPassword = true;
                OnPropertyChanged("IsVisibleErrorPassword");
                valid = false;
            }

            //Seed Default Local User
            if (username == "default.user@example.com" && password == "password")
            {
                // The task is started and stored here, not awaited. OnLogin awaits it before
                // querying, so the row exists by then.
                seedLocalUser = SeedLocalUser();
            }

            return valid;
        }

        /// <summary>
        /// Resets all three messages and flags and raises each change, since those properties do
        /// not notify.
        /// </summary>
        void clearError()
        {
            ErrorUsername = "";
            ErrorPassword = "";
            ErrorLogin = "";
            IsVisibleErrorUsername = false;
            IsVisibleErrorPassword = false;
            IsVisibleErrorLogin = false;
            OnPropertyChanged("ErrorUsername");
            OnPropertyChanged("ErrorPassword");
            OnPropertyChanged("ErrorLogin");
            OnPropertyChanged("IsVisibleErrorUsername");
            OnPropertyChanged("IsVisibleErrorPassword");
            OnPropertyChanged("IsVisibleErrorLogin");
        }

        /// <summary>
        /// Setting the public properties also clears errors when a value changes. The explicit
        /// notifications follow because those setters raise none, and clearError at the end covers
        /// fields that were already empty.
        /// </summary>
        public void ClearInput()
        {
            Username = "";
            Password = "";
            OnPropertyChanged("Username");
            OnPropertyChanged("Password");
            clearError();
        }

        /// <summary>
        /// Inserts the default profile with ID 1 only when the local table has no rows, so repeated
        /// logins with the default pair do not add it again. It waits for the row count by reading
        /// Result before deciding.
        /// </summary>
        private async Task SeedLocalUser()
        {
            UserProfileLocalDatabase databaseLocalUserProfileSeed = await UserProfileLocalDatabase.Instance;

            if (databaseLocalUserProfileSeed.CountRowsAsync().Result == 0)
            {
                UserProfileLocal userProfileLocal = new UserProfileLocal()
                {
                    ID = 1,
                    FirstName = "Default",
                    LastName = "User",
                    Email = "default.user@example.com",
                    Password = "password",
                    ConfirmPassword = "password",

                };

                await databaseLocalUserProfileSeed.SaveUserLocalAsync(userProfileLocal);

            }
        }
    }
}
