/*
 * Loads the country list for ICountryRepository with a JSON GET on Jeeves.AWSCountriesUri.
 * Non-success status codes throw, and an unreadable body returns null rather than throwing, so
 * callers see two different failure shapes.
 */
using Garbetec.Data.Interface;
using Garbetec.Models;
using Garbetec.Utilities;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;

namespace Garbetec.Data.Api
{
    /// <summary>
    /// gets a list of countries from AWS API Gateway
    /// </summary>
    class ApiCountryRepository : ICountryRepository
    {
        private HttpClient client;

        public ApiCountryRepository()
        {
            client = new HttpClient();
            client.BaseAddress = Jeeves.AWSCountriesUri;
            client.DefaultRequestHeaders.Accept.Clear();
            client.DefaultRequestHeaders.Accept.Add(
            new MediaTypeWithQualityHeaderValue("application/json"));
        }

        /// <summary>
        /// Gets data remotely from internet
        /// </summary>
        public async Task<List<Country>> GetCountries()
        {
            // An empty relative URI sends the request to the base address unchanged.
            var response = await client.GetAsync("");
            if (response.IsSuccessStatusCode)
            {
                try
                {
                    // The body is read as a string and parsed with Newtonsoft; a JSON null body
                    // yields null too.
                    return JsonConvert.DeserializeObject<List<Country>>(await response.Content.ReadAsStringAsync());
                }
                catch (Exception)
                {
                    return null;
                }

            }
            else
            {
                // Transport errors never get here; they surface from GetAsync.
                throw new System.Exception("Could not access the list of countries.");
            }
        }
    }
}
