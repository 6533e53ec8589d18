/*
 * A Grid subclass whose constructor does nothing, so it behaves as a plain Grid.
 */
using Xamarin.Forms;

namespace Garbetec.Utilities
{
    public class KeyboardView : Grid
    {
        public KeyboardView()
        {
            
        }
    }
}
