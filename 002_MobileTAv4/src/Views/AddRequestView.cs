using Xamarin.Forms;

namespace MobileTAv4.Views
{
    /// <summary>
    /// The overtime request that TimeEntryPage opens after a clock-out with overtime rounds.
    /// </summary>
    public class AddRequestView : ContentPage
    {
        public TimeRound requestData { get; set; }
    }
}
