/*
 * Builds a bottom-sheet style action menu. SlideMenuItem is a tappable text entry whose bindable
 * Text, IsMenuVisible and IsMenuEnabled properties restyle its label and raise MenuPropertyChange.
 * SlideMenu stacks the visible entries from its Menus collection above a fixed close button, under
 * a title header. It rebuilds its row grid whenever the collection's ItemPropertyChanged fires or
 * the collection is replaced. Taps on the backdrop or the close button slide the panel away, and
 * OpenMenu and CloseMenu run one slide at a time, dropping calls made while it moves.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace MobileTAv4.Views
{
    public class SlideMenuItem : ContentView, IMenu
    {
        Label _label;
        /// <summary>
        /// True while the entry is disabled or hidden; OnTapped checks it before anything else.
        /// </summary>
        bool disableTap = false;
        /// <summary>
        /// Defaults to true; SlideMenu.UpdateMenus filters on this value, so a hidden entry takes
        /// no row and adds no height.
        /// </summary>
        public static readonly BindableProperty IsMenuVisibleProperty =
           BindableProperty.Create("IsMenuVisible", typeof(bool), typeof(SlideMenuItem), true, BindingMode.TwoWay,
               propertyChanged: (bindable, oldvalue, newvalue) =>
               {
                   // The value is parsed from its string form, so only a real bool updates the
                   // item; validateValue already rejects null.
                   if (newvalue != null && bool.TryParse(newvalue.ToString(), out var val))
                   {
                       ((SlideMenuItem)bindable)?.SetVisible(val);
                   }
               },
               validateValue: (bindable, value) => value != null);
        public bool IsMenuVisible
        {
            get { return (bool)GetValue(IsMenuVisibleProperty); }
            set { SetValue(IsMenuVisibleProperty, value); }
        }
        /// <summary>
        /// Defaults to true; changes go to SetEnable, which greys the text and blocks taps.
        /// </summary>
        public static readonly BindableProperty IsMenuEnabledProperty =
           BindableProperty.Create("IsMenuEnabled", typeof(bool), typeof(SlideMenuItem), true, BindingMode.TwoWay,
               propertyChanged: (bindable, oldvalue, newvalue) =>
               {
                   if (newvalue != null && bool.TryParse(newvalue.ToString(), out var val))
                   {
                       ((SlideMenuItem)bindable)?.SetEnable(val);
                   }
               },
               validateValue: (bindable, value) => value != null);
        public bool IsMenuEnabled
        {
            get { return (bool)GetValue(IsMenuEnabledProperty); }
            set { SetValue(IsMenuEnabledProperty, value); }
        }

        public static readonly BindableProperty TextProperty =
           BindableProperty.Create("Text", typeof(string), typeof(SlideMenuItem), string.Empty, BindingMode.TwoWay,
               propertyChanged: (bindable, oldvalue, newvalue) =>
               {
                   // Null, non-string and empty values all reach the label as string.Empty.
                   string val = (newvalue != null && newvalue is string && !string.IsNullOrEmpty((string)newvalue) ? (string)newvalue : string.Empty);
                   ((SlideMenuItem)bindable)?.SetText(val);
               },
               validateValue: (bindable, value) => value != null);
        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }
        /// <summary>
        /// Raised on an accepted tap, before Command runs.
        /// </summary>
        public event EventHandler<EventArgs> Tapped;
        /// <summary>
        /// Runs on tap after Tapped, and only when CanExecute allows it.
        /// </summary>
        public static readonly BindableProperty CommandProperty =
           BindableProperty.Create("Command", typeof(System.Windows.Input.ICommand), typeof(SlideMenuItem), null, BindingMode.TwoWay);
        public System.Windows.Input.ICommand Command
        {
            get { return (System.Windows.Input.ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }
        /// <summary>
        /// When this is null, OnTapped passes the tap's EventArgs as the command parameter instead.
        /// </summary>
        public static readonly BindableProperty CommandParameterProperty =
          BindableProperty.Create("CommandParameter", typeof(object), typeof(SlideMenuItem), null, BindingMode.TwoWay);
        public object CommandParameter
        {
            get { return GetValue(CommandParameterProperty); }
            set { SetValue(CommandParameterProperty, value); }
        }
        protected void OnTapped(object sender, EventArgs args)
        {
            // Set by both SetEnable and SetVisible; showing an entry again keeps a disabled entry's
            // taps ignored.
            if (disableTap) { return; }

            object cmdParameter = this.CommandParameter ?? args;
            // With no Command the check yields true, so Tapped still fires; when a Command's
            // CanExecute is false, neither Tapped nor Execute runs.
            if (Command?.CanExecute(cmdParameter) ?? true)
            {
                Tapped?.Invoke(this, args);
                Command?.Execute(cmdParameter);
            }
        }

        /// <summary>
        /// Raised at the end of each of SetText, SetEnable and SetVisible, whether or not the value
        /// differs from before.
        /// </summary>
        public event EventHandler MenuPropertyChange;
        public SlideMenuItem()
        {
            // One recognizer is shared by the view and its label, so a tap on the text also
            // reaches OnTapped.
            var tapGesture = new TapGestureRecognizer();
            tapGesture.Tapped += OnTapped;
            this.GestureRecognizers.Add(tapGesture);

            // Starts with the default empty Text; later text arrives through SetText.
            _label = new Label
            {
                Text = Text,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.FillAndExpand,
                VerticalTextAlignment = TextAlignment.Center,
                TextColor = Color.FromHex("#428DE1"),
                FontAttributes = FontAttributes.Bold,
                FontSize = 18,
                LineBreakMode = LineBreakMode.TailTruncation
            };
            _label.GestureRecognizers.Add(tapGesture);
            this.Content = _label;
        }
        public void SetText(string t)
        {
            _label.Text = t;
            MenuPropertyChange?.Invoke(this, EventArgs.Empty);
        }
        public void SetEnable(bool enable)
        {
            // Gray marks a disabled entry; the enabled blue matches the constructor's colour and
            // the close button.
            _label.TextColor = enable ? Color.FromHex("#428DE1") : Color.Gray;
            disableTap = !enable;
            MenuPropertyChange?.Invoke(this, EventArgs.Empty);
        }
        public void SetVisible(bool visible)
        {
            _label.IsVisible = visible;
            disableTap = !visible || !IsMenuEnabled;
            MenuPropertyChange?.Invoke(this, EventArgs.Empty);
        }
    }
    /// <summary>
    /// Children declared in markup go straight into Menus.
    /// </summary>
    [ContentProperty("Menus")]
    public class SlideMenu : ContentView
    {
        #region properties
        /// <summary>
        /// Swapping collections moves the ItemPropertyChanged subscription from the old collection
        /// to the new one and rebuilds the rows at once; null is rejected by validateValue.
        /// </summary>
        public static readonly BindableProperty MenusProperty =
            BindableProperty.Create("Menus", typeof(SlideMenuCollection), typeof(SlideMenu), null, BindingMode.TwoWay,
                propertyChanged: (bindable, oldvalue, newvalue) =>
                {
                    if (oldvalue != null) { ((SlideMenuCollection)oldvalue).ItemPropertyChanged -= ((SlideMenu)bindable).OnMenusChanged; }
                    if (newvalue != null) { ((SlideMenuCollection)newvalue).ItemPropertyChanged += ((SlideMenu)bindable).OnMenusChanged; }
                    if (newvalue != null) { ((SlideMenu)bindable).OnMenusChanged(bindable, EventArgs.Empty); }
                },
                validateValue: (bindable, value) => value != null,
                defaultValueCreator: (bindable) =>
                {
                    // Created on first read, which the constructor's UpdateMenus triggers, and
                    // subscribed here so the default collection is watched like an assigned one.
                    SlideMenuCollection collection = new SlideMenuCollection();
                    collection.ItemPropertyChanged += ((SlideMenu)bindable).OnMenusChanged;
                    return collection;
                });
        public SlideMenuCollection Menus
        {
            get { return (SlideMenuCollection)GetValue(MenusProperty); }
            set { SetValue(MenusProperty, value); }
        }
        /// <summary>
        /// Title and icon changes both rebuild the header through UpdateHeader.
        /// </summary>
        public static readonly BindableProperty MenuTitleProperty =
            BindableProperty.Create("MenuTitle", typeof(string), typeof(SlideMenu), string.Empty, BindingMode.TwoWay,
                propertyChanged: (bindable, oldvalue, newvalue) => { ((SlideMenu)bindable)?.UpdateHeader(); },
                validateValue: (bindable, value) => value != null);
        public string MenuTitle
        {
            get { return (string)GetValue(MenuTitleProperty); }
            set { SetValue(MenuTitleProperty, value); }
        }
        public static readonly BindableProperty MenuIconProperty =
            BindableProperty.Create("MenuIcon", typeof(string), typeof(SlideMenu), string.Empty, BindingMode.TwoWay,
                propertyChanged: (bindable, oldvalue, newvalue) => { ((SlideMenu)bindable)?.UpdateHeader(); },
                validateValue: (bindable, value) => value != null);
        public string MenuIcon
        {
            get { return (string)GetValue(MenuIconProperty); }
            set { SetValue(MenuIconProperty, value); }
        }

        #endregion
        #region fields
        Xamarin.Forms.Grid _contentGrid;
        StackLayout _slideLayout;
        StackLayout _headerLayout;
        StackLayout _menuLayout;
        Frame _menuFrame;
        Xamarin.Forms.Grid _menuGrid;
        IconImage _menuIcon;
        Label _menuTitle;
        private double _PageHeigth;
        #endregion
        /// <summary>
        /// Title set through MenuTitle, kept so it can be put back after OpenMenu shows a temporary
        /// header.
        /// </summary>
        string _catchTitle = string.Empty;
        public SlideMenu()
        {
            // Screen height in device-independent units, used as the downward offset that puts the
            // panel off screen; for example, 1920 px at scale 3 gives 640.
            _PageHeigth = App.Display.HeightPx / App.Display.Scale;

            // Full-size dimmed backdrop: row 0 takes the free space and row 1 sizes to the panel,
            // so the panel sits at the bottom.
            _contentGrid = new Xamarin.Forms.Grid
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.FromHex("#25000000"),
                Padding = 0,
                RowSpacing = 0,
                ColumnSpacing = 0,
                RowDefinitions = new RowDefinitionCollection
                {
                    new RowDefinition{ Height = Xamarin.Forms.GridLength.Star },
                    new RowDefinition{ Height = Xamarin.Forms.GridLength.Auto },
                },
                ColumnDefinitions = new ColumnDefinitionCollection() { new ColumnDefinition { Width = Xamarin.Forms.GridLength.Star } }
            };

            // One recognizer serves the backdrop, the close frame and its label; each tap toggles
            // visibility.
            var tapGestureRecognizer = new TapGestureRecognizer();
            tapGestureRecognizer.Tapped += ToggleMenuGesture_Tapped;

            _slideLayout = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Padding = 0,
                Spacing = 0,
                BackgroundColor = Color.Transparent
            };
            _headerLayout = new StackLayout
            {
                Padding = new Thickness(15, 12),
                Orientation = StackOrientation.Horizontal,
                BackgroundColor = Color.FromHex("#A9A9A9")
            };
            _menuIcon = new IconImage { Icon = "", VerticalOptions = LayoutOptions.Center, IconSize = 22, IconColor = Color.White };
            _headerLayout.Children.Add(_menuIcon);
            _menuTitle = new Label
            {
                Text = "",
                FontSize = 22,
                FontAttributes = FontAttributes.Bold,
                TextColor = Color.White,
                VerticalOptions = LayoutOptions.Center,
                LineBreakMode = LineBreakMode.TailTruncation,
            };
            _headerLayout.Children.Add(_menuTitle);
            _menuLayout = new StackLayout
            {
                Padding = new Thickness(15, 12),
                Spacing = 15,
                BackgroundColor = Color.FromHex("#ABA9A9A9")
            };
            // HeightRequest starts at 0 and is set by UpdateMenus from the number of visible
            // entries.
            _menuFrame = new Frame
            {
                CornerRadius = 10,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = 0,
                HeightRequest = 0,
                BackgroundColor = Color.White,
                HasShadow = false
            };
            // UpdateMenus builds the rows: entries go on even rows and 1-unit separators on odd
            // rows.
            _menuGrid = new Xamarin.Forms.Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Padding = 0,
                RowSpacing = 0,
                ColumnDefinitions = new ColumnDefinitionCollection() { new ColumnDefinition { Width = Xamarin.Forms.GridLength.Star } },
                RowDefinitions = new RowDefinitionCollection(),
            };
            _menuFrame.Content = _menuGrid;
            _menuLayout.Children.Add(_menuFrame);
            // Same 50-unit height as each entry row.
            var _closeFrame = new Frame
            {
                CornerRadius = 10,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = 0,
                HeightRequest = 50,
                BackgroundColor = Color.White,
                HasShadow = false,
                Content = new Label
                {
                    Text = MobileTAv4.Resources.AppResource.Close,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    HorizontalTextAlignment = TextAlignment.Center,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    VerticalTextAlignment = TextAlignment.Center,
                    TextColor = Color.FromHex("#428DE1"),
                    FontAttributes = FontAttributes.Bold,
                    FontSize = 18
                }
            };
            _closeFrame.GestureRecognizers.Add(tapGestureRecognizer);
            _closeFrame.Content.GestureRecognizers.Add(tapGestureRecognizer);
            _menuLayout.Children.Add(_closeFrame);
            _slideLayout.Children.Add(_headerLayout);
            // Separator strip between the header and the menu area.
            _slideLayout.Children.Add(new StackLayout { Padding = 0, Margin = 0, Spacing = 0, BackgroundColor = Color.FromHex("#EFEFEF") });
            _slideLayout.Children.Add(_menuLayout);
            // Column 0, row 1, the bottom Auto row.
            _contentGrid.Children.Add(_slideLayout, 0, 1);
            _contentGrid.GestureRecognizers.Add(tapGestureRecognizer);
            this.Content = _contentGrid;
            UpdateHeader();
            UpdateMenus();
            // IsVisible is true on a new view, so this passes CloseMenu's guard and slides the
            // panel down by the page height with no animation, leaving the menu closed.
            CloseMenu(false);
        }

        /// <summary>
        /// The icon is hidden when MenuIcon is empty, and the title is cached so a header passed to
        /// OpenMenu lasts only until the menu closes.
        /// </summary>
        void UpdateHeader()
        {
            _menuIcon.Icon = MenuIcon;
            _menuIcon.IsVisible = !string.IsNullOrEmpty(MenuIcon);
            _menuTitle.Text = MenuTitle;
            _catchTitle = MenuTitle;
        }
        /// <summary>
        /// Handles both the collection's ItemPropertyChanged and collection swaps; InvalidateLayout
        /// makes the view measure again with the new frame height.
        /// </summary>
        void OnMenusChanged(object sender, EventArgs args)
        {
            UpdateMenus();
            this.InvalidateLayout();
        }
        void UpdateMenus()
        {
            SlideMenuItem[] menus = Menus?.Where(x => x.IsMenuVisible).ToArray();
            int length = (menus != null ? menus.Length : 0);
            // Each entry takes 50 units, plus one 1-unit separator between neighbours: 3 entries
            // give 3*50 + 2 = 152, one gives 50, and none gives 0, which hides the frame.
            int count = length == 0 ? 0 : (length * 50 + (length - 1));
            _menuFrame.HeightRequest = count;
            _menuFrame.IsVisible = (count > 0);
            // With no visible entries only the frame is hidden; the grid is left as it is.
            if (length > 0)
            {
                // Cleared first so the rows and children from an earlier pass do not remain.
                _menuGrid.RowDefinitions.Clear();
                _menuGrid.Children.Clear();
                for (int index = 0; index < length; index++)
                {
                    // Every entry except the first gets a 1-unit separator row before it, so entry
                    // index i lands in row 2*i and its separator in row 2*i-1; index 2, for
                    // example, uses rows 3 and 4.
                    if (index != 0) { _menuGrid.RowDefinitions.Add(new RowDefinition { Height = 1 }); }
                    _menuGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
                    var menu = menus[index];
                    if (menu != null)
                    {
                        if (index != 0)
                        {
                            _menuGrid.Children.Add(new StackLayout { Padding = 0, Margin = 0, Spacing = 0, BackgroundColor = Color.FromHex("#EFEFEF") }, 0, 2 * index - 1);
                        }
                        _menuGrid.Children.Add(menu, 0, 2 * index);
                    }
                }
            }
        }
        void MenuItem_BindingContextChanged(object sender, EventArgs e)
        {
        }
        /// <summary>
        /// The view only takes taps while visible, so in practice this closes the menu.
        /// </summary>
        void ToggleMenuGesture_Tapped(object sender, EventArgs e)
        {
            ToggleSlide(!this.IsVisible);
        }
        /// <summary>
        /// Set for the length of one slide, so a second call cannot start while one runs.
        /// </summary>
        bool _onAnimated = false;
        async void ToggleSlide(bool showMenu, bool animation = true)
        {
            if (_onAnimated) { return; }
            // 250 ms, or 0 when the caller or the app turns animation off.
            var duration = (animation && App.IsAnimationEnable) ? 250 : 0;
            _onAnimated = true;
            if (showMenu)
            {
                // Shown before sliding up from the off-screen offset, so the motion can be seen.
                this.IsVisible = true;
                _slideLayout.IsVisible = true;
                await _slideLayout.TranslateTo(0, 0, (uint)duration, Easing.SinIn);
            }
            else
            {
                // Hidden only after the slide down ends; the cached title then replaces any header
                // passed to OpenMenu.
                await _slideLayout.TranslateTo(0, _PageHeigth, (uint)duration, Easing.SinIn);
                this.IsVisible = false;
                _slideLayout.IsVisible = false;
                _menuTitle.Text = _catchTitle;
            }
            // Cleared after the await, so it stays set across the whole animation.
            _onAnimated = false;
        }
        /// <summary>
        /// Ignored while a slide runs or the menu is already open; optionalHeader replaces the
        /// title until the next close.
        /// </summary>
        public void OpenMenu(string optionalHeader = null, bool animation = true)
        {
            if (_onAnimated || this.IsVisible) { return; }
            if (!string.IsNullOrEmpty(optionalHeader)) { _menuTitle.Text = optionalHeader; }
            ToggleSlide(true, animation);

        }
        /// <summary>
        /// Ignored while a slide runs or the menu is already closed.
        /// </summary>
        public void CloseMenu(bool animation = true)
        {
            if (_onAnimated || !this.IsVisible) { return; }
            ToggleSlide(false, animation);
        }
    }
}
