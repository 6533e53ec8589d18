/*
 * SQLite row for a church kept locally: an auto-incremented local key, the church's own ID in
 * ChurchID, names and merchant credentials.
 */
using SQLite;

namespace Garbetec.Models
{
    public class ChurchLocal
    {
        [PrimaryKey, AutoIncrement]
        public int ID { get; set; }
        public int ChurchID { get; set; }
        public string Gtname { get; set; }
        public string Name { get; set; }
        public string Surname { get; set; }
        public string MerchantID { get; set; }
        public string HashKey { get; set; }
    }
}
