// Part of the phone stand-in: starts the candle service and mail server stand-ins on 127.0.0.1 and
// points the app's settings (Jeeves' addresses and mail server) at them.
using System;
using Garbetec.Utilities;
using Services;

namespace Phone
{
    public sealed class LocalServices : IDisposable
    {
        public LocalServices(string dataFile)
        {
            Candles = new CandleService(dataFile);
            Mail = new MailServer();
            Jeeves.DBUri = OnStandIn(Jeeves.DBUri);
            Jeeves.AWSCountriesUri = OnStandIn(Jeeves.AWSCountriesUri);
            Jeeves.AWSProvincesUri = OnStandIn(Jeeves.AWSProvincesUri);
            Jeeves.AWSchurchesUri = OnStandIn(Jeeves.AWSchurchesUri);
            Jeeves.AWSSoftwareVersionUri = OnStandIn(Jeeves.AWSSoftwareVersionUri);
            Jeeves.AWSLightCandleUri = OnStandIn(Jeeves.AWSLightCandleUri);
            Jeeves.SmtpHost = "127.0.0.1";
            Jeeves.SmtpPort = Mail.Port;
            Jeeves.SmtpEnableSsl = false;
        }

        public CandleService Candles { get; }

        public MailServer Mail { get; }

        public void Dispose()
        {
            Candles.Dispose();
            Mail.Dispose();
        }

        /// <summary>The same path and query on the candle service stand-in.</summary>
        private Uri OnStandIn(Uri address) => new UriBuilder(address) { Scheme = Candles.Address.Scheme, Host = Candles.Address.Host, Port = Candles.Address.Port }.Uri;
    }
}
