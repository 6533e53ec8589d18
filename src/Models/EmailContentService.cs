/*
 * Plain holder for one email: a name, an address, a subject and the message body.
 */
namespace Garbetec.Models
{
    public class EmailContentService
    {
        public string Name { get; set; }
        public string Email { get; set; }
        public string Subject { get; set; }
        public string EmailContent { get; set; }
    }
}
