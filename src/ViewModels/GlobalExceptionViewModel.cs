/*
 * Shows an exception message received through the MyExceptionMessage query parameter and offers a
 * single command that ends the process.
 */
using System;
using Xamarin.Forms;

namespace Garbetec.ViewModels
{
    [QueryProperty(nameof(MyExceptionMessage), nameof(MyExceptionMessage))]
    public class GlobalExceptionViewModel : BaseViewModel
    {
        private string myExceptionMessage;

        public Command BtnCloseApp { get;}
        public GlobalExceptionViewModel()
        {
            BtnCloseApp = new Command(CloseApp);
        }

        private void CloseApp(object obj)
        {
            // Terminates the whole process with exit code 0, with no navigation back.
            Environment.Exit(0);
        }

        public string MyExceptionMessage
        {
            get => myExceptionMessage;
            set
            {
                myExceptionMessage = value;
                OnPropertyChanged(nameof(MyExceptionMessage));
            }
        }
    }
}
