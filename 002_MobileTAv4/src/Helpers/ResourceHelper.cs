/*
 * Copies five font values from FontSelector and the assembly holding App into the current
 * application's shared resources, under fixed keys.
 */
using System.Reflection;
using System.Runtime.ExceptionServices;
using MobileTAv4.Views;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace MobileTAv4.Helpers
{
    public class ResourceHelper
    {
        public void UpdateFontResource()
        {
            ResourceDictionary resources = Application.Current?.Resources;
            // Returns without setting anything when there is no running application or it has no
            // resource dictionary.
            if (resources is null)
            {
                return;
            }

            resources["FontRegular"] = FontSelector.Regular;
            resources["FontBold"] = FontSelector.Bold;
            resources["FontItalic"] = FontSelector.Italic;
            resources["FontBoldNoHash"] = FontSelector.BoldNoHash;
            resources["FontBoldNoExt"] = FontSelector.BoldNoExt;

            resources["SVGAssembly"] = typeof(App).GetTypeInfo().Assembly;
        }
    }
}
