/*
 * Builds a fixed set of overtime usage figures in the constructor (five weekly ranges and two
 * monthly ranges), turns each one into a bar-ready binding object, and exposes them as two
 * observable collections with the page itself as the binding context. The conversion works out
 * each bar as a percentage of the total minutes, clamps the combined estimate, builds an
 * "estimated / total" time text, and picks red or yellow depending on whether estimated plus new
 * minutes reach the total. The constructor runs in order: the view is built first, then the data
 * and collections, and the binding context is set last.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using CloudTAAPIv4.Models;
using MobileTAv4.Helpers;
using MobileTAv4.Models;
using MobileTAv4.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileTAv4.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BulletGraph : ContentPage
    {
        /// <summary>
        /// The setter raises change notification only when the whole collection is replaced; adding
        /// or removing items is signalled by the ObservableCollection itself.
        /// </summary>
        public ObservableCollection<OvertimeEstimateBindingDTO> EstimatedWeekly
        {
            get => _EstimatedWeekly;
            set
            {
                _EstimatedWeekly = value;
                OnPropertyChanged("EstimatedWeekly");
            }
        }
        private ObservableCollection<OvertimeEstimateBindingDTO> _EstimatedWeekly;

        public ObservableCollection<OvertimeEstimateBindingDTO> EstimatedMonthly
        {
            get => _EstimatedMonthly;
            set
            {
                _EstimatedMonthly = value;
                OnPropertyChanged("EstimatedMonthly");
            }
        }
        private ObservableCollection<OvertimeEstimateBindingDTO> _EstimatedMonthly;

        public BulletGraph()
        {
            InitializeComponent();
            // The usage figures are built inline here, and overtimeEstimateds is left null because
            // only the weekly and monthly detail lists are read below.
            OvertimeEstimedUsageDTO overtimeEstimedUsageDTO = new OvertimeEstimedUsageDTO()
            {
                overtimeEstimateds = null,
                estimedWeeklyDetails = new List<OvertimeEstimatedUsageDetail>
                {
                    new OvertimeEstimatedUsageDetail()
                    {
                        fromDate = new DateTime(2021, 10, 31),
                        toDate = new DateTime(2021, 11, 6),
                        currentUsagedMinutes = 810, //- 13.5 hour
                        estimatedUsagedMinutes = 840, //- 14 hour
                        newEstimatedUsagedMinutes = 0,
                        availableMinutes = 1320, //- 22 hour
                        totalMinutes = 2160, //- 36 hour
                    },
                    new OvertimeEstimatedUsageDetail()
                    {
                        fromDate = new DateTime(2021, 11, 7),
                        toDate = new DateTime(2021, 11, 13),
                        currentUsagedMinutes = 360, //- 6 hour
                        estimatedUsagedMinutes = 360, //- 6 hour
                        newEstimatedUsagedMinutes = 240, //- 4 hours
                        availableMinutes = 1800, //- 30 hours
                        totalMinutes = 2160, //- 36 hour
                    },
                    new OvertimeEstimatedUsageDetail()
                    {
                        fromDate = new DateTime(2021, 11, 14),
                        toDate = new DateTime(2021, 11, 20),
                        currentUsagedMinutes = 0, //- 0 hour
                        estimatedUsagedMinutes = 0, //- 0 hour
                        newEstimatedUsagedMinutes = 180, //- 3 hours
                        availableMinutes = 2160, //- 36 hours
                        totalMinutes = 2160, //- 36 hour
                    },
                    new OvertimeEstimatedUsageDetail()
                    {
                        fromDate = new DateTime(2021, 11, 21),
                        toDate = new DateTime(2021, 11, 27),
                        currentUsagedMinutes = 0, //- 0 hour
                        estimatedUsagedMinutes = 0, //- 0 hour
                        newEstimatedUsagedMinutes = 0,
                        availableMinutes = 2160, //- 36 hours
                        totalMinutes = 2160, //- 36 hour
                    },
                    new OvertimeEstimatedUsageDetail()
                    {
                        fromDate = new DateTime(2021, 11, 28),
                        toDate = new DateTime(2021, 12, 4),
                        currentUsagedMinutes = 1260, //- 21 hour
                        estimatedUsagedMinutes = 1395, //- 23 hour 15 min
                        newEstimatedUsagedMinutes = 0,
                        availableMinutes = 765, // - 12 hours 45 min;
                        totalMinutes = 2160, //- 36 hour
                    },
                },
                estimedMonthlyDetails = new List<OvertimeEstimatedUsageDetail>
                {
                    new OvertimeEstimatedUsageDetail()
                    {
                        fromDate = new DateTime(2021, 10, 01),
                        toDate = new DateTime(2021, 10, 31),
                        currentUsagedMinutes = 6480, //- 108 hour
                        estimatedUsagedMinutes = 6622, //- 110 hour 22 min
                        newEstimatedUsagedMinutes = 0,
                        availableMinutes = 2018, //- 33 hour 38 min
                        totalMinutes = 8640, //- 144 hour
                    },
                    new OvertimeEstimatedUsageDetail()
                    {
                        fromDate = new DateTime(2021, 11, 01),
                        toDate = new DateTime(2021, 11, 30),
                        currentUsagedMinutes = 1500, //- 25 hour
                        estimatedUsagedMinutes = 1560, //- 26 hour
                        newEstimatedUsagedMinutes = 420, //- 7 hours
                        availableMinutes = 7080, //- 118 hours
                        totalMinutes = 8640, //- 144 hour
                    },
                }
            };

            // Each detail maps to exactly one binding object, keeping list order. Select is lazy,
            // but the ObservableCollection constructor enumerates it at once, so every conversion
            // runs here.
            EstimatedWeekly = new ObservableCollection<OvertimeEstimateBindingDTO>(overtimeEstimedUsageDTO.estimedWeeklyDetails.Select((x) =>
            {
                return EstimatedUsageDetailToBindingDTO(x);
            }));
            EstimatedMonthly = new ObservableCollection<OvertimeEstimateBindingDTO>(overtimeEstimedUsageDTO.estimedMonthlyDetails.Select((x) =>
            {
                return EstimatedUsageDetailToBindingDTO(x);
            }));

            // The binding context is set after both collections are filled, so bindings resolve
            // against complete data on first evaluation.
            BindingContext = this;
        }

        /// <summary>
        /// Turns one usage detail into the values a bar row shows: a date-range title, three
        /// percentages of totalMinutes, a time text and a highlight colour. Every percentage
        /// divides by totalMinutes, so the totals must be nonzero for finite results.
        /// </summary>
        private OvertimeEstimateBindingDTO EstimatedUsageDetailToBindingDTO(OvertimeEstimatedUsageDetail overtimeEstimedUsageDTO)
        {
            var result = new OvertimeEstimateBindingDTO();

            var fromDate = Utility.ToDateFormat(overtimeEstimedUsageDTO.fromDate, "");
            var toDate = Utility.ToDateFormat(overtimeEstimedUsageDTO.toDate, "");
            result.Description = string.Format("{0} - {1}", fromDate, toDate);
            // The value description is always empty; only Description and SubDescription carry
            // text.
            result.ValueDescription = string.Empty;

            // The multiplication is done in integers before the cast, and the division is done in
            // doubles. For example, 810 * 100 / 2160 gives 37.5.
            result.CurrentUsagePercent = (double)(overtimeEstimedUsageDTO.currentUsagedMinutes * 100) / (double)overtimeEstimedUsageDTO.totalMinutes;

            var estimatedUsagePercent = (double)(overtimeEstimedUsageDTO.estimatedUsagedMinutes * 100) / (double)overtimeEstimedUsageDTO.totalMinutes;
            // A zero or negative estimate is replaced by a tiny positive value, so the bound
            // percentage is never zero. In the third week, 0 minutes becomes 0.00001.
            if (estimatedUsagePercent <= 0)
            {
                estimatedUsagePercent = 0.00001;
            }
            result.EstimatedUsagePercent = estimatedUsagePercent;

            var combineEstimatedUsageMinutes = overtimeEstimedUsageDTO.estimatedUsagedMinutes + overtimeEstimedUsageDTO.newEstimatedUsagedMinutes;
            // The alert is raised when estimated plus new minutes reach or pass the total. For the
            // second month, 1560 + 420 = 1980 is below 8640, so the colour stays yellow.
            var overAlert = combineEstimatedUsageMinutes >= overtimeEstimedUsageDTO.totalMinutes;

            // Integer division and remainder split the minutes. For example, 1395 becomes 23 hours
            // and 15 minutes.
            var estHours = overtimeEstimedUsageDTO.estimatedUsagedMinutes / 60;
            var estMinutes = overtimeEstimedUsageDTO.estimatedUsagedMinutes % 60;
            var estComponent = new List<string>();

            // Parts that are zero are left out, so 840 minutes reads as 14 hours with no minutes
            // part.
            if (estHours > 0)
            {
                estComponent.Add($"{estHours} {AppResource.Hours}");
            }

            if (estMinutes > 0)
            {
                estComponent.Add($"{estMinutes} {AppResource.Minutes}");
            }

            // The same split is applied to the total. For example, 2160 becomes 36 hours with no
            // minutes, so only the hours part is added.
            var assignedHours = overtimeEstimedUsageDTO.totalMinutes / 60;
            var assignedMinutes = overtimeEstimedUsageDTO.totalMinutes % 60;
            var assignedComponent = new List<string>();

            if (assignedHours > 0)
            {
                assignedComponent.Add($"{assignedHours} {AppResource.Hours}");
            }

            if (assignedMinutes > 0)
            {
                assignedComponent.Add($"{assignedMinutes} {AppResource.Minutes}");
            }

            var components = new List<string>();

            // When both estimate parts are zero, as with an estimate of 0 minutes, the text falls
            // back to "0" followed by the hours label.
            if (estComponent.Count > 0)
            {
                components.Add($"{String.Join(" ", estComponent)}");
            }
            else
            {
                components.Add($"0 {AppResource.Hours}");
            }

            if (assignedComponent.Count > 0)
            {
                components.Add($"{String.Join(" ", assignedComponent)}");
            }
            else
            {
                components.Add($"0 {AppResource.Hours}");
            }

            // The list always holds exactly two entries, so the result is always "estimate /
            // total". For the last week this gives 23 hours 15 minutes / 36 hours, using the
            // localized labels.
            result.SubDescription = components.Count > 0 ? $"{String.Join(" / ", components)}" : string.Empty;

            // The bar that includes new minutes is capped at 105 and floored at 0.00001. For the
            // second week, (360 + 240) * 100 / 2160 is about 27.78. A combined 2400 of 2160
            // minutes would be 111.1 and is cut to 105.
            var newEstimatedUsagePercent = (double)(combineEstimatedUsageMinutes * 100) / (double)overtimeEstimedUsageDTO.totalMinutes;
            if (newEstimatedUsagePercent > 105)
            {
                newEstimatedUsagePercent = 105;
            }
            if (newEstimatedUsagePercent <= 0)
            {
                newEstimatedUsagePercent = 0.00001;
            }
            result.EstimatedUsageWithNewPercent = (double)newEstimatedUsagePercent;

            // The colour is looked up by key in the application's resources and cast to Color. It
            // is red when the alert is raised and yellow otherwise.
            result.NewEstimatedColor = overAlert ? (Color)Application.Current.Resources["pixelRed"] : (Color)Application.Current.Resources["pixelYellow"];

            return result;
        }
    }
}
