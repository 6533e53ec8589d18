/*
 * Carries one integer, exposed through a property named counter.
 */
namespace Garbetec.Models
{
    public class Counter
    {
        public int counter { get; set; }
    }
}
