using System;
using Garbetec.Languages;
using Multilingual;
using Xamarin.Forms.Xaml;

namespace Garbetec.Helpers
{
    /// <summary>
    /// {translator:Translate CurrentCulture=Key} gives the text of Key in Languages/AppResources
    /// for the phone's culture.
    /// </summary>
    public class TranslateExtension : IMarkupExtension
    {
        public string CurrentCulture { get; set; }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            return AppResources.ResourceManager.GetString(CurrentCulture, MultilingualCore.Current.CurrentCultureInfo);
        }
    }
}
