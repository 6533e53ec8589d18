using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using Garbetec.Models;
using Garbetec.ViewModels;
using Phone;
using Xunit;

namespace Garbetec.Tests
{
    public class CandleTests : PhoneTest
    {
        /// <summary>
        /// Walks from the home page through country, province and church, types the donor name and
        /// taps Donate; the result is the screen that follows the last step.
        /// </summary>
        private string ChooseNotreDameBasilica(string name = "Mary Jones") =>
            Do("tap btnLocationDonate", "pick pckCountry Canada", "pick pckProvince Quebec",
               "pick pckChurckList Notre-Dame Basilica", "type txtInTheNameOf " + name, "tap btnDonate");

        /// <summary>
        /// Takes the first address the web view printed as loaded. With no such line the value is
        /// empty, and new Uri on it throws.
        /// </summary>
        private string PaymentAddress() => Regex.Match(Output.ToString(), @"\[web view\] load (\S+)").Groups[1].Value;

        [Fact]
        public void ChoosingAChurchOpensItsDetail()
        {
            SignIn();

            string detail = ChooseNotreDameBasilica();

            Assert.StartsWith("== //HomePage/LocationDonatePage/LocationDetailPage\n", detail);
            Assert.Contains("label: Church name\nlabel: Notre-Dame Basilica\nlabel: Address\nlabel: 110 Notre-Dame St W\n"
                + "label: Postal/Zip code\nlabel: H2Y 1T1\nlabel: City\nlabel: Montreal\nlabel: State/Province\nlabel: Quebec\n"
                + "label: Country\nlabel: Canada\nlabel: Offering\nlabel: 5.00\n", detail);
            // Both values are static members of LocationDonateViewModel, so they are read here
            // without any page instance.
            Assert.Equal(1, LocationDonateViewModel.SelectedESP32Device.ChurchID);
            Assert.Equal("Mary Jones", LocationDonateViewModel.InTheNameOfGlobal);
            // Cancel pushes LocationDonatePage again on top of the detail page instead of
            // returning to the earlier page, as the route's four segments show.
            Assert.StartsWith("== //HomePage/LocationDonatePage/LocationDetailPage/LocationDonatePage\n", Do("tap btnCancel"));

            // The candle service has no device at this church.
            Assert.StartsWith("== //HomePage/LocationDonatePage/LocationDetailPage/LocationDonatePage\n", Do("pick pckChurckList Sacre-Coeur Basilica", "tap btnDonate"));
        }

        [Fact]
        public void ThePickersFilterAndAChurchIsRequired()
        {
            SignIn();

            // With no country picked, the province picker lists every province in alphabetical
            // order, and nothing is selected after "=>".
            string all = Do("tap btnLocationDonate");
            Assert.Contains("picker pckProvince [Province]: Ile-de-France | Ontario | Provence | Quebec => \n", all);

            string none = Do("tap btnDonate");
            Assert.StartsWith("== //HomePage/LocationDonatePage\n", none);
            // Donate with no church keeps the same route and fills lblSelectedChurch. After a
            // country is picked, the screen no longer shows that label at all, because Describe
            // drops invisible or blank labels.
            Assert.Contains("label lblSelectedChurch: You must select a Church\n", none);

            string france = Do("pick pckCountry France");
            Assert.DoesNotContain("lblSelectedChurch", france);
            Assert.Contains("picker pckProvince [Province]: Ile-de-France | Provence => \n", france);
            Assert.Contains("picker pckChurckList [Select a location]: Notre-Dame de la Garde | Sacre-Coeur Basilica => \n", france);

            string provence = Do("pick pckProvince Provence");
            Assert.Contains("picker pckChurckList [Select a location]: Notre-Dame de la Garde => \n", provence);

            Do("pick pckChurckList Notre-Dame de la Garde", "tap btnDonate");
            // Nothing was typed into txtInTheNameOf, yet InTheNameOfGlobal still becomes "Ann
            // Lee".
            Assert.Equal("Ann Lee", LocationDonateViewModel.InTheNameOfGlobal);
        }

        [Fact]
        public void TheFavouriteChurchIsPreselected()
        {
            // A ChurchLocal row stored before sign-in marks ChurchID 3 as the favourite that the
            // church picker preselects.
            using (var database = Database())
                database.Insert(new ChurchLocal { ID = 1, ChurchID = 3, Name = "St Michael Cathedral" });
            SignIn();

            string choice = Do("tap btnLocationDonate");

            // The church list keeps its own order, unlike the sorted provinces. The favourite is
            // selected even though no country or province was picked.
            Assert.Contains("picker pckChurckList [Select a location]: Notre-Dame Basilica | Saint Joseph Oratory | St Michael Cathedral | Sacre-Coeur Basilica | Notre-Dame de la Garde => St Michael Cathedral\n", choice);
            Assert.Contains("label: St Michael Cathedral", Do("tap btnDonate"));
        }

        [Fact]
        public void ContinueSendsThePaymentAddressToTheGateway()
        {
            SignIn();
            // The ampersand in the name checks escaping. If "&" reached the query raw,
            // ParseQueryString would split there and ordName would be "Mary " instead of "Mary &
            // Joseph".
            ChooseNotreDameBasilica("Mary & Joseph");

            Do("tap btnContinue");

            var address = new Uri(PaymentAddress());
            var query = HttpUtility.ParseQueryString(address.Query);
            Assert.Equal("https://web.na.bambora.com/scripts/payment/payment.asp", address.GetLeftPart(UriPartial.Path));
            Assert.Equal(("300200578", "5.00", "P", "Mary & Joseph", "ann@example.com", "mobile", "1", "Notre-Dame Basilica", "eng"),
                (query["merchant_id"], query["trnAmount"], query["trnType"], query["ordName"], query["ordEmailAddress"], query["ref3"], query["ref4"], query["ref5"], query["trnLanguage"]));
            // The exact spacing matters: spaces follow the first two commas but not the last two.
            Assert.Equal("110 Notre-Dame St W, Montreal, Quebec,Canada,H2Y 1T1", query["ref2"]);
            Assert.Matches(@"^\d{14,17}$", query["trnOrderNumber"]);
            // hashValue must be the lowercase hex SHA-1 of the first three parameters as a query
            // string with the key appended directly, with no separator, e.g.
            // "...&trnOrderNumber=20240101123000" followed at once by the key.
            string hashed = "merchant_id=300200578&trnAmount=5.00&trnOrderNumber=" + query["trnOrderNumber"] + "qc01-hash-key";
            string hash = string.Concat(SHA1.HashData(Encoding.UTF8.GetBytes(hashed)).Select(b => b.ToString("x2")));
            Assert.Equal(hash, query["hashValue"]);
        }

        [Fact]
        public void ADeclinedPaymentShowsTheGatewaysMessage()
        {
            SignIn();
            ChooseNotreDameBasilica();

            // With ApprovePayments left unset, Continue ends on ErrorPaymentPage, showing the
            // gateway's message in lblResult.
            string error = Do("tap btnContinue");

            Assert.StartsWith("== //HomePage/LocationDonatePage/LocationDetailPage/PaymentPage/ErrorPaymentPage\n", error);
            Assert.Contains("label lblResult: Declined: no payment was made\n", error);
            Assert.StartsWith("== //HomePage\n", Do("tap btnBack"));
            // "Favourite church" followed directly by a button means no favourite church label was
            // shown. The next assertion checks that no notification was printed.
            Assert.Contains("label: Favourite church\nbutton", Do("tap Profile"));
            Assert.DoesNotContain("[notification", Output.ToString());
        }

        [Fact]
        public void ANewFavouriteIsSavedWhenARowOfAnotherIDIsThere()
        {
            // An AUTOINCREMENT key gives ID 1 only in a new table, so a favourite can have another ID.
            using (var database = Database())
                database.InsertOrReplace(new ChurchLocal { ID = 2, ChurchID = 3, Name = "St Michael Cathedral" });
            SignIn();
            ChooseNotreDameBasilica();
            // The payment must be approved for a favourite to be saved; the row with ID 1 is then
            // expected to hold the chosen church beside the stored ID 2 row.
            Billing.ApprovePayments = true;

            Do("tap btnContinue");

            using (var database = Database())
                Assert.Equal("Notre-Dame Basilica", database.Get<ChurchLocal>(1).Name);
        }

        [Theory]
        [InlineData("Notre-Dame Basilica", @"\[candle service\] device [12] \(Candle rack [AB]\): CountCandleLight (\d+) -> (\d+)")]
        [InlineData("Saint Joseph Oratory", @"\[candle service\] light request: gtname=gw-qc-02 trigger=brilanex_0()()")]
        public void AnApprovedPaymentLightsTheCandle(string church, string serviceLine)
        {
            SignIn();
            // The church is picked from the unfiltered list, without choosing a country or
            // province first.
            Do("tap btnLocationDonate", "pick pckChurckList " + church, "type txtInTheNameOf Mary Jones", "tap btnDonate");
            Billing.ApprovePayments = true;

            string lit = Do("tap btnContinue");

            Assert.StartsWith("== //HomePage/LocationDonatePage/LocationDetailPage/PaymentPage/LitCandlePage\n", lit);
            Assert.Contains("label lblLightCandle: Brilanex lit a candle in the name of Mary Jones at " + church + "\n", lit);
            var change = Regex.Match(Output.ToString(), serviceLine);
            Assert.True(change.Success, Output.ToString());
            // The counter must rise by exactly one per candle, e.g. "CountCandleLight 7 -> 8".
            if (change.Groups[1].Value != "")
                Assert.Equal(int.Parse(change.Groups[1].Value) + 1, int.Parse(change.Groups[2].Value));
            using (var database = Database())
                Assert.Equal(church, database.Get<ChurchLocal>(1).Name);
            var soon = Regex.Match(Output.ToString(), @"\[notification 101 at (.+?)\] Brilanex APP: Your Candle will go dark on ");
            var later = Regex.Match(Output.ToString(), @"\[notification 102 at (.+?)\] Time to light a new candle: The candle at " + church + " has gone dark. Do you want to light a new candle\\?");
            Assert.True(soon.Success && later.Success, Output.ToString());
            // Notification 101 must be due within five seconds before to two seconds after now.
            // Notification 102 must be due within the last minute before five days from now.
            Assert.InRange(DateTime.Parse(soon.Groups[1].Value) - DateTime.Now, TimeSpan.FromSeconds(-5), TimeSpan.FromSeconds(2));
            Assert.InRange(DateTime.Parse(later.Groups[1].Value) - DateTime.Now, TimeSpan.FromDays(5) - TimeSpan.FromMinutes(1), TimeSpan.FromDays(5));

            Assert.StartsWith("== //HomePage\n", Do("tap btnBack"));
        }
    }
}
