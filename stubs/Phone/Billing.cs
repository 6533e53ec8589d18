// Part of the phone stand-in: a billing stand-in for the payment gateway that the app's web view
// opens. It answers unpaid: the gateway's reply says the payment was declined. Only a test's own
// call may set ApprovePayments; no start option, setting or input does.
using System;
using System.Web;

namespace Phone
{
    public static class Billing
    {
        public static bool ApprovePayments { get; set; }

        /// <summary>The address the gateway sends the web view to after the payment request.</summary>
        public static string Answer(string paymentAddress)
        {
            var request = new Uri(paymentAddress);
            var query = HttpUtility.ParseQueryString(request.Query);
            string result = ApprovePayments
                ? "trnApproved=1&messageText=Approved"
                : "trnApproved=0&messageText=" + HttpUtility.UrlEncode("Declined: no payment was made");
            return request.GetLeftPart(UriPartial.Path) + "?" + result
                + "&trnOrderNumber=" + HttpUtility.UrlEncode(query["trnOrderNumber"])
                + "&trnAmount=" + HttpUtility.UrlEncode(query["trnAmount"]);
        }
    }
}
