/*
 * SQLite row holding one stored security code under an auto-incremented key.
 */
using SQLite;

namespace Garbetec.Models
{
    public class SecurityCode
    {
        [PrimaryKey, AutoIncrement]
        public int ID { get; set; }
        public string SecurityCodeStored { get; set; }
    }
}
