/*
 * Backs the payment screen, which takes one query value from Shell navigation and has two commands
 * that both return to HomePage. The gateway URL is not carried in the query itself: a marker value
 * tells the view model to copy the URL that LocationDetailViewModel left in its static field.
 */
using System;
using Garbetec.Views;
using Xamarin.Forms;

namespace Garbetec.ViewModels
{
    /// <summary>
    /// When this page is navigated to, Shell assigns the query parameter named UrlToPaymentGateway
    /// to the property of the same name.
    /// </summary>
    [QueryProperty(nameof(UrlToPaymentGateway), nameof(UrlToPaymentGateway))]
    public class PaymentViewModel : BaseViewModel
    {
        public Command BtnCancelClicked { get; }
        public Command BtnBackShell { get; }

        public PaymentViewModel()
        {
            BtnCancelClicked = new Command((obj) => CancelClicked(obj));
            BtnBackShell = new Command((obj) => BackShell(obj));
        }

        /// <summary>
        /// Both commands go to the absolute HomePage route. A failure opens the exception page with
        /// the escaped message.
        /// </summary>
        private async void BackShell(object obj)
        {
            Exception exception = null;

            try
            {
                await Shell.Current.GoToAsync("//HomePage");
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
        private async void CancelClicked(object obj)
        {
            Exception exception = null;

            try
            {
                await Shell.Current.GoToAsync("//HomePage");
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

        string urlToPaymentGateway { get; set; }
        public string UrlToPaymentGateway
        {
            get => urlToPaymentGateway;
            set
            {
                // Any other value, including null, is ignored and the previous URL stays. The
                // marker makes the setter read LocationDetailViewModel.UrlApiPaymentGateway, so
                // that field must be set before navigating here.
                if (value == "UrlSettedByLocationDetailViewPage")
                {
                    urlToPaymentGateway = LocationDetailViewModel.UrlApiPaymentGateway;
                    OnPropertyChanged();
                }
            }
        }
    }
}
