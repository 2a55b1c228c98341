/*
 * Code-behind for a page whose view model is created once in the constructor and kept in _vm, so
 * the tap handler can read manager-name values from the same object the XAML binds to. The handler
 * aey swaps the manager text between a full and a single name, using the caret icon's glyph name
 * as its only toggle state. Two factories build list-item templates in code, one colouring a label
 * from its item and one stacking four shift lines. CleanupPage, required by IMemoryCleaner, only
 * forces a garbage collection.
 */
using System;
using Xamarin.Forms;
using System.IO.Compression;
using MobileTAv4.Helpers;
using Xamarin.Forms.Xaml;
using SkiaSharp;
using MobileTAv4.Services;
using FFImageLoading.Forms;
using FFImageLoading.Transformations;
using MobileTAv4.ViewModels;

namespace MobileTAv4.Views
{
    public partial class AOTTakeLeavePage: ContentPage, IMemoryCleaner {
        AOTTakeLeavePageViewModel _vm;

        public AOTTakeLeavePage()
        {
            InitializeComponent();
            // The same instance serves as binding context and as _vm, so values shown through
            // bindings and values read in aey come from one view model.
            BindingContext = _vm = new AOTTakeLeavePageViewModel();
        }

        /// <summary>
        /// Nothing happens while icnManager is hidden or when its icon is neither caret name;
        /// starting from "fa-caret-down", one tap shows AllManagerName and flips to "fa-caret-up",
        /// and the next tap restores ManagerName.
        /// </summary>
        void aey(object s, System.EventArgs e) {
            if (icnManager.IsVisible) {
                if (icnManager.Icon == "fa-caret-down") {
                    txtManagerName.Text = _vm.AllManagerName;
                    icnManager.Icon = "fa-caret-up";
                } else if (icnManager.Icon == "fa-caret-up") {
                    txtManagerName.Text = _vm.ManagerName;
                    icnManager.Icon = "fa-caret-down";
                }
            }


        }

        /// <summary>
        /// Each item must expose Text and Color; both bindings use these property names as plain
        /// strings.
        /// </summary>
        DataTemplate CreateColoredTextTemplate() {
            return new DataTemplate(() => {
                var label = new Label {
                    VerticalTextAlignment = TextAlignment.Start,
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };
                label.SetBinding(Label.TextProperty, "Text");
                label.SetBinding(Label.TextColorProperty, "Color");
                return label;
            });
        }

        /// <summary>
        /// Four auto-height rows in one star column hold, top to bottom, ShiftDetail in black and
        /// then the waiting, approved and remaining-quota texts in gray.
        /// </summary>
        DataTemplate CreateShiftDetailTemplate() {
            return new DataTemplate(() => {
                var grid = new Grid {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    RowSpacing = 5
                };
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

                var lbShiftDetail = new Label {
                    TextColor = Color.Black,
                    VerticalTextAlignment = TextAlignment.Start
                };
                lbShiftDetail.SetBinding(Label.TextProperty, "ShiftDetail");
                Grid.SetRow(lbShiftDetail, 0);
                Grid.SetColumn(lbShiftDetail, 0);
                grid.Children.Add(lbShiftDetail);

                var lbWaitRequest = new Label {
                    TextColor = Color.Gray,
                    VerticalTextAlignment = TextAlignment.Start
                };
                lbWaitRequest.SetBinding(Label.TextProperty, "WaitRequestText");
                Grid.SetRow(lbWaitRequest, 1);
                Grid.SetColumn(lbWaitRequest, 0);
                grid.Children.Add(lbWaitRequest);

                var lbApprovedRequest = new Label {
                    TextColor = Color.Gray,
                    VerticalTextAlignment = TextAlignment.Start
                };
                lbApprovedRequest.SetBinding(Label.TextProperty, "ApprovedRequestText");
                Grid.SetRow(lbApprovedRequest, 2);
                Grid.SetColumn(lbApprovedRequest, 0);
                grid.Children.Add(lbApprovedRequest);

                var lbRemainQuota = new Label {
                    TextColor = Color.Gray,
                    VerticalTextAlignment = TextAlignment.Start
                };
                lbRemainQuota.SetBinding(Label.TextProperty, "RemainQuotaText");
                Grid.SetRow(lbRemainQuota, 3);
                Grid.SetColumn(lbRemainQuota, 0);
                grid.Children.Add(lbRemainQuota);

                return grid;
            });
        }

        /// <summary>
        /// Only forces a collection; it releases no bindings, handlers or the view model.
        /// </summary>
        public void CleanupPage()
        {
            System.GC.Collect();
        }
    }

}
