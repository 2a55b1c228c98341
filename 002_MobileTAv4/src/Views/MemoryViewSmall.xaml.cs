/*
 * Shows a one-line memory readout from a memory service obtained through DependencyService. The
 * readout is redrawn when the view is built, on a refresh click, and after a clean click that
 * forces a garbage collection first.
 */
using System;
using MobileTAv4.Helpers;
using MobileTAv4.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileTAv4.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MemoryViewSmall : ContentView
    {
        private readonly IMemoryService memory;

        public MemoryViewSmall()
        {
            InitializeComponent();

            memory = DependencyService.Get<IMemoryService>();

            RefreshScreen();
        }

        protected void HandleClicked(object sender, EventArgs e)
        {
            RefreshScreen();
        }

        private void CleanClicked(object sender, EventArgs e)
        {
            GC.Collect();
            RefreshScreen();
        }

        private void RefreshScreen()
        {
            // Reset first so that a missing service or null info leaves the label blank and black
            // instead of showing stale text or colour.
            UsedMemory.Text = "";
            UsedMemory.TextColor = Color.Black;

            if (memory != null)
            {
                var info = memory.GetInfo();

                if (info != null)
                {
                    UsedMemory.Text = $"{info.UsedMemory.ToSizeString(SizeExtension.SizeUnits.MB)} MB/ {info.TotalMemory.ToSizeString(SizeExtension.SizeUnits.MB)} MB ({info.HeapUsage():P})";

                    // Red marks usage above 0.8: 0.85 turns red, while exactly 0.8 stays black.
                    if (info.Usage() > 0.8)
                    {
                        UsedMemory.TextColor = Color.Red;
                    }
                }
            }
        }
    }
}
