/*
 * Shows a payment error message received as a navigation query value and offers two commands that
 * both return to the home route. Each handler awaits navigation inside try and keeps any
 * exception. In finally it sends that exception's message to the global exception page.
 */
using System;
using Xamarin.Forms;

namespace Garbetec.ViewModels
{
    /// <summary>
    /// Shell fills ErrorFeedbackMessage from the query parameter of the same name when navigating
    /// here.
    /// </summary>
    [QueryProperty(nameof(ErrorFeedbackMessage), nameof(ErrorFeedbackMessage))]
    public class ErrorPaymentViewModel : BaseViewModel
    {
        public Command BtnBackToHome { get; }
        public Command BtnBackShell { get; }
        private string errorFeedbackMessage;

        public ErrorPaymentViewModel()
        {
            BtnBackShell = new Command(BackShell);
            BtnBackToHome = new Command(BackToHome);
        }

        /// <summary>
        /// Async void, so an exception cannot reach any caller and is caught here instead. The "//"
        /// prefix makes HomePage an absolute route rather than a push onto the stack.
        /// </summary>
        private async void BackToHome(object obj)
        {
            Exception myException = null;
            try
            {
                await Shell.Current.GoToAsync("//HomePage");
            }
            catch (Exception ex)
            {
                myException = ex;
            }
            finally
            {
                if (myException != null)
                {
                    // EscapeDataString keeps characters such as & or ? in the message from
                    // splitting the query string.
                    await Shell.Current.GoToAsync("GlobalExceptionPage?MyExceptionMessage=" + Uri.EscapeDataString(myException.Message));
                }
            }

        }

        private async void BackShell(object obj)
        {
            Exception myException = null;
            try
            {
                await Shell.Current.GoToAsync("//HomePage");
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

        public string ErrorFeedbackMessage
        {
            get => errorFeedbackMessage;
            set
            {
                errorFeedbackMessage = value;
                OnPropertyChanged(nameof(ErrorFeedbackMessage));
            }
        }
    }
}
