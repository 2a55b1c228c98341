/*
 * Part of the Calendar view that holds its option enums and its size presets, and builds the row
 * template for the month-selection list. Each row binds its text and background to the list item,
 * and its font size to the calendar's own BindingContext.ControlSize. Colours and styles come from
 * FindTemplateResource, which looks in the view's resources first and then in the application's.
 */
using PanCardView.EventArgs;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;
using MobileTAv4.Resources;
using System.Runtime.CompilerServices;
using System;
using Plugin.Media.Abstractions;
using Plugin.Media;
using MobileTAv4.Helpers;

namespace MobileTAv4.Views
{
    public partial class Calendar : ContentView
    {
        public enum CalendarMode
        { 
            View,
            Navigate
        }

        public enum MonthPreload
        {
            Single,
            Double
        }

        public enum SlotIconType
        {
            SingleIcon,
            ShiftLine
        }

        /// <summary>
        /// Sizes of the calendar's parts: MediumSize is the property defaults, SmallSize is for
        /// low screens.
        /// </summary>
        public class CalendarControlSize
        {
            public int HeaderFontSize { get; set; } = 18;
            public int HeaderFrameSize { get; set; } = 40;
            public int ArrowSize { get; set; } = 20;
            public int DayOfWeekFontSize { get; set; } = 13;
            public int SlotDaySize { get; set; } = 14;
            public int SlotEventSize { get; set; } = 12;
            public int SlotEventRowHeight { get; set; } = 14;
            public int SelectMonthButtonWidth { get; set; } = 120;
            public int SelectMonthButtonHeight { get; set; } = 40;
            public int SelectMonthListHeader { get; set; } = 18;
            public int SelectMonthListFontSize { get; set; } = 16;
            public int SelectMonthListRowHeight { get; set; } = 40;

            public static CalendarControlSize MediumSize()
            {
                return new CalendarControlSize();
            }
            /// <summary>
            /// Every value here is smaller than the matching default. For example, HeaderFontSize
            /// drops from 18 to 15 and SelectMonthListRowHeight from 40 to 32.
            /// </summary>
            public static CalendarControlSize SmallSize()
            {
                return new CalendarControlSize
                {
                    HeaderFontSize = 15,
                    HeaderFrameSize = 32,
                    ArrowSize = 16,
                    DayOfWeekFontSize = 11,
                    SlotDaySize = 12,
                    SlotEventSize = 10,
                    SlotEventRowHeight = 12,
                    SelectMonthButtonWidth = 100,
                    SelectMonthButtonHeight = 32,
                    SelectMonthListHeader = 15,
                    SelectMonthListFontSize = 13,
                    SelectMonthListRowHeight = 32
                };
            }
        }

        /// <summary>
        /// The factory builds a fresh ViewCell for each row. Display and BackColor come from the
        /// item's binding context, but the font size is read from the Calendar's BindingContext.
        /// </summary>
        private DataTemplate CreateMonthListItemTemplate()
        {
            return new DataTemplate(() =>
            {
                var layout = new StackLayout
                {
                    Orientation = StackOrientation.Vertical,
                    Spacing = 0,
                    Margin = new Thickness(0)
                };
                layout.SetBinding(VisualElement.BackgroundColorProperty, "BackColor");
                // Filling both directions lets the bound background colour cover the whole row,
                // not just the label.
                layout.VerticalOptions = LayoutOptions.FillAndExpand;
                layout.HorizontalOptions = LayoutOptions.FillAndExpand;

                var label = new Label();
                label.SetBinding(Label.TextProperty, "Display");
                // With source set to this, the path resolves against the Calendar view, not the
                // list item. That object must expose ControlSize, so switching it to SmallSize
                // changes the row text from 16 to 13.
                label.SetBinding(Label.FontSizeProperty, new Binding("BindingContext.ControlSize.SelectMonthListFontSize", source: this));
                label.HorizontalOptions = LayoutOptions.Center;
                label.VerticalOptions = LayoutOptions.CenterAndExpand;
                label.VerticalTextAlignment = TextAlignment.Center;
                label.HorizontalTextAlignment = TextAlignment.Center;
                // The unboxing cast needs "pixelGray" to exist as a Color in the view's or
                // application's resources.
                label.TextColor = (Color)FindTemplateResource("pixelGray");
                layout.Children.Add(label);

                // The separator is added after the label, so it sits at the bottom of each row.
                var line = new StackLayout
                {
                    Style = (Style)FindTemplateResource("gridLine")
                };
                layout.Children.Add(line);

                return new ViewCell { View = layout };
            });
        }

        /// <summary>
        /// The view's own dictionary is checked first, so a local key shadows an application-wide
        /// one. Null comes back when neither dictionary has the key.
        /// </summary>
        private object FindTemplateResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            if (Application.Current != null && Application.Current.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
                return value;
            return null;
        }
    }
}
