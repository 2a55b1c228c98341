using MobileTAv4.API;
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace MobileTAv4.ViewModels
{
    /// <summary>
    /// The older calendar page's view model: the same calendar as CalendarPage2ViewModel, plus a
    /// start that reloads the given days first.
    /// </summary>
    public class CalendarPageViewModel : CalendarPage2ViewModel
    {
        public CalendarPageViewModel(INavigation nav) : base(nav)
        {
        }

        public CalendarPageViewModel(INavigation nav, TeamMemberData teamMember) : base(nav, teamMember)
        {
        }

        public CalendarPageViewModel(INavigation nav, List<DateTime> needRefreshDates) : base(nav)
        {
            RefreshDatesAsync(needRefreshDates);
        }

        private async void RefreshDatesAsync(List<DateTime> needRefreshDates)
        {
            if (needRefreshDates == null)
                return;
            foreach (var date in needRefreshDates)
            {
                await RefreshCalendar(date.Date);
            }
        }
    }
}
