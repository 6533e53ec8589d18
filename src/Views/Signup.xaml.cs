using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Garbetec.ViewModels;

using Multilingual;

namespace Garbetec.Views 
{
    public partial class Signup
    {
    }
}
