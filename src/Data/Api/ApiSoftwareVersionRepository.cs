/*
 * Reads the published software version as one JSON object from Jeeves.AWSSoftwareVersionUri for
 * ISoftwareVersionRepository. A non-success status throws, and a body that cannot be parsed yields
 * null, so both must be handled by the caller.
 */
using Garbetec.Data.Interface;
using Garbetec.Models;
using Garbetec.Utilities;
using Newtonsoft.Json;
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;

namespace Garbetec.Data.Api
{
    /// <summary>
    /// gets the software version from AWS API Gateway
    /// </summary>
    class ApiSoftwareVersionRepository : ISoftwareVersionRepository
    {
        private HttpClient client;

        public ApiSoftwareVersionRepository()
        {
            client = new HttpClient();
            client.BaseAddress = Jeeves.AWSSoftwareVersionUri;
            client.DefaultRequestHeaders.Accept.Clear();
            client.DefaultRequestHeaders.Accept.Add(
            new MediaTypeWithQualityHeaderValue("application/json"));
        }

        /// <summary>
        /// Gets data remotely from internet
        /// </summary>
        public async Task<SoftwareVersion> GetSoftwareVersion()
        {
            // An empty relative URI requests the base address itself.
            var response = await client.GetAsync("");
            if (response.IsSuccessStatusCode)
            {
                try
                {
                    // Expects a single object, not a list; a JSON null body also gives null.
                    return JsonConvert.DeserializeObject<SoftwareVersion>(await response.Content.ReadAsStringAsync());
                }
                catch (Exception)
                {
                    // Any deserialization exception is turned into a null result.
                    return null;
                }

            }
            else
            {
                throw new System.Exception("Could not get software version");
            }
        }
    }
}
