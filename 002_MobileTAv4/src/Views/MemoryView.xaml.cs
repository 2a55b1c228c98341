/*
 * Shows a memory snapshot from the platform memory service in six labels. It redraws when created,
 * on a refresh click and after a forced garbage collection. Each redraw first blanks the labels
 * and sets them black, so a missing service or null info leaves them empty.
 */
using MobileTAv4.Helpers;
using MobileTAv4.Services;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileTAv4.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MemoryView : ContentView
    {
        /// <summary>
        /// Fetched once from DependencyService; it can be null when no implementation is
        /// registered, which RefreshScreen tolerates.
        /// </summary>
        readonly IMemoryService memory;

        public MemoryView()
        {
            this.InitializeComponent();
            memory = DependencyService.Get<IMemoryService>();
            RefreshScreen();
        }

        protected void HandleClicked(object sender, EventArgs e)
        {
            RefreshScreen();
        }

        void CleanClicked(object sender, EventArgs e)
        {
            // Forcing a collection before the redraw lets the figures show memory after
            // reclaimable objects are collected.
            GC.Collect();
            RefreshScreen();
        }

        void RefreshScreen()
        {
            UsedMemory.Text = ""; UsedMemory.TextColor = Color.Black;
            FreeMemory.Text = ""; FreeMemory.TextColor = Color.Black;
            HeapMemory.Text = ""; HeapMemory.TextColor = Color.Black;
            MaxMemory.Text = ""; MaxMemory.TextColor = Color.Black;
            HeapUsage.Text = ""; HeapUsage.TextColor = Color.Black;
            TotalUsage.Text = ""; TotalUsage.TextColor = Color.Black;

            if (memory != null)
            {
                MemoryInfo info = memory.GetInfo();
                if (info != null)
                {
                    UsedMemory.Text = String.Format("{0:N}({1} MB)", info.UsedMemory, info.UsedMemory.ToSizeString(SizeExtension.SizeUnits.MB));
                    FreeMemory.Text = String.Format("{0:N}({1} MB)", info.FreeMemory, info.FreeMemory.ToSizeString(SizeExtension.SizeUnits.MB));
                    HeapMemory.Text = String.Format("{0:N}({1} MB)", info.TotalMemory, info.TotalMemory.ToSizeString(SizeExtension.SizeUnits.MB));
                    MaxMemory.Text = String.Format("{0:N}({1} MB)", info.MaxMemory, info.MaxMemory.ToSizeString(SizeExtension.SizeUnits.MB));
                    HeapUsage.Text = String.Format("{0:P}", info.HeapUsage());
                    // Passing true lets the call wait for a collection before measuring the
                    // managed heap, which is separate from the service's figures.
                    long cur = GC.GetTotalMemory(true);
                    TotalUsage.Text = String.Format("{0:N}({1} MB)", cur, cur.ToSizeString(SizeExtension.SizeUnits.MB));

                    // Red marks usage above 80 percent, for example a Usage() of 0.85; the other
                    // labels keep the black set by the reset.
                    if (info.Usage() > 0.8)
                    {
                        FreeMemory.TextColor = Color.Red; UsedMemory.TextColor = Color.Red; TotalUsage.TextColor = Color.Red;
                    }
                }
            }
        }
    }
}
