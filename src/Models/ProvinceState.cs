/*
 * Province or state with code and name, tied to its Country by CountryID and the Country
 * reference.
 */
namespace Garbetec.Models
{
    public class ProvinceState
    {
        public int ID { get; set; }
        public string Code { get; set; }
        public string Name { get; set; }
        public int CountryID { get; set; }
        public Country Country { get; set; }
    }
}
