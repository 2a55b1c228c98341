/*
 * Builds the approval list page. The constructor loads the XAML and makes a new ApprovalViewModel
 * the binding context. It then gives ApprovalView a row template built in code, whose controls
 * bind by property name to each list item. Each row is a 75-unit grid of three rows and five
 * columns, with a divider line below it. Through IMemoryCleaner, the page also exposes a cleanup
 * call that forces full garbage collections and logs the heap size.
 */
using System;
using System.Runtime;
using MobileTAv4.Services;
using MobileTAv4.Resources.Language;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileTAv4.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ApprovalPage : ContentPage, IMemoryCleaner
    {
        public ApprovalPage()
        {
            // This must run before ApprovalView is used, because the XAML-named elements are only
            // assigned during InitializeComponent.
            InitializeComponent();
            // One assignment stores the view model in _vm and also makes it the page's binding
            // context, so both refer to the same instance.
            BindingContext = _vm = new ViewModels.ApprovalViewModel();

            // The list calls this factory for each cell it creates, so every row gets its own
            // controls and no view is shared between rows.
            ApprovalView.ItemTemplate = new DataTemplate(() =>
            {

                // The columns hold, in order, the 48-unit face, an 18-unit coloured strip, name
                // and date (star), time (auto) and a 10-unit column. Three 25-unit rows with zero
                // spacing add up to the 75-unit HeightRequest.
                Grid grid = new Grid
                {
                    ColumnDefinitions =
                        {
                            new ColumnDefinition {Width = 48},
                            new ColumnDefinition {Width = 18},
                            new ColumnDefinition {Width = GridLength.Star},
                            new ColumnDefinition { Width = GridLength.Auto },
                            new ColumnDefinition {Width = 10},
                            
                        },
                    RowDefinitions =
                        {
                            new RowDefinition {Height = new GridLength(25)},
                            new RowDefinition {Height = new GridLength(25)},
                            new RowDefinition {Height = new GridLength(25)},

                        },
                    Padding = new Thickness(5,0,5,0),
                    RowSpacing = 0,
                    HeightRequest = 75
                };

                FFImageLoading.Forms.CachedImage faceImage = new FFImageLoading.Forms.CachedImage
                {
                    Aspect = Aspect.AspectFill,
                    Transformations = { new FFImageLoading.Transformations.CircleTransformation() },
                    WidthRequest = 48,
                    HeightRequest = 48,
                    VerticalOptions = LayoutOptions.Center
                };
                // The picture source comes from the item's getMemberFace, and the circle
                // transformation crops the loaded image to a round shape.
                faceImage.SetBinding(FFImageLoading.Forms.CachedImage.SourceProperty, new Binding() { Path = "getMemberFace", Mode = BindingMode.OneWay, UpdateSourceEventName = "BindingContextChanged" });

                StackLayout stackFaceImg = new StackLayout
                {
                    Children = {
                        faceImage
                    },
                    VerticalOptions = LayoutOptions.Center
                };
                grid.Children.Add(stackFaceImg, 0, 0);
                // Spanning all three rows keeps the face vertically centred against the whole cell
                // rather than the first row.
                Grid.SetRowSpan(stackFaceImg, 3);
                Grid.SetColumn(stackFaceImg, 0);

                StackLayout leaveTypeBooding = new StackLayout
                {
                    Padding = new Thickness(4,0,4,0),
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.Center
                };
                // BackgroundColorProperty here is the inherited VisualElement property, so it
                // applies to this StackLayout. The item's proceedStatus value has to be usable as
                // a Color for the strip to show.
                leaveTypeBooding.SetBinding(BackgroundColorProperty, new Binding("proceedStatus"));
                grid.Children.Add(leaveTypeBooding, 1, 0);
                Grid.SetRowSpan(leaveTypeBooding, 3);
                Grid.SetColumn(leaveTypeBooding, 1);


                grid.Children.Add(
                    new Label
                    {
                        FontSize = 13,
                        FontAttributes = FontAttributes.Bold,
                        TextColor = Color.Black,
                        HorizontalTextAlignment = TextAlignment.Start,
                        VerticalTextAlignment = TextAlignment.Center,
                    }, 2, 0);
                // Children[Count - 1] is the label added just above. This relies on Add appending,
                // so reordering the Add calls would bind the wrong view.
                grid.Children[grid.Children.Count - 1].SetBinding(Label.TextProperty, new Binding(nameof(ViewModels.ApprovalViewModel.TeamApprovalForShow.fullName)));
                // The name covers columns 2 and 3 of the first row, so it can use the space the
                // time takes in the bottom row.
                Grid.SetColumnSpan(grid.Children[grid.Children.Count - 1], 2);


                StackLayout stackLeaveStatus = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal
                };

                stackLeaveStatus.Children.Add(
                    new IconImage
                    {
                        IconColor = Color.Black,
                        IconSize= 15,
                        HorizontalOptions = LayoutOptions.End,
                        VerticalOptions = LayoutOptions.Center,
                        WidthRequest = 15,

                    });
                // The icon name is read from the item's icon property, and the leave type label
                // follows it in the same horizontal stack.
                stackLeaveStatus.Children[stackLeaveStatus.Children.Count - 1].SetBinding(IconImage.IconProperty, new Binding(nameof(ViewModels.ApprovalViewModel.TeamApprovalForShow.icon)));
                stackLeaveStatus.Children.Add(
                    new Label
                    {
                        FontSize = 13,
                        TextColor = Color.Black,
                        HorizontalTextAlignment = TextAlignment.Start,
                        VerticalTextAlignment = TextAlignment.Center,
                    });
                stackLeaveStatus.Children[stackLeaveStatus.Children.Count - 1].SetBinding(Label.TextProperty, new Binding(nameof(ViewModels.ApprovalViewModel.TeamApprovalForShow.leaveTypeName)));
                grid.Children.Add(stackLeaveStatus, 2, 1);
                // The status line covers columns 2 to 4 of the middle row.
                Grid.SetColumnSpan(stackLeaveStatus, 3);

                grid.Children.Add(
                    new Label
                    {
                        FontSize = 13,
                        TextColor = Color.Gray,
                        HorizontalTextAlignment = TextAlignment.Start,
                        VerticalTextAlignment = TextAlignment.Center,
                        LineBreakMode = LineBreakMode.TailTruncation,
                    }, 2, 2);
                // The date sits in column 2 of the bottom row and is truncated at the tail, so the
                // auto-width time column beside it keeps its full text.
                grid.Children[grid.Children.Count - 1].SetBinding(Label.TextProperty, new Binding("date"));

                grid.Children.Add(
                    new Label
                    {
                        FontSize = 13,
                        TextColor = Color.Gray,
                        HorizontalTextAlignment = TextAlignment.End,
                        VerticalTextAlignment = TextAlignment.Center,
                    }, 3, 2);
                grid.Children[grid.Children.Count - 1].SetBinding(Label.TextProperty, new Binding("time"));

                grid.Children.Add(new IconImage()
                {
                    Icon = "fa-angle-right",
                    IconSize=20,
                    HorizontalOptions = LayoutOptions.End,
                    VerticalOptions = LayoutOptions.Center,
                    WidthRequest = 30,
                    IconColor = new Color(0.09803921729326248, 0.4627451002597809, 0.8235294222831726)
                }, 4, 0);
                // The chevron spans all three rows so it stays centred vertically in the cell.
                Grid.SetRowSpan(grid.Children[grid.Children.Count - 1], 3);

                // The wrapper puts a divider below the grid, styled by the "gridLine" key from the
                // application resources. The lookup throws if that key is missing.
                StackLayout cellWrapper = new StackLayout
                {
                    Orientation = StackOrientation.Vertical,
                    Spacing = 0,
                    Margin = new Thickness(0),
                    Padding = new Thickness(0),
                    Children =
                    {
                        grid,
                        new StackLayout
                        {
                            Style = (Style)Application.Current.Resources["gridLine"],
                        }
                    },
                };

                return new ViewCell
                {
                    View = cellWrapper
                };
            });
        }

        // Private Methods

        #region IMemoryCleaner Impelementation

        /// <summary>
        /// Clean up the memory allocation 
        /// </summary>
        private void CleanUpMemory()
        {
            // The first collection queues unreachable finalizable objects. Waiting lets their
            // finalizers run, and the second collection reclaims what those finalizers released.
            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();
            GCSettings.LargeObjectHeapCompactionMode = GCLargeObjectHeapCompactionMode.Default;
            // GetTotalMemory(false) reads the heap size without starting another collection, and
            // the message is written under the "debug" category.
            System.Diagnostics.Debug.WriteLine($"{GetType().Name}: {GC.GetTotalMemory(false)} bytes", "debug");
        }

        // Public Methods
        void IMemoryCleaner.CleanupPage()
        {
            // Because this is an explicit interface implementation, callers can reach it only
            // through an IMemoryCleaner reference.
            this.CleanUpMemory();
        }
        #endregion
    }
}
