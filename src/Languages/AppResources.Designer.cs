namespace Garbetec.Languages {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class AppResources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal AppResources() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Garbetec.Languages.AppResources", typeof(AppResources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string Address {
            get {
                return ResourceManager.GetString("Address", resourceCulture);
            }
        }
        
        internal static string Alreadyhaveanaccount {
            get {
                return ResourceManager.GetString("Alreadyhaveanaccount", resourceCulture);
            }
        }
        
        internal static string AskBrilanexToLightCandle {
            get {
                return ResourceManager.GetString("AskBrilanexToLightCandle", resourceCulture);
            }
        }
        
        internal static string BackToHome {
            get {
                return ResourceManager.GetString("BackToHome", resourceCulture);
            }
        }
        
        internal static string Cancel {
            get {
                return ResourceManager.GetString("Cancel", resourceCulture);
            }
        }
        
        internal static string ChurchName {
            get {
                return ResourceManager.GetString("ChurchName", resourceCulture);
            }
        }
        
        internal static string City {
            get {
                return ResourceManager.GetString("City", resourceCulture);
            }
        }
        
        internal static string ClicktoContinue {
            get {
                return ResourceManager.GetString("ClicktoContinue", resourceCulture);
            }
        }
        
        internal static string CloseApp {
            get {
                return ResourceManager.GetString("CloseApp", resourceCulture);
            }
        }
        
        internal static string ConfirmPassword {
            get {
                return ResourceManager.GetString("ConfirmPassword", resourceCulture);
            }
        }
        
        internal static string Country {
            get {
                return ResourceManager.GetString("Country", resourceCulture);
            }
        }
        
        internal static string CountryDetail {
            get {
                return ResourceManager.GetString("CountryDetail", resourceCulture);
            }
        }
        
        internal static string Createanaccountfora5dayvotivecandle {
            get {
                return ResourceManager.GetString("Createanaccountfora5dayvotivecandle", resourceCulture);
            }
        }
        
        internal static string DayVotiveCandle {
            get {
                return ResourceManager.GetString("DayVotiveCandle", resourceCulture);
            }
        }
        
        internal static string Detailasbelow {
            get {
                return ResourceManager.GetString("Detailasbelow", resourceCulture);
            }
        }
        
        internal static string Doyouwanttolighta5dayvotivecandleat {
            get {
                return ResourceManager.GetString("Doyouwanttolighta5dayvotivecandleat", resourceCulture);
            }
        }
        
        internal static string Email {
            get {
                return ResourceManager.GetString("Email", resourceCulture);
            }
        }
        
        internal static string EnteryouremailaddressandclickSendResetCodetoreceiveviaemail {
            get {
                return ResourceManager.GetString("EnteryouremailaddressandclickSendResetCodetoreceiveviaemail", resourceCulture);
            }
        }
        
        internal static string FavoriteChurch {
            get {
                return ResourceManager.GetString("FavoriteChurch", resourceCulture);
            }
        }
        
        internal static string FirstFooter {
            get {
                return ResourceManager.GetString("FirstFooter", resourceCulture);
            }
        }
        
        internal static string FirstName {
            get {
                return ResourceManager.GetString("FirstName", resourceCulture);
            }
        }
        
        internal static string ForgotPassword {
            get {
                return ResourceManager.GetString("ForgotPassword", resourceCulture);
            }
        }
        
        internal static string Home {
            get {
                return ResourceManager.GetString("Home", resourceCulture);
            }
        }
        
        internal static string InternalErrorForTransaltion {
            get {
                return ResourceManager.GetString("InternalErrorForTransaltion", resourceCulture);
            }
        }
        
        internal static string Inthenameof {
            get {
                return ResourceManager.GetString("Inthenameof", resourceCulture);
            }
        }
        
        internal static string LastName {
            get {
                return ResourceManager.GetString("LastName", resourceCulture);
            }
        }
        
        internal static string Lighta5dayvotivecandle {
            get {
                return ResourceManager.GetString("Lighta5dayvotivecandle", resourceCulture);
            }
        }
        
        internal static string LogIn {
            get {
                return ResourceManager.GetString("LogIn", resourceCulture);
            }
        }
        
        internal static string MidleFooter {
            get {
                return ResourceManager.GetString("MidleFooter", resourceCulture);
            }
        }
        
        internal static string Name {
            get {
                return ResourceManager.GetString("Name", resourceCulture);
            }
        }
        
        internal static string Notaregisteredmember {
            get {
                return ResourceManager.GetString("Notaregisteredmember", resourceCulture);
            }
        }
        
        internal static string Notification {
            get {
                return ResourceManager.GetString("Notification", resourceCulture);
            }
        }
        
        internal static string Offering {
            get {
                return ResourceManager.GetString("Offering", resourceCulture);
            }
        }
        
        internal static string Password {
            get {
                return ResourceManager.GetString("Password", resourceCulture);
            }
        }
        
        internal static string Pleasecheckyourinternetconnection {
            get {
                return ResourceManager.GetString("Pleasecheckyourinternetconnection", resourceCulture);
            }
        }
        
        internal static string PostZipCode {
            get {
                return ResourceManager.GetString("PostZipCode", resourceCulture);
            }
        }
        
        internal static string Profile {
            get {
                return ResourceManager.GetString("Profile", resourceCulture);
            }
        }
        
        internal static string Province {
            get {
                return ResourceManager.GetString("Province", resourceCulture);
            }
        }
        
        internal static string Register {
            get {
                return ResourceManager.GetString("Register", resourceCulture);
            }
        }
        
        internal static string RegisterAccount {
            get {
                return ResourceManager.GetString("RegisterAccount", resourceCulture);
            }
        }
        
        internal static string ResetAccount {
            get {
                return ResourceManager.GetString("ResetAccount", resourceCulture);
            }
        }
        
        internal static string ResetPassword {
            get {
                return ResourceManager.GetString("ResetPassword", resourceCulture);
            }
        }
        
        internal static string SecurityCode {
            get {
                return ResourceManager.GetString("SecurityCode", resourceCulture);
            }
        }
        
        internal static string SecurityCodewassenttoyouremail {
            get {
                return ResourceManager.GetString("SecurityCodewassenttoyouremail", resourceCulture);
            }
        }
        
        internal static string SelectaLocation {
            get {
                return ResourceManager.GetString("SelectaLocation", resourceCulture);
            }
        }
        
        internal static string SendResetCode {
            get {
                return ResourceManager.GetString("SendResetCode", resourceCulture);
            }
        }
        
        internal static string SignIn {
            get {
                return ResourceManager.GetString("SignIn", resourceCulture);
            }
        }
        
        internal static string SignOut {
            get {
                return ResourceManager.GetString("SignOut", resourceCulture);
            }
        }
        
        internal static string SignUp {
            get {
                return ResourceManager.GetString("SignUp", resourceCulture);
            }
        }
        
        internal static string SoftwareVersion {
            get {
                return ResourceManager.GetString("SoftwareVersion", resourceCulture);
            }
        }
        
        internal static string Somethingwentwrong {
            get {
                return ResourceManager.GetString("Somethingwentwrong", resourceCulture);
            }
        }
        
        internal static string StateProv {
            get {
                return ResourceManager.GetString("StateProv", resourceCulture);
            }
        }
        
        internal static string Thetransactionhasfailed {
            get {
                return ResourceManager.GetString("Thetransactionhasfailed", resourceCulture);
            }
        }
        
        internal static string Tolighta5dayvotivecandle {
            get {
                return ResourceManager.GetString("Tolighta5dayvotivecandle", resourceCulture);
            }
        }
        
        internal static string Tolightanother5dayvotivecandle {
            get {
                return ResourceManager.GetString("Tolightanother5dayvotivecandle", resourceCulture);
            }
        }
        
        internal static string Trademark {
            get {
                return ResourceManager.GetString("Trademark", resourceCulture);
            }
        }
        
        internal static string TypePersonNameHere {
            get {
                return ResourceManager.GetString("TypePersonNameHere", resourceCulture);
            }
        }
        
        internal static string YourProfile {
            get {
                return ResourceManager.GetString("YourProfile", resourceCulture);
            }
        }
    }
}
