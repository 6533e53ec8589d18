/*
 * SQLite row for the local user profile; SignupViewModel always writes and reads it under ID 1.
 */
using SQLite;

namespace Garbetec.Models
{
    public class UserProfileLocal
    {
        [PrimaryKey, AutoIncrement]
        public int ID { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Email { get; set; }
        public string Password { get; set; }        
        public string ConfirmPassword { get; set; }
    }
}
