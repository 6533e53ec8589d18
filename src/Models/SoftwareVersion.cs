/*
 * Carries a version number as an int alongside its ID.
 */
using Newtonsoft.Json;

namespace Garbetec.Models
{
    public class SoftwareVersion
    {
        public int ID { get; set; }
        public int versionNumber { get; set; }
    }
}
