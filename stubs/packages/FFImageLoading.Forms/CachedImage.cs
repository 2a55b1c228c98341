// Stand-in for FFImageLoading.Forms.CachedImage (package Xamarin.FFImageLoading.Forms, not served here).
// It shows its Source as a plain Xamarin.Forms Image does; the transformations are kept but not applied.
using System.Collections.Generic;
using FFImageLoading.Work;
using Xamarin.Forms;

namespace FFImageLoading.Forms
{
    public class CachedImage : Image
    {
        public static readonly BindableProperty TransformationsProperty = BindableProperty.Create(
            nameof(Transformations), typeof(List<ITransformation>), typeof(CachedImage), null,
            defaultValueCreator: b => new List<ITransformation>());

        public List<ITransformation> Transformations
        {
            get => (List<ITransformation>)GetValue(TransformationsProperty);
            set => SetValue(TransformationsProperty, value);
        }
    }
}
