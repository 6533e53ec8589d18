/*
 * One ESP32 device with its type, name, SerieNumber, software upload date, force-update flag and
 * candle-light count; ChurchID is 64-bit while Church.ID is int.
 */
using System;
using Xamarin.Forms.Internals;

namespace Garbetec.Models
{
    public class ESP32Device
    {
        public int ID { get; set; }
        public string Type { get; set; }
        public string Name { get; set; }
        public bool ForceUpdate { get; set; }
        public string SerieNumber { get; set; }
        public DateTime SoftwareUploadDate { get; set; }
        public Int64 ChurchID { get; set; }
        public Church Church { get; set; }
        public int CountCandleLight { get; set; }
    }
}
