/*
 * Talks to the device API at Jeeves.DBUri: reads the devices for a church and writes back a
 * counter or a whole device with JSON PUTs. Reads throw a fixed exception on a failed status,
 * while both updates throw whatever Jeeves.CreateApiException builds from the response. Nothing is
 * returned from the updates, so success means no exception.
 */
using Garbetec.Data.Interface;
using Garbetec.Models;
using Garbetec.Utilities;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;

namespace Garbetec.Data.Api
{
    /// <summary>
    /// this ESP32 device API class will get, update counter etc.
    /// </summary>
    public class ApiESP32DeviceRepository : IESP32DeviceRepository
    {
        private HttpClient client;

        public ApiESP32DeviceRepository()
        {
            client = new HttpClient();
            // Request paths below start with a slash, so they replace any path in this base
            // address and keep only its scheme, host and port.
            client.BaseAddress = Jeeves.DBUri;
            client.DefaultRequestHeaders.Accept.Clear();
            client.DefaultRequestHeaders.Accept.Add(
            new MediaTypeWithQualityHeaderValue("application/json"));
        }

        /// <summary>
        /// Gets a list of ESP32Device By Church
        /// </summary>
        public async Task<List<ESP32Device>> getESP32DevicesByChurch(int id)
        {
            // For church 7 the request goes to /brilanex/api/ESP32DevicesApi/ByChurch/7 on the
            // base host.
            var response = await client.GetAsync($"/brilanex/api/ESP32DevicesApi/ByChurch/{id}");
            if (response.IsSuccessStatusCode)
            {
                // ReadAsAsync uses the response's content type to pick a formatter for the list.
                return await response.Content.ReadAsAsync<List<ESP32Device>>();
            }
            else
            {
                throw new Exception("Could not access the list of candles.");
            }
        }

        /// <summary>
        /// Update counter
        /// </summary>
        /// <param name="id">id of the ESP32 Device</param>
        /// <param name="counter">counter obj</param>
        /// <returns></returns>
        public async Task UpdateCounter(int id, Counter counter)
        {
            // The Counter is sent as JSON to the device's ForMobile path; the response body is
            // ignored.
            var response = await client.PutAsJsonAsync($"/brilanex/api/ESP32DevicesApi/ForMobile/{id}", counter);

            if (!response.IsSuccessStatusCode)
            {
                throw Jeeves.CreateApiException(response);
            }
        }

        /// <summary>
        /// Update whole ESP32 Device
        /// </summary>
        /// <param name="eSP32DeviceToUpdate"></param>
        /// <returns></returns>
        public async Task UpdateESP32Device(ESP32Device eSP32DeviceToUpdate)
        {
            // The device's own ID selects the URL, so the object must carry the ID of the device
            // to replace.
            var response = await client.PutAsJsonAsync($"/brilanex/api/ESP32DevicesApi/{eSP32DeviceToUpdate.ID}", eSP32DeviceToUpdate);

            if (!response.IsSuccessStatusCode)
            {
                throw Jeeves.CreateApiException(response);
            }
        }
    }
}
