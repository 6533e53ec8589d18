/*
 * Data shape for a church as exchanged in JSON: names, postal address with an optional province or
 * state, a price, merchant credentials, and the ESP32 devices that belong to it.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Garbetec.Models
{
    public class Church
    {
        public Church()
        {
            // Starts the device set empty, so a new instance never has a null collection.
            ESP32Devices = new HashSet<ESP32Device>();
        }

        public int ID { get; set; }
        public string Gtname { get; set; }
        public string Name { get; set; }
        public string Surname { get; set; }
        public string Address { get; set; }
        public string AddressOptional { get; set; }

        public string City { get; set; }
        public int? ProvinceStateID { get; set; }

        public ProvinceState ProvinceState { get; set; }

        public string Postcode { get; set; }

        public decimal Price { get; set; }
        public string MerchantID { get; set; }
        public string HashKey { get; set; }

        /// <summary>
        /// Left out of JSON, since each device points back to its church and serializing both sides
        /// would loop.
        /// </summary>
        [JsonIgnore]
        public ICollection<ESP32Device> ESP32Devices { get; set; }
    }
}
