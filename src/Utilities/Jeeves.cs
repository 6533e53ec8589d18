/*
 * Holds service endpoint URIs and mail settings as static fields, and builds ApiException objects
 * from failed HTTP responses.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using Newtonsoft.Json;
using Xamarin.Forms;

namespace Garbetec.Utilities
{
    public static class Jeeves
    {
        public static Uri DBUri = new Uri("https://candleservice.example/");
        /// <summary>
        /// These endpoints share one path and differ only in the request query value: country,
        /// province, churches or version.
        /// </summary>
        public static Uri AWSCountriesUri = new Uri("https://iotgetshadow.candleservice.example/iotGetShadow?request=country");
        public static Uri AWSProvincesUri = new Uri("https://iotgetshadow.candleservice.example/iotGetShadow?request=province");
        public static Uri AWSchurchesUri = new Uri("https://iotgetshadow.candleservice.example/iotGetShadow?request=churches");
        public static Uri AWSSoftwareVersionUri = new Uri("https://iotgetshadow.candleservice.example/iotGetShadow?request=version");

        public static Uri AWSLightCandleUri = new Uri("https://iotgroup.candleservice.example/iotGroup");

        public static string SmtpHost = "smtp-mail.outlook.com";
        public static int SmtpPort = 587;
        public static bool SmtpEnableSsl = true;
        // The mail account's password is not kept in the code: the platform project that ships
        // the app sets it at start.
        public static string SmtpPassword;

        /// <summary>
        /// Reads the body synchronously via .Result and parses an optional message plus an errors
        /// map of field to message arrays. The message goes into Data under key -1, and each field
        /// under its name with only its first entry: Email errors Required and Too long give
        /// Data[Email] = Required. A body that parses to null adds nothing.
        /// </summary>
        public static ApiException CreateApiException(HttpResponseMessage response)
        {
            var content = response.Content.ReadAsStringAsync().Result;
            var error = new { message = "", errors = new Dictionary<string, string[]>() };
            var errorMessage = JsonConvert.DeserializeAnonymousType(content, error);
            var e = new ApiException(response);
            if (errorMessage?.message != null)
                e.Data.Add(-1, errorMessage.message);
            if (errorMessage?.errors != null)
                foreach (var kv in errorMessage.errors)
                    e.Data.Add(kv.Key, kv.Value[0]);
            return e;
        }
    }
}
