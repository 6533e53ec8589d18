/*
 * Drives the signup form: entered values, a localized error message and a visibility flag per
 * field, and three commands. BtnSignup runs isValid, which clears old errors and checks every
 * field. It then reads the single local profile with ID 1 and either saves the new one, marks the
 * app as logged in and goes to HomePage, or reports that the email is already registered. Property
 * setters only store values, so every change the view must see is followed by an explicit
 * OnPropertyChanged with the property's name. Any failure in a command becomes navigation to
 * GlobalExceptionPage carrying the exception message.
 */
using System;
using System.Text.RegularExpressions;
using Garbetec.BrilanexSQLite;
using Garbetec.Models;
using Xamarin.Forms;

namespace Garbetec.ViewModels
{
    public class SignupViewModel : BaseViewModel
    {       
        /// <summary>
        /// Each field has a triplet: the entered value, its error message and whether that message
        /// is shown; clearError resets the last two for all fields.
        /// </summary>
        private string firstName;
        private string errorFirstName;
        private bool isVisibleErrorFirstName;

        private string lastName;
        private string errorLastName;
        private bool isVisibleErrorLastName;

        private string email;
        private string errorEmail;
        private bool isVisibleErrorEmail;

        private string password;
        private string errorPassword;
        private bool isVisibleErrorPassword;

        private string confirmPassword;
        private string errorConfirmPassword;
        private bool isVisibleErrorConfirmPassword;

        /// <summary>
        /// Form-wide message used both for a password mismatch and for an already-registered email,
        /// with its own visibility flag.
        /// </summary>
        private string errorSignup;
        /// <summary>
        /// True while a signup is being processed; OnSignup sets it and clears it again on every
        /// exit path, except a failed validation, where it is never set.
        /// </summary>
        private bool activityIndicatorRunning;
        private bool isVisibleErrorSignup;

        private string emailRegex = @"^\w+([-+.']\w+)*@\w+([-.]\w+)*\.\w+([-.]\w+)*$";

        /// <summary>
        /// Each command wraps one private handler; the handlers are async void, so the command
        /// returns before their work ends.
        /// </summary>
        public Command BtnBackShell { get; }
        public Command BtnSignup { get; }
        public Command BtnLogin { get; }

        public SignupViewModel()
        {
            BtnBackShell = new Command(BackShell);
            BtnSignup = new Command(OnSignup);
            BtnLogin = new Command(OnLogin);
        }

        /// <summary>
        /// Goes to the login page by the absolute route //LoginPage, which replaces the Shell
        /// navigation stack instead of pushing onto it; a failure is kept and handled in finally.
        /// </summary>
        private async void OnLogin(object obj)
        {
            Exception exception = null;
            try
            {
                await Shell.Current.GoToAsync($"//LoginPage");
            }
            catch (Exception ex)
            {
                exception = ex;
            }
            finally
            {
                // Runs only when the navigation above threw; it then opens the error page with the
                // message instead.
                if (exception != null)
                {
                    await Shell.Current.GoToAsync($"GlobalExceptionPage?MyExceptionMessage={Uri.EscapeDataString(exception.Message)}");
                }
            }
            
            
        }

        /// <summary>
        /// Runs as async void from BtnSignup, so nothing awaits it and this try/catch is the only
        /// handler of its errors. When isValid fails it does nothing more, leaving the field errors
        /// on screen.
        /// </summary>
        private async void OnSignup(object obj)
        {
            Exception exception = null;
            try
            {
                // Validation runs first and shows its own messages; the database is touched only
                // when every field passes.
                if (isValid())
                {
                    // Turns the busy indicator on and makes the signup message area visible;
                    // isValid has just emptied ErrorSignup, so the area stays blank unless the
                    // duplicate-email branch fills it.
                    ActivityIndicatorRunning = true;
                    OnPropertyChanged("ActivityIndicatorRunning");

                    IsVisibleErrorSignup = true;
                    OnPropertyChanged("IsVisibleErrorSignup");

                    // Awaiting Instance yields the database object used for both the read and the
                    // save below.
                    UserProfileLocalDatabase Database = await UserProfileLocalDatabase.Instance;
                    // The local profile always lives under ID 1, so this read tells whether a
                    // profile is already stored.
                    UserProfileLocal userLocalResult = await Database.GetUserLocalByIDAsync(1);
                    // No stored profile: save the entered values as profile 1.
                    if (userLocalResult == null)
                    {
                        // Both passwords are stored as entered; isValid has already checked that
                        // they match.
                        UserProfileLocal userProfiledb = new UserProfileLocal
                        {
                            ID = 1,
                            FirstName = FirstName,
                            LastName = LastName,
                            Email = Email,
                            Password = Password,
                            ConfirmPassword = ConfirmPassword
                        };
                        // Saving comes before the logged-in flag, so a save failure jumps to the
                        // catch without marking the app as logged in.
                        await Database.SaveUserLocalAsync(userProfiledb);
                        // Properties.Add would throw on an existing key, so the flag is
                        // overwritten when present and added otherwise; both paths persist it with
                        // SavePropertiesAsync, so it survives a restart.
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
                        // The indicator and message area are switched off only after navigation
                        // finishes; the return then skips the remaining branches.
                        await Shell.Current.GoToAsync($"//HomePage");
                        ActivityIndicatorRunning = false;
                        OnPropertyChanged("ActivityIndicatorRunning");

                        IsVisibleErrorSignup = false;
                        OnPropertyChanged("IsVisibleErrorSignup");

                        return;
                    }
                    else if (userLocalResult.Email != Email)
                    {
                        UserProfileLocal userProfiledb = new UserProfileLocal
                        {
                            ID = 1,
                            FirstName = FirstName,
                            LastName = LastName,
                            Email = Email,
                            Password = Password,
                            ConfirmPassword = ConfirmPassword
                        };
                        // As in the first-signup branch, the save precedes the flag and
                        // navigation, so a failure here leaves the flag untouched.
                        await Database.SaveUserLocalAsync(userProfiledb);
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
                        // Navigation is absolute, replacing the stack with HomePage.
                        await Shell.Current.GoToAsync($"//HomePage");
                        ActivityIndicatorRunning = false;
                        OnPropertyChanged("ActivityIndicatorRunning");

                        IsVisibleErrorSignup = false;
                        OnPropertyChanged("IsVisibleErrorSignup");

                        return;
                    }
                    else
                    {

                        // Same email as the stored profile: no save happens, and the localized
                        // already-exists message is shown in the area made visible above; Default
                        // and any unlisted language get the English text.
                        switch (App.phoneLanguage)
                        {
                            case App.mutilingual.Default:
                                ErrorSignup = "This user already existed please sign up with another email or press Reset Account!";
                                break;
                            case App.mutilingual.French:
                                ErrorSignup = @"Le nom d’utilisateur existe déjà, veuillez vous inscrire avec une autre adresse de courriel ou cliquez sur « Réinitialiser le compte »!";
                                break;
                            case App.mutilingual.Italian:
                                ErrorSignup = "Questo utente esiste già; iscriviti con un indirizzo email diverso oppure premi Resetta l’account!";
                                break;
                            case App.mutilingual.German:
                                ErrorSignup = "Dieser Benutzer existiert bereits, bitte melden Sie sich mit einer anderen E-Mail an oder klicken Sie auf Konto zurücksetzen!";
                                break;
                            case App.mutilingual.Spanish:
                                ErrorSignup = @"Este usuario ya existe. Regístrese con otro correo electrónico o pulse 'Restablecer cuenta'";
                                break;
                            case App.mutilingual.Portuguese:
                                ErrorSignup = "Este utilizador já existe; registe-se com outro correio eletrónico ou prima Reiniciar Conta!";
                                break;
                            default:
                                ErrorSignup = "This user already existed please sign up with another email or press Reset Account!";
                                break;
                        }
                        // ErrorSignup's setter raises nothing, so the view learns of the new text
                        // only through this call.
                        OnPropertyChanged("ErrorSignup");

                        // Only the indicator is reset here; IsVisibleErrorSignup stays true, so
                        // the message remains on screen.
                        ActivityIndicatorRunning = false;
                        OnPropertyChanged("ActivityIndicatorRunning");
                    }

                }
            }
            catch (Exception ex)
            {
                // The indicator is stopped here, before finally navigates to the error page.
                exception = ex;
                ActivityIndicatorRunning = false;
                OnPropertyChanged("ActivityIndicatorRunning");
            }
            finally
            {
                if (exception != null)
                {
                    // EscapeDataString keeps the message from breaking the query string: Not found
                    // & gone becomes Not%20found%20%26%20gone, passed as the MyExceptionMessage
                    // parameter.
                    await Shell.Current.GoToAsync($"GlobalExceptionPage?MyExceptionMessage={Uri.EscapeDataString(exception.Message)}");
                }
            }

            

            
        }

        /// <summary>
        /// Returns to the login page and, once navigation completes, clears every error message and
        /// flag; the entered values stay, unlike with ClearInput.
        /// </summary>
        private async void BackShell(object obj)
        {
            await Shell.Current.GoToAsync($"//LoginPage");
            clearError();
        }

        /// <summary>
        /// Field setters here and below only store the value and raise no change notification; code
        /// that sets them must call OnPropertyChanged itself, as isValid, clearError and ClearInput
        /// do.
        /// </summary>
        public string FirstName
        {
            get
            {
                return firstName;
            }
            set
            {
                firstName = value;                
            }
        }

        /// <summary>
        /// Error message and visibility properties are set by isValid and clearError, each followed
        /// by its own OnPropertyChanged call.
        /// </summary>
        public string ErrorFirstName
        {
            get
            {
                return errorFirstName;
            }
            set
            {
                errorFirstName = value;
            }
        }
        public bool IsVisibleErrorFirstName
        {
            get
            {
                return isVisibleErrorFirstName;
            }
            set
            {
                isVisibleErrorFirstName = value;
            }
        }

        public string LastName
        {
            get
            {
                return lastName;
            }
            set
            {
                lastName = value;
            }
        }
        public string ErrorLastName
        {
            get
            {
                return errorLastName;
            }
            set
            {
                errorLastName = value;
            }
        }
        public bool IsVisibleErrorLastName
        {
            get
            {
                return isVisibleErrorLastName;
            }
            set
            {
                isVisibleErrorLastName = value;
            }
        }

        public string Email
        {
            get
            {
                return email;
            }
            set
            {
                email = value;               
            }
        }
        public string ErrorEmail
        {
            get
            {
                return errorEmail;
            }
            set
            {
                errorEmail = value;
            }
        }
        public bool IsVisibleErrorEmail
        {
            get
            {
                return isVisibleErrorEmail;
            }
            set
            {
                isVisibleErrorEmail = value;
            }
        }

        public string Password
        {
            get
            {
                return password;
            }
            set
            {
                password = value;
            }
        }
        public string ErrorPassword
        {
            get
            {
                return errorPassword;
            }
            set
            {
                errorPassword = value;
            }
        }
        public bool IsVisibleErrorPassword
        {
            get
            {
                return isVisibleErrorPassword;
            }
            set
            {
                isVisibleErrorPassword = value;
            }
        }

        public string ConfirmPassword
        {
            get
            {
                return confirmPassword;
            }
            set
            {
                confirmPassword = value;
            }
        }
        public string ErrorConfirmPassword
        {
            get
            {
                return errorConfirmPassword;
            }
            set
            {
                errorConfirmPassword = value;
            }
        }
        public bool IsVisibleErrorConfirmPassword
        {
            get
            {
                return isVisibleErrorConfirmPassword;
            }
            set
            {
                isVisibleErrorConfirmPassword = value;
            }
        }
        public string ErrorSignup
        {
            get
            {
                return errorSignup;
            }
            set
            {
                errorSignup = value;
            }
        }
        /// <summary>
        /// Read by the view for the busy indicator; like the others, it notifies only through
        /// explicit OnPropertyChanged calls.
        /// </summary>
        public bool ActivityIndicatorRunning
        {
            get
            {
                return activityIndicatorRunning;
            }
            set
            {
                activityIndicatorRunning = value;
            }
        }
        /// <summary>
        /// Controls the form-wide message; OnSignup also sets it while a signup is processed.
        /// </summary>
        public bool IsVisibleErrorSignup
        {
            get
            {
                return isVisibleErrorSignup;
            }
            set
            {
                isVisibleErrorSignup = value;
            }
        }

        /// <summary>
        /// Checks every field without stopping at the first failure, so all problems are shown
        /// together, and returns false if any failed. Each failed check sets the message for
        /// App.phoneLanguage, with Default and unlisted languages falling back to English, and then
        /// shows it.
        /// </summary>
        private bool isValid()
        {
            // Clearing first means messages from an earlier attempt never linger on fields that
            // are now valid.
            clearError();
            bool result = true;

            // IsNullOrEmpty treats null and empty as blank; a value of only spaces passes this
            // check.
            if (string.IsNullOrEmpty(FirstName))
            {
                switch (App.phoneLanguage)
                {
                    case App.mutilingual.Default:
                        ErrorFirstName = "First Name cannot be blank";
                        break;
                    case App.mutilingual.French:
                        ErrorFirstName = @"Le champ « Prénom » ne peut pas être laissé en blanc";
                        break;
                    case App.mutilingual.Italian:
                        ErrorFirstName = "Il nome non può essere lasciato in bianco";
                        break;
                    case App.mutilingual.German:
                        ErrorFirstName = "Vorname darf nicht leer sein";
                        break;
                    case App.mutilingual.Spanish:
                        ErrorFirstName = @"El nombre no puede quedar en blanco";
                        break;
                    case App.mutilingual.Portuguese:
                        ErrorFirstName = "O nome próprio não pode ficar em branco";
                        break;
                    default:
                        ErrorFirstName = "First Name cannot be blank";
                        break;
                }
                OnPropertyChanged("ErrorFirstName");

                IsVisibleErrorFirstName = true;
                OnPropertyChanged("IsVisibleErrorFirstName");
                result = false;
            }

            // Last name follows the same rule as first name: null or empty fails, whitespace
            // passes.
            if (string.IsNullOrEmpty(LastName))
            {
                switch (App.phoneLanguage)
                {
                    case App.mutilingual.Default:
                        ErrorLastName = "Last Name cannot be blank";
                        break;
                    case App.mutilingual.French:
                        ErrorLastName = "Le champ « Nom de famille » ne peut pas être laissé en blanc";
                        break;
                    case App.mutilingual.Italian:
                        ErrorLastName = "Il cognome non può essere lasciato in bianco";
                        break;
                    case App.mutilingual.German:
                        ErrorLastName = "Nachname darf nicht leer sein";
                        break;
                    case App.mutilingual.Spanish:
                        ErrorLastName = @"El apellido no puede quedar en blanco";
                        break;
                    case App.mutilingual.Portuguese:
                        ErrorLastName = "O apelido não pode ficar em branco";
                        break;
                    default:
                        ErrorLastName = "Last Name cannot be blank";
                        break;
                }
                OnPropertyChanged("ErrorLastName");

                IsVisibleErrorLastName = true;
                OnPropertyChanged("IsVisibleErrorLastName");
                result = false;
            }

            // Email gets at most one message: a blank value is reported as blank, and the pattern
            // is tested only on a non-empty value.
            if (string.IsNullOrEmpty(Email))
            {
                switch (App.phoneLanguage)
                {
                    case App.mutilingual.Default:
                        ErrorEmail = "Email cannot be blank";
                        break;
                    case App.mutilingual.French:
                        ErrorEmail = "L’adresse de courriel ne peut être laissée en blanc";
                        break;
                    case App.mutilingual.Italian:
                        ErrorEmail = "L’indirizzo email non può essere lasciato in bianco";
                        break;
                    case App.mutilingual.German:
                        ErrorEmail = "E-Mail darf nicht leer sein";
                        break;
                    case App.mutilingual.Spanish:
                        ErrorEmail = @"El correo electrónico no puede quedar en blanco";
                        break;
                    case App.mutilingual.Portuguese:
                        ErrorEmail = "O correio eletrónico não pode ficar em branco";
                        break;
                    default:
                        ErrorEmail = "Email cannot be blank";
                        break;
                }
                OnPropertyChanged("ErrorEmail");

                IsVisibleErrorEmail = true;
                OnPropertyChanged("IsVisibleErrorEmail");
                result = false;
            }
            else if (!Regex.IsMatch(Email, emailRegex))
            {
                // Non-empty but not matching emailRegex, for example ab@c, which has no
                // dot-separated part after c.
                switch (App.phoneLanguage)
                {
                    case App.mutilingual.Default:
                        ErrorEmail = "Input is not email";
                        break;
                    case App.mutilingual.French:
                        ErrorEmail = "La réponse n’est pas une adresse de courriel";
                        break;
                    case App.mutilingual.Italian:
                        ErrorEmail = "Quanto inserito non è un indirizzo email";
                        break;
                    case App.mutilingual.German:
                        ErrorEmail = "Eingabe ist keine E-Mail";
                        break;
                    case App.mutilingual.Spanish:
                        ErrorEmail = @"El texto que acaba de ingresar no es un correo electrónico";
                        break;
                    case App.mutilingual.Portuguese:
                        ErrorEmail = "A entrada não é o correio eletrónico";
                        break;
                    default:
                        ErrorEmail = "Input is not email";
                        break;
                }
                OnPropertyChanged("ErrorEmail");

                IsVisibleErrorEmail = true;
                OnPropertyChanged("IsVisibleErrorEmail");
                result = false;
            }

            // Password and its confirmation are checked separately for blank; a blank one is
            // reported on its own field.
            if (string.IsNullOrEmpty(Password))
            {
                switch (App.phoneLanguage)
                {
                    case App.mutilingual.Default:
                        ErrorPassword = "Password cannot be blank";
                        break;
                    case App.mutilingual.French:
                        ErrorPassword = "Le mot de passe ne peut pas être laissé en blanc";
                        break;
                    case App.mutilingual.Italian:
                        ErrorPassword = "La password non può essere lasciata in bianco";
                        break;
                    case App.mutilingual.German:
                        ErrorPassword = "Passwort darf nicht leer sein";
                        break;
                    case App.mutilingual.Spanish:
                        ErrorPassword = @"La contraseña no puede quedar en blanco";
                        break;
                    case App.mutilingual.Portuguese:
                        ErrorPassword = "A senha não pode ficar em branco";
                        break;
                    default:
                        ErrorPassword = "Password cannot be blank";
                        break;
                }
                OnPropertyChanged("ErrorPassword");

                IsVisibleErrorPassword = true;
                OnPropertyChanged("IsVisibleErrorPassword");
                result = false;
            }

            // The ConfirmPassword blank check is independent of Password, so both fields can show
            // errors at once.
            if (string.IsNullOrEmpty(ConfirmPassword))
            {
                switch (App.phoneLanguage)
                {
                    case App.mutilingual.Default:
                        ErrorConfirmPassword = "You must confirm the password";
                        break;
                    case App.mutilingual.French:
                        ErrorConfirmPassword = "Vous devez confirmer le mot de passe";
                        break;
                    case App.mutilingual.Italian:
                        ErrorConfirmPassword = "Devi confermare la password";
                        break;
                    case App.mutilingual.German:
                        ErrorConfirmPassword = "Sie müssen Ihr Passwort bestätigen";
                        break;
                    case App.mutilingual.Spanish:
                        ErrorConfirmPassword = @"Debe confirmar la contraseña";
                        break;
                    case App.mutilingual.Portuguese:
                        ErrorConfirmPassword = "É obrigatório confirmar a senha";
                        break;
                    default:
                        ErrorConfirmPassword = "You must confirm the password";
                        break;
                }
                OnPropertyChanged("ErrorConfirmPassword");
                
                IsVisibleErrorConfirmPassword = true;
                OnPropertyChanged("IsVisibleErrorConfirmPassword");
                result = false;
            }

            // Mismatch is tested only when both are filled, so a blank confirmation gives the
            // blank message alone; abc and abd, for example, report a mismatch in ErrorSignup
            // rather than on a field.
            if (!string.IsNullOrEmpty(Password) && !string.IsNullOrEmpty(ConfirmPassword) && Password != ConfirmPassword)
            {
                switch (App.phoneLanguage)
                {
                    case App.mutilingual.Default:
                        ErrorSignup = "Password and Confirm Password do not match";
                        break;
                    case App.mutilingual.French:
                        ErrorSignup = "Le mot de passe entré et le mot de passe confirmé ne correspondent pas";
                        break;
                    case App.mutilingual.Italian:
                        ErrorSignup = "La password e la conferma password non corrispondono";
                        break;
                    case App.mutilingual.German:
                        ErrorSignup = "Passwort und Bestätigungspasswort stimmen nicht überein";
                        break;
                    case App.mutilingual.Spanish:
                        ErrorSignup = @"La contraseña y la confirmación de la contraseña no coinciden";
                        break;
                    case App.mutilingual.Portuguese:
                        ErrorSignup = @"A senha e a sua confirmação não correspondem";
                        break;
                    default:
                        ErrorSignup = "Password and Confirm Password do not match";
                        break;
                }
                OnPropertyChanged("ErrorSignup");

                
                IsVisibleErrorSignup = true;
                OnPropertyChanged("IsVisibleErrorSignup");
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Empties every error message and hides every message, then notifies the view of all
        /// twelve properties, since the setters raise nothing themselves.
        /// </summary>
        private void clearError()
        {
            ErrorFirstName = "";
            ErrorLastName = "";
            ErrorEmail = "";
            ErrorPassword = "";
            ErrorConfirmPassword = "";
            ErrorSignup = "";

            IsVisibleErrorFirstName = false;
            IsVisibleErrorLastName = false;
            IsVisibleErrorEmail = false;
            IsVisibleErrorPassword = false;
            IsVisibleErrorConfirmPassword = false;
            IsVisibleErrorSignup = false;

            OnPropertyChanged("ErrorFirstName");
            OnPropertyChanged("ErrorLastName");
            OnPropertyChanged("ErrorEmail");
            OnPropertyChanged("ErrorPassword");
            OnPropertyChanged("ErrorConfirmPassword");
            OnPropertyChanged("ErrorSignup");
            OnPropertyChanged("IsVisibleErrorFirstName");
            OnPropertyChanged("IsVisibleErrorLastName");
            OnPropertyChanged("IsVisibleErrorEmail");
            OnPropertyChanged("IsVisibleErrorPassword");
            OnPropertyChanged("IsVisibleErrorConfirmPassword");
            OnPropertyChanged("IsVisibleErrorSignup");
        }

        /// <summary>
        /// Blanks all five inputs, notifies the view of each, then clears errors, returning the
        /// form to its empty state.
        /// </summary>
        public void ClearInput()
        {
            FirstName = "";
            LastName = "";
            Email = "";
            Password = "";
            ConfirmPassword = "";

            // These notifications are needed because the setters raise none; without them the
            // entries would keep showing the old text.
            OnPropertyChanged("FirstName");
            OnPropertyChanged("LastName");
            OnPropertyChanged("Email");
            OnPropertyChanged("Password");
            OnPropertyChanged("ConfirmPassword");

            // clearError runs last, so no message from an earlier attempt survives the reset.
            clearError();
        }
    }
}
