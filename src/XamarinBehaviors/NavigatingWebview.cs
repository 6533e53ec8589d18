/*
 * Watches a WebView's page loads and turns payment results in the URL into Shell navigation:
 * approval opens the candle page, decline opens the error page with a message read from the URL.
 */
using System;
using Xamarin.Forms;

namespace Garbetec.XamarinBehaviors
{
    public class NavigatingWebview : Behavior<WebView>
    {
        protected override void OnAttachedTo(WebView webView)
        {
            // Subscribing here and unsubscribing on detach stops a removed behavior from still
            // handling the view's navigation.
            webView.Navigating += OnWebViewNavigating;
            base.OnAttachedTo(webView);
        }

        protected override void OnDetachingFrom(WebView webView)
        {
            webView.Navigating -= OnWebViewNavigating;
            base.OnDetachingFrom(webView);
        }

        private async void OnWebViewNavigating(object sender, WebNavigatingEventArgs e)
        {

            // A navigation without a URL reloads the page instead of being checked for a result.
            if (e.Url == null)
            {
                var webview = sender as WebView;
                webview.Reload();
            }
            else
            {
                // A URL carrying both trnApproved=1 and updateCounter=1 triggers no navigation.
                if (e.Url.Contains("trnApproved=1") && !e.Url.Contains("updateCounter=1"))
                {
                    try
                    {
                        await Shell.Current.GoToAsync(nameof(Views.LitCandlePage));
                    }
                    catch (Exception err)
                    {
                        await Shell.Current.GoToAsync("ErrorPaymentPage?ErrorFeedbackMessage=" + Uri.EscapeDataString(err.Message));
                    }
                }

                else if (e.Url.Contains("trnApproved=0"))
                {
                    string errorMessage = GetErrorMessage(e.Url);
                    await Shell.Current.GoToAsync("ErrorPaymentPage?ErrorFeedbackMessage=" + errorMessage);
                }

            }
        }

        private string GetErrorMessage(string feedback)
        {
            int startIndex = feedback.IndexOf("messageText=");
            // Skips the 12 characters of "messageText=": "...messageText=Card+declined&x=1"
            // becomes "Card+declined&x=1", then cutting at '&' and replacing '+' gives "Card
            // declined"; without the key the message is empty.
            feedback = startIndex >= 0 ? feedback.Substring(startIndex + 12) : "";
            int endIndex = feedback.IndexOf('&');
            string errorMessage = endIndex >= 0 ? feedback.Substring(0, endIndex) : feedback;
            errorMessage = errorMessage.Replace("+", " ");

            return errorMessage;
        }
    }
}
