/*
 * Xamarin.Forms ListView subclass with only an empty constructor, so it behaves as a plain
 * ListView.
 */
using System.Diagnostics.CodeAnalysis;
using CloudTAAPIv4.Models;
using MobileTAv4.Models;
using MobileTAv4.Resources;
using Xamarin.Forms;

namespace MobileTAv4.Helpers
{
    public class DraggableListView : ListView
    {
        public DraggableListView()
        {
        }
    }
}
