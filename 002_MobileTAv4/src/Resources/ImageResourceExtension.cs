using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileTAv4.Resources
{
    /// <summary>
    /// {res:ImageResource Name}: an image embedded in this assembly under its resource name.
    /// </summary>
    [ContentProperty(nameof(Source))]
    public class ImageResourceExtension : IMarkupExtension
    {
        public string Source { get; set; }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            return Source == null ? null : ImageSource.FromResource(Source, typeof(ImageResourceExtension).Assembly);
        }
    }
}
