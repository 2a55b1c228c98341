/*
 * A Xamarin.Forms ViewCell subclass whose empty constructor adds no behavior.
 */
using Xamarin.Forms;
namespace MobileTAv4.Views
{
    public class NoTappedColorViewCell:ViewCell
    {
        public NoTappedColorViewCell()
        {
        }
    }
}
