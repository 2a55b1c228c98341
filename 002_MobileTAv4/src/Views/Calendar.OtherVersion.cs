/*
 * Calendar view that keeps a shared month index and the card view's selected item in step,
 * clearing any day selection whenever the user interacts with the cards.
 */
using MobileTAv4.Utils;
using PanCardView.EventArgs;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static CloudTAAPIv4.CloudTAObj;

namespace MobileTAv4.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Calendar : ContentView
    {
        public Calendar()
        {
            // Set before InitializeComponent, so it runs ahead of any XAML-declared controls.
            DayInfo.MonthIndex = CurrentMonth;
            InitializeComponent();
        }

        private void CView_UserInteracted(object sender, UserInteractedEventArgs e)
        {
            // Reads the month back from DayInfo and selects it in the card view, so both agree.
            this.CurrentMonth = this.DayInfo.MonthIndex;
            this.cView.SelectedItem = this.CurrentMonth;


            // After each interaction, no day stays selected and the empty placeholder is hidden.
            this.SelectedDay = null;
            this.empty.IsVisible = false;

            if (this.btnSwipeEnabled == false)
            {
                this.btnSwipeEnabled = true;
            }
        }
    }
}
