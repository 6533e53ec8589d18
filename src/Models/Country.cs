/*
 * Country with code and name; its ProvinceStates set starts empty and is excluded from JSON, so
 * only the country's own fields are serialized.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Garbetec.Models
{
    public class Country
    {
        public Country()
        {
            ProvinceStates = new HashSet<ProvinceState>();
        }

        public int ID { get; set; }
        public string Code { get; set; }
        public string Name { get; set; }

        [JsonIgnore]
        public ICollection<ProvinceState> ProvinceStates { get; set; }
    }
}
