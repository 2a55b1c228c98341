/*
 * Declares an empty subclass of the Xamarin.Forms Editor, adding no members of its own.
 */
using Xamarin.Forms;

namespace MobileTAv4.Views
{
    public class BorderlessEditor : Editor { }
}
