/*
 * Keeps a wrap-around ring of month views in CalendarMonths filled with months next to the one
 * shown, and switches between the calendar cards and a month/year picker overlay. The update
 * methods wrap indices at either end of the ring and give each neighbour the first date of the
 * month next to its own neighbour, along with the cached contexts. VisibleSelectMonthViewAsync
 * blocks overlapping transitions with _onFadeView, prepares the picker on the main thread, runs
 * the fades, then restores the view order, centres both lists and raises ModeChanged.
 */
using System;
using System.Linq;
using MobileTAv4.Helpers;
using Xamarin.Forms;
using PanCardView;
using PanCardView.Enums;
using PanCardView.EventArgs;
using System.Threading.Tasks;
using System.Runtime.CompilerServices;

namespace MobileTAv4.Views
{
    public partial class Calendar : ContentView
    {
        /// <summary>
        /// Refills the slot two after currentIndex with the month after slot one. With 5 months and
        /// currentIndex 3, clampNext1 is 4 and clampNext2 wraps to 0. It reads slot one's current
        /// month, so slot one should already hold the right month.
        /// </summary>
        void UpdateNext2MonthData(int currentIndex)
        {

            var clampNext1 = currentIndex + 1;
            if (clampNext1 > CalendarMonths.Count - 1) { clampNext1 = 0; }
            var clampNext2 = clampNext1 + 1;
            if (clampNext2 > CalendarMonths.Count - 1) { clampNext2 = 0; }

            var current = CalendarMonths[clampNext1];
            var Next2 = CalendarMonths[clampNext2];

            var nextMonthFirstDate = current._MonthIndex.NextMonthFirstDateLoop();
            Next2.UpdateMonthIndex(nextMonthFirstDate, _contextCache.Values.ToList());

        }

        /// <summary>
        /// Slot currentIndex - 1 gets the month before the current one; index 0 wraps to the last
        /// slot.
        /// </summary>
        void UpdatePrevMonthData(int currentIndex)
        {
            var prev = currentIndex - 1;
            if (prev < 0) { prev = CalendarMonths.Count - 1; }

            var prev1 = CalendarMonths[prev];
            var prevMonthFirstDate = CalendarMonths[currentIndex]._MonthIndex.PrevMonthFirstDateLoop();
            prev1.UpdateMonthIndex(prevMonthFirstDate, _contextCache.Values.ToList());
        }
        /// <summary>
        /// Slot two before currentIndex is derived from slot one before it, so that slot should be
        /// refreshed first. With currentIndex 0 and 5 months, prev1 is 4 and prev2 is 3.
        /// </summary>
        void UpdatePrev2MonthData(int currentIndex)
        {
            var prev1 = currentIndex - 1;
            if (prev1 < 0) { prev1 = CalendarMonths.Count - 1; }

            var prev2 = prev1 - 1;
            if (prev2 < 0) { prev2 = CalendarMonths.Count - 1; }

            var Prev1 = CalendarMonths[prev1];
            var Prev2 = CalendarMonths[prev2];

            var prev1MonthFirstDate = Prev1._MonthIndex.PrevMonthFirstDateLoop();
            Prev2.UpdateMonthIndex(prev1MonthFirstDate, _contextCache.Values.ToList());
        }

        private async void VisibleSelectMonthViewAsync(bool visible , bool animation = true)
        {
            // Ignores calls while a transition is running, so fades never overlap.
            if (_onFadeView) { return; }
            // A length of 0 makes every FadeTo finish at once.
            var length = (uint)(animation && App.IsAnimationEnable ? 250 : 0);
            _onFadeView = true;
            // The picker is filled and made visible before the fade starts, so the fade-in can be
            // seen.
            Device.BeginInvokeOnMainThread(() =>
            {
                if (visible)
                {
                    if (_SelectedDate.HasValue)
                    {
                        NavigateDate = _SelectedDate.Value;
                    }
                    else
                    {
                        NavigateDate = _InitialDate;
                    }

                    // Either value can be null when no list entry matches; the SizeChanged
                    // handlers check for that.
                    MonthSelected = MonthList.FirstOrDefault(x => x.Value == NavigateDate.Month);
                    YearSelected = YearList.FirstOrDefault(x => x.Value == NavigateDate.Year);

                    grid.RaiseChild(navigationView);
                    navigationView.IsVisible = true;
                    cView.IsVisible = false;
                }
            });
            await ViewSelectMonthFadeShiftAsync(visible, length);

            Device.BeginInvokeOnMainThread(() =>
            {
                // Hiding waits until the fade-out has finished. Otherwise the picker would vanish
                // before it could be seen fading.
                if (!visible)
                {
                    navigationView.IsVisible = false;
                    cView.IsVisible = true;
                    grid.RaiseChild(cView);
                    grid.RaiseChild(navNext);
                    grid.RaiseChild(navPrev);
                }
                lstMonth.ScrollTo(MonthSelected, ScrollToPosition.Center, false);
                lstYear.ScrollTo(YearSelected, ScrollToPosition.Center, false);
                ModeChanged?.Invoke(this, visible ? CalendarMode.Navigate : CalendarMode.View);
                // The guard is released only after both main-thread steps have run.
                _onFadeView = false;
            });
        }

        /// <summary>
        /// Fades the calendar and the picker in opposite directions at the same time. Only the
        /// picker's fade is awaited.
        /// </summary>
        async Task ViewSelectMonthFadeShiftAsync(bool onselectMonth, uint length)
        {
            double opacityTo = onselectMonth ? 1 : 0;
            var easing = onselectMonth ? Easing.CubicOut : Easing.CubicIn;
            FadeCalendar(onselectMonth , length);
            await navigationView.FadeTo(opacityTo, length);
        }
        void FadeCalendar(bool onselectMonth, uint length)
        {
            double opacityTo = onselectMonth ? 0 : 1;
            var easing = onselectMonth ? Easing.CubicIn : Easing.CubicOut;
            navNext.FadeTo(opacityTo, length);
            navPrev.FadeTo(opacityTo, length);
            cView.FadeTo(opacityTo, length);
        }

        /// <summary>
        /// Keeps the selected year centred after the list is laid out again.
        /// </summary>
        private void LstYear_SizeChanged(object sender, EventArgs e)
        {
            if (YearSelected != null)
            {
                lstYear?.ScrollTo(YearSelected, ScrollToPosition.Center, false);
            }
        }

        private void LstMonth_SizeChanged(object sender, EventArgs e)
        {
            if (MonthSelected != null)
            {
                lstMonth?.ScrollTo(MonthSelected, ScrollToPosition.Center, false);
            }
        }
    }
}
