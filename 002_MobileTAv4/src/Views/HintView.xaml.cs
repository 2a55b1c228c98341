/*
 * Builds a legend-style hint panel. Its grid is filled in code with one colored square and one
 * bold label per hint entry, and the view binds to itself so the markup can follow its state. The
 * options object picks the grid layout: a two-column list, or four columns holding two entries per
 * row when the size is Big. The options setter also turns the chosen corner and opacity into
 * HintLayoutBound and HintOpacity. Visibility starts off and is flipped by ToggleHintVisible,
 * which HintCommand wraps for binding, while Cleanup drops the grid reference and the options.
 */
using MobileTAv4.Models;
using System.Collections.Generic;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileTAv4.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HintView : ContentView
    {
        /// <summary>
        /// Starts at the top-left value, but the options setter replaces it as soon as any
        /// constructor assigns options.
        /// </summary>
        private Rectangle _HintLayoutBound = new Rectangle(new Point(0, 0), new Size(-1, -1));
        private double _HintOpacity = 1;
        private HintOption _hintOptions;
        private double _GridHeight;
        private bool _ShowHint;
        /// <summary>
        /// Reference to the markup grid named hintGrid, kept so AddHints can add rows, columns and
        /// children from code.
        /// </summary>
        private Grid Grid;

        public HintView()
        {
            InitializeComponent();

            // Only valid after InitializeComponent, since hintGrid is created by it.
            this.Grid = hintGrid;
            // Defaults used when no options are passed: top-right corner, small two-column layout,
            // fully opaque.
            this.HintOptions = new HintOption() { Position = HintPosition.TopRight, Size = HintSize.Small, Opacity = 1 };
            this.ShowHint = false;
            // Making the view its own context lets the markup bind to ShowHint, HintLayoutBound,
            // HintOpacity and GridHeight, each of which raises a change notification when set.
            this.BindingContext = this;
        }

        public HintView(List<HintData> hintList)
        {
            InitializeComponent();

            this.Grid = hintGrid;
            this.HintOptions = new HintOption() { Position = HintPosition.TopRight, Size = HintSize.Small, Opacity = 1 };
            // Options are assigned first because AddHints reads HintOptions.Size to choose the
            // layout.
            this.AddHints(hintList);
            this.ShowHint = false;
            this.BindingContext = this;
        }

        public HintView(List<HintData> hintList, HintOption options)
        {
            InitializeComponent();

            this.Grid = hintGrid;
            this.HintOptions = options;
            this.AddHints(hintList);
            this.ShowHint = false;
            this.BindingContext = this;
        }

        public HintOption HintOptions
        {
            get
            {
                return this._hintOptions;
            }
            set
            {
                this._hintOptions = value;

                // With null options the setter only notifies, so HintLayoutBound and HintOpacity
                // keep their previous values; Cleanup goes through this path.
                if (_hintOptions == null)
                {
                    OnPropertyChanged();
                    return;
                }

                // Each corner maps to a rectangle whose X is 0 for left and 1 for right and whose
                // Y is 0 for top and 1 for bottom, with size -1 by -1 in every case. For example
                // BottomLeft gives point (0, 1), and any value other than the first three falls
                // through to (1, 1).
                if (_hintOptions.Position == HintPosition.TopLeft)
                {
                    this.HintLayoutBound = new Rectangle(new Point(0, 0), new Size(-1, -1));
                }
                else if (_hintOptions.Position == HintPosition.TopRight)
                {
                    this.HintLayoutBound = new Rectangle(new Point(1, 0), new Size(-1, -1));
                }
                else if (_hintOptions.Position == HintPosition.BottomLeft)
                {
                    this.HintLayoutBound = new Rectangle(new Point(0, 1), new Size(-1, -1));
                }
                else
                {
                    this.HintLayoutBound = new Rectangle(new Point(1, 1), new Size(-1, -1));
                }
                // Copied into its own property so the markup can bind to a plain double.
                this.HintOpacity = _hintOptions.Opacity;
                OnPropertyChanged();
            }
        }

        public double GridHeight
        {
            get
            {
                return this._GridHeight;
            }
            set
            {
                this._GridHeight = value;
                OnPropertyChanged();
            }
        }

        public bool ShowHint
        {
            get
            {
                return this._ShowHint;
            }

            set
            {
                this._ShowHint = value;
                OnPropertyChanged();
            }
        }

        public Rectangle HintLayoutBound
        {
            get { return _HintLayoutBound; }
            set
            {
                _HintLayoutBound = value;
                OnPropertyChanged();
            }
        }

        public double HintOpacity
        {
            get
            {
                return this._HintOpacity;
            }
            set
            {
                _HintOpacity = value;
                OnPropertyChanged();
            }
        }

        public ICommand HintCommand
        {
            get
            {
                // A new Command is built on each read, and each one only toggles visibility.
                return new Command(() =>
                {
                    ToggleHintVisible();
                });
            }
        }

        public void ToggleHintVisible()
        {
            this.ShowHint = !this.ShowHint;
        }

        private void AddHints(List<HintData> hintList)
        {
            // Big layout: two swatch/label pairs side by side, swatch columns sized to content and
            // label columns sharing the remaining width.
            if (this.HintOptions.Size == HintSize.Big)
            {
                Grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                Grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                Grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                Grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

                int rowPlus = 1;
                int rowCounter = 0;
                foreach (HintData data in hintList)
                {

                    // rowPlus counts entries from 1, so each odd entry opens a new auto-height row
                    // and fills columns 0 and 1, and the even entry after it shares that row in
                    // columns 2 and 3. Five entries give three rows, the last with only the left
                    // pair filled.
                    if ((rowPlus % 2) == 1)
                    {
                        Grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                        rowCounter++;

                        // A transparent color means no swatch, but the label is still added so the
                        // text stays in its column.
                        if (data.Color != Color.Transparent)
                        {
                            Grid.Children.Add(new Frame { WidthRequest = 20, HeightRequest = 20, BackgroundColor = data.Color, HasShadow = false, CornerRadius = 0f, Padding = new Thickness(0), VerticalOptions = LayoutOptions.Center }, 0, rowCounter);
                        }

                        Grid.Children.Add(new Label { Text = data.Detail, VerticalOptions = LayoutOptions.CenterAndExpand, VerticalTextAlignment = TextAlignment.Center, FontSize = 18, FontAttributes = FontAttributes.Bold, LineBreakMode = LineBreakMode.WordWrap }, 1, rowCounter);
                    }
                    else
                    {
                        if (data.Color != Color.Transparent)
                        {
                            Grid.Children.Add(new Frame { WidthRequest = 20, HeightRequest = 20, BackgroundColor = data.Color, HasShadow = false, CornerRadius = 0f, Padding = new Thickness(0), VerticalOptions = LayoutOptions.Center }, 2, rowCounter);
                        }

                        Grid.Children.Add(new Label { Text = data.Detail, VerticalOptions = LayoutOptions.CenterAndExpand, VerticalTextAlignment = TextAlignment.Center, FontSize = 18, FontAttributes = FontAttributes.Bold, LineBreakMode = LineBreakMode.WordWrap }, 3, rowCounter);
                    }
                    rowPlus++;
                }
            }
            else
            {
                // Small layout: one row per entry, and rowCounter advances after each entry, so
                // the first entry lands in row 0.
                int rowCounter = 0;
                Grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                Grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                foreach (HintData data in hintList)
                {
                    Grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                    if (data.Color != Color.Transparent)
                    {
                        Grid.Children.Add(new Frame { WidthRequest = 20, HeightRequest = 20, BackgroundColor = data.Color, HasShadow = false, CornerRadius = 0f, Padding = new Thickness(0), VerticalOptions = LayoutOptions.Center }, 0, rowCounter);
                    }

                    Grid.Children.Add(new Label { Text = data.Detail, VerticalOptions = LayoutOptions.CenterAndExpand, VerticalTextAlignment = TextAlignment.Center, FontSize = 18, FontAttributes = FontAttributes.Bold, LineBreakMode = LineBreakMode.WordWrap }, 1, rowCounter);

                    rowCounter++;
                }
            }
        }

        /// <summary>
        /// After this, AddHints would have no grid to fill, and setting HintOptions to null takes
        /// the setter's early return while still raising its notification.
        /// </summary>
        public void Cleanup()
        {
            this.Grid = null;
            this.HintOptions = null;
        }
    }
}
