/*
 * Fetches the church list as JSON from the address in Jeeves.AWSchurchesUri and turns it into
 * Church objects for IChurchRepository callers. A failed HTTP status throws, while a body that
 * cannot be parsed returns null, so callers must handle both.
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
    /// will retrieve church list from AWS API Gateway
    /// </summary>
    class ApiChurchRepository : IChurchRepository
    {
        private HttpClient client;

        public ApiChurchRepository()
        {
            client = new HttpClient();
            client.BaseAddress = Jeeves.AWSchurchesUri;
            client.DefaultRequestHeaders.Accept.Clear();
            client.DefaultRequestHeaders.Accept.Add(
            new MediaTypeWithQualityHeaderValue("application/json"));
        }

        /// <summary>
        /// Gets data remotely through the API
        /// </summary>
        public async Task<List<Church>> GetChurches()
        {
            // The empty relative URI requests the base address itself.
            var response = await client.GetAsync("");
            if (response.IsSuccessStatusCode)
            {
                try
                {
                    return JsonConvert.DeserializeObject<List<Church>>(await response.Content.ReadAsStringAsync());
                }
                catch (Exception)
                {
                    // Any deserialization error becomes null instead of an exception.
                    return null;
                }

            }
            else
            {
                // Only non-success status codes reach here; network failures from GetAsync
                // propagate as their own exceptions.
                throw new System.Exception("Could not access the list of churches.");
            }
        }
    }
}
