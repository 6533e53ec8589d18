/*
 * Empty IVisual type that views can name as their Visual so matching renderers are chosen.
 */
using Xamarin.Forms;

namespace Garbetec.GraphicDesign.CustomDesign
{
    public class CustomVisual : Xamarin.Forms.IVisual
    {
        public CustomVisual() { }
    }
}
