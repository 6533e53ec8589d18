// Stand-in for the Multilingual plug-in, which the package registry here does not serve: it tells
// the app the phone's language, which on this machine is the process's UI culture.
using System.Globalization;

namespace Multilingual
{
    public class MultilingualCore
    {
        public static MultilingualCore Current { get; } = new MultilingualCore();

        public CultureInfo CurrentCultureInfo => CultureInfo.CurrentUICulture;
    }
}
