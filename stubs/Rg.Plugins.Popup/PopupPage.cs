// Stand-in for Rg.Plugins.Popup, which the package registry here does not serve: a page shown over
// the current page. The phone stand-in shows the open ones.
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Pages
{
    public class PopupPage : ContentPage
    {
    }
}
