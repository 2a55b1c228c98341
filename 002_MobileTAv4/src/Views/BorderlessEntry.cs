/*
 * Declares an empty subclass of the Xamarin.Forms Entry, adding no members of its own.
 */
using Xamarin.Forms;
using MobileTAv4;


namespace MobileTAv4.Views
{
    public class BorderlessEntry : Entry { }
}
