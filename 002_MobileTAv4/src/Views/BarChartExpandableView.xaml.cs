/*
 * Shows a titled list of bars built from any collection of caller objects, with a loading overlay
 * and an expand toggle. DataSource supplies the items, and the string "Binding" properties name
 * which property of each item feeds a bar's description, sub-description, value text, value,
 * minimum and maximum. UpdateListViewSource reads those properties by reflection into
 * BarChartViewItem wrappers kept in _sources. UpdateListViewBinding then shows only the first
 * wrapper or all of them, depending on IsExpanded. Tapping a row raises BarItemTapped with the
 * caller's own item, and each bar's colour comes from where its value falls between its minimum
 * and maximum.
 */
using MobileTAv4.Helpers;
using MobileTAv4.ViewModels;
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileTAv4.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BarChartExpandableView : ContentView
    {
        #region Dependency Fields
        /// <summary>
        /// Title text shown in lblChartTitle; it defaults to "Title" until a caller sets it.
        /// </summary>
        public static readonly BindableProperty ChartTitleProperty =
            BindableProperty.Create(
                propertyName: "ChartTitle",
                returnType: typeof(string),
                declaringType: typeof(BarChartExpandableView),
                defaultValue: "Title",
                defaultBindingMode: BindingMode.TwoWay,
            propertyChanged: (bindable, oldvalue, newvalue) =>
            {
                var control = (BarChartExpandableView)bindable;
                control?.UpdateTitle();
            });

        public string ChartTitle
        {
            get => (string)GetValue(ChartTitleProperty);
            set => SetValue(ChartTitleProperty, value);
        } 
        
        /// <summary>
        /// Shows or hides the title label, and UpdateTitle writes text and visibility together
        /// either way.
        /// </summary>
        public static readonly BindableProperty DisplayChartTitleProperty =
            BindableProperty.Create(
                propertyName: "DisplayChartTitle",
                returnType: typeof(bool),
                declaringType: typeof(BarChartExpandableView),
                defaultValue: true,
                defaultBindingMode: BindingMode.TwoWay,
            propertyChanged: (bindable, oldvalue, newvalue) =>
            {
                var control = (BarChartExpandableView)bindable;
                control?.UpdateTitle();
            });

        public bool DisplayChartTitle
        {
            get => (bool)GetValue(DisplayChartTitleProperty);
            set => SetValue(DisplayChartTitleProperty, value);
        }

        /// <summary>
        /// Replacing the collection rebuilds every bar. Adding or removing items in an already
        /// bound collection does not call SetValue, so it does not trigger this callback.
        /// </summary>
        public static readonly BindableProperty DataSourceProperty =
            BindableProperty.Create(
                propertyName: "DataSource",
                returnType: typeof(IEnumerable<object>),
                declaringType: typeof(BarChartExpandableView),
                defaultValue: null,
                defaultBindingMode: BindingMode.TwoWay,
            propertyChanged: (bindable, oldvalue, newvalue) =>
            {
                var control = (BarChartExpandableView)bindable;
                control?.UpdateListViewSource();
            });
        public IEnumerable<object> DataSource
        {
            get => (IEnumerable<object>)GetValue(DataSourceProperty);
            set => SetValue(DataSourceProperty, value);
        }
        
        /// <summary>
        /// Holds the name of a public property on each data item, looked up by reflection when the
        /// list is rebuilt. Null or empty leaves Description unset on every bar.
        /// </summary>
        public static readonly BindableProperty DescriptionBindingProperty =
            BindableProperty.Create(
                propertyName: "DescriptionBinding",
                returnType: typeof(string),
                declaringType: typeof(BarChartExpandableView),
                defaultValue: null,
                defaultBindingMode: BindingMode.TwoWay,
                propertyChanged: (bindable, oldvalue, newvalue) =>
                {
                    var control = (BarChartExpandableView)bindable;
                    control?.UpdateListViewSource();
                });

        public string DescriptionBinding
        {
            get => (string)GetValue(DescriptionBindingProperty);
            set => SetValue(DescriptionBindingProperty, value);
        }
        /// <summary>
        /// Name of the item property whose text becomes SubDescription, which in turn sets
        /// HasSubDescription.
        /// </summary>
        public static readonly BindableProperty SubDescriptionBindingProperty =
            BindableProperty.Create(
                propertyName: "SubDescriptionBinding",
                returnType: typeof(string),
                declaringType: typeof(BarChartExpandableView),
                defaultValue: null,
                defaultBindingMode: BindingMode.TwoWay,
                propertyChanged: (bindable, oldvalue, newvalue) =>
                {
                    var control = (BarChartExpandableView)bindable;
                    control?.UpdateListViewSource();
                });

        public string SubDescriptionBinding
        {
            get => (string)GetValue(SubDescriptionBindingProperty);
            set => SetValue(SubDescriptionBindingProperty, value);
        }

        /// <summary>
        /// Name of the item property shown as the value's text, kept apart from the numeric Value
        /// used for the bar.
        /// </summary>
        public static readonly BindableProperty ValueDescriptionBindingProperty =
            BindableProperty.Create(
                propertyName: "ValueDescriptionBinding",
                returnType: typeof(string),
                declaringType: typeof(BarChartExpandableView),
                defaultValue: null,
                defaultBindingMode: BindingMode.TwoWay,
                propertyChanged: (bindable, oldvalue, newvalue) =>
                {
                    var control = (BarChartExpandableView)bindable;
                    control?.UpdateListViewSource();
                });

        public string ValueDescriptionBinding
        {
            get => (string)GetValue(ValueDescriptionBindingProperty);
            set => SetValue(ValueDescriptionBindingProperty, value);
        }

        /// <summary>
        /// Name of the item property read as the bar's numeric value; it goes through ToString and
        /// decimal.TryParse, so any type whose text parses can be used.
        /// </summary>
        public static readonly BindableProperty ValueBindingProperty =
            BindableProperty.Create(
                propertyName: "ValueBinding",
                returnType: typeof(string),
                declaringType: typeof(BarChartExpandableView),
                defaultValue: null,
                defaultBindingMode: BindingMode.TwoWay,
                propertyChanged: (bindable, oldvalue, newvalue) =>
                {
                    var control = (BarChartExpandableView)bindable;
                    control?.UpdateListViewSource();
                });

        public string ValueBinding
        {
            get => (string)GetValue(ValueBindingProperty);
            set => SetValue(ValueBindingProperty, value);
        }

        /// <summary>
        /// Name of the item property giving the lower bound for that bar's percentage and colour.
        /// </summary>
        public static readonly BindableProperty MinValueBindingProperty =
            BindableProperty.Create(
                propertyName: "MinValueBinding",
                returnType: typeof(string),
                declaringType: typeof(BarChartExpandableView),
                defaultValue: null,
                defaultBindingMode: BindingMode.TwoWay,
                propertyChanged: (bindable, oldvalue, newvalue) =>
                {
                    var control = (BarChartExpandableView)bindable;
                    control?.UpdateListViewSource();
                });

        public string MinValueBinding
        {
            get => (string)GetValue(MinValueBindingProperty);
            set => SetValue(MinValueBindingProperty, value);
        }

        /// <summary>
        /// Name of the item property giving the upper bound for that bar's percentage and colour.
        /// </summary>
        public static readonly BindableProperty MaxValueBindingProperty =
            BindableProperty.Create(
                propertyName: "MaxValueBinding",
                returnType: typeof(string),
                declaringType: typeof(BarChartExpandableView),
                defaultValue: null,
                defaultBindingMode: BindingMode.TwoWay,
                propertyChanged: (bindable, oldvalue, newvalue) =>
                {
                    var control = (BarChartExpandableView)bindable;
                    control?.UpdateListViewSource();
                });

        public string MaxValueBinding
        {
            get => (string)GetValue(MaxValueBindingProperty);
            set => SetValue(MaxValueBindingProperty, value);
        }

        // Loading
        public static readonly BindableProperty IsLoadingProperty =
            BindableProperty.Create(
                propertyName: "IsLoadingProperty",
                returnType: typeof(bool),
                declaringType: typeof(BarChartExpandableView),
                defaultValue: false,
                defaultBindingMode: BindingMode.TwoWay,
                propertyChanged: (bindable, oldvalue, newvalue) =>
                {
                    var control = (BarChartExpandableView)bindable;
                    control?.UpdateLoadingLayout();
                });

        /// <summary>
        /// Only toggles loadingLayout; the bars and their data are left as they are while loading
        /// shows.
        /// </summary>
        public bool IsLoading
        {
            get => (bool)GetValue(IsLoadingProperty);
            set => SetValue(IsLoadingProperty, value);
        }

        // options tapped (used by ListView)
        public ICommand ItemTappedCommand => new Command<BarChartViewItem>((param) =>
        {
            // A new Command is created on each read of the property. The handler passes
            // param.BaseItem, so subscribers get the caller's data object, not the internal
            // wrapper.
            BarItemTapped?.Invoke(this, param.BaseItem);
        });
        #endregion
        /// <summary>
        /// Sender is this control, and the argument is the tapped row's original item, which is
        /// null for rows built from null entries.
        /// </summary>
        public event EventHandler<object> BarItemTapped;

        /// <summary>
        /// Wrappers from the last rebuild; UpdateListViewSource replaces the whole list and
        /// UpdateListViewBinding only reads it.
        /// </summary>
        List<BarChartViewItem> _sources = new List<BarChartViewItem>();
        private bool _isExpanded = false;
        /// <summary>
        /// The setter swaps the caret icon and raises change notice but does not rebind the list;
        /// only Expanded_Tapped and later rebuilds apply the new state to the rows.
        /// </summary>
        public bool IsExpanded { 
            get { 
                return _isExpanded; 
            }
            set {
                _isExpanded = value;
                expandIcon.Icon = _isExpanded ? "fas-caret-up" : "fas-caret-down";
                OnPropertyChanged("IsExpanded");
            }
        }
        public BarChartExpandableView()
        {
            // The property callbacks write to named elements such as lblChartTitle and listView,
            // which exist only after this call.
            InitializeComponent();
        }
        void UpdateTitle()
        {
            lblChartTitle.Text = ChartTitle;
            lblChartTitle.IsVisible = DisplayChartTitle;
        }
        void UpdateListViewSource()
        {
            // A null or empty source takes the else branch, which clears the wrappers and hides
            // the expand area.
            if (DataSource != null && DataSource.ToList().Count > 0)
            {
                // Starts a fresh list so bars from an earlier source never mix with the new one.
                _sources = new List<BarChartViewItem>();
                foreach (var ds in DataSource)
                {
                    var viewItem = new BarChartViewItem();
                    // A null entry still gets a wrapper with default values, so it takes up a row
                    // with empty text and zero values.
                    if (ds != null)
                    {
                        viewItem.BaseItem = ds;
                        if (!string.IsNullOrEmpty(DescriptionBinding))
                        {
                            // Type.GetProperty(name) matches public properties by exact,
                            // case-sensitive name. A name the item's type lacks is skipped
                            // silently, and each item's type is checked on its own, so mixed types
                            // are allowed.
                            PropertyInfo? property = ds.GetType().GetProperty(DescriptionBinding.ToString());
                            if (property != null)
                            {
                                var val = property.GetValue(ds, null);
                                if (val != null)
                                {
                                    // If the property returns null, Description stays null rather
                                    // than an empty string.
                                    viewItem.Description = val.ToString();
                                }
                            }
                        }
                        if (!string.IsNullOrEmpty(SubDescriptionBinding))
                        {
                            PropertyInfo? property = ds.GetType().GetProperty(SubDescriptionBinding);
                            if (property != null)
                            {
                                var val = property.GetValue(ds, null);
                                if (val != null)
                                {
                                    // This setter also sets HasSubDescription, to false for null
                                    // or empty text.
                                    viewItem.SubDescription = val.ToString();
                                }
                            }
                        }
                        if (!string.IsNullOrEmpty(ValueDescriptionBinding))
                        {
                            PropertyInfo? property = ds.GetType().GetProperty(ValueDescriptionBinding);
                            if (property != null)
                            {
                                var val = property.GetValue(ds, null);
                                if (val != null)
                                {
                                    viewItem.ValueDescription = val.ToString();
                                }
                            }
                        }
                        if (!string.IsNullOrEmpty(ValueBinding))
                        {
                            PropertyInfo? property = ds.GetType().GetProperty(ValueBinding);
                            if (property != null)
                            {
                                var val = property.GetValue(ds, null);
                                // Example: an int property holding 42 gives "42" and then 42m.
                                // Text that does not parse, or a null value, gives 0m. If the
                                // property is missing, Value keeps its default of 0. Parsing uses
                                // the current culture's number format.
                                viewItem.Value = val != null && decimal.TryParse(val.ToString(), out var newVal) ? newVal : 0m;
                            }
                        }
                        if (!string.IsNullOrEmpty(MinValueBinding))
                        {
                            PropertyInfo? property = ds.GetType().GetProperty(MinValueBinding);
                            if (property != null)
                            {
                                var val = property.GetValue(ds, null);
                                // Same rule as Value: null or text that does not parse gives 0m.
                                viewItem.MinValue = val != null && decimal.TryParse(val.ToString(), out var newVal) ? newVal : 0m;
                            }
                        }
                        if (!string.IsNullOrEmpty(MaxValueBinding))
                        {
                            PropertyInfo? property = ds.GetType().GetProperty(MaxValueBinding);
                            if (property != null)
                            {
                                var val = property.GetValue(ds, null);
                                // Same rule again, so a missing or unreadable maximum leaves
                                // MaxValue at 0.
                                viewItem.MaxValue = val != null && decimal.TryParse(val.ToString(), out var newVal) ? newVal : 0m;
                            }
                        }
                    }
                    // Added for every entry, null or not, so row order and count match the source.
                    _sources.Add(viewItem);
                }
                // With one bar, the collapsed and expanded views are the same, so the toggle shows
                // only when there are at least two.
                expandArea.IsVisible = _sources.Count > 1 ? true : false;
            }
            else 
            {
                expandArea.IsVisible = false;
                _sources = new List<BarChartViewItem>();
            }
            // Runs after both branches so the list shows the new wrappers in the current expanded
            // or collapsed state.
            UpdateListViewBinding();
        }
        void UpdateListViewBinding()
        {
            if (_sources != null && _sources.Count > 0)
            {
                if (_isExpanded)
                {

                    // Height is one row per bar plus 10. Example: RowHeight 60 and 4 bars give 60
                    // × 4 + 10 = 250.
                    listView.HeightRequest = (listView.RowHeight * _sources.Count) + 10;
                    listView.ItemsSource = new ObservableCollection<BarChartViewItem>(_sources);
                }
                else
                {
                    listView.HeightRequest = listView.RowHeight + 10;
                    // Collapsed shows just the first wrapper, with a height of one row plus 10,
                    // for example 70 when RowHeight is 60.
                    listView.ItemsSource = new ObservableCollection<BarChartViewItem>(new List<BarChartViewItem>() { _sources.First()  });
                }
            }
            else 
            {
                // Only the height drops to zero; ItemsSource keeps whatever was bound before.
                listView.HeightRequest = 0;
            }
        }
        void UpdateLoadingLayout()
        {
            loadingLayout.IsVisible = IsLoading;
        }

        /// <summary>
        /// Flips the state first so the rebind that follows reads the new value of _isExpanded.
        /// </summary>
        void Expanded_Tapped(object sender, EventArgs e)
        {
            IsExpanded = !IsExpanded;
            UpdateListViewBinding();
        }

        /// <summary>
        /// Row model that the list binds to. Each setter raises OnPropertyChanged from
        /// BaseViewModel so that row bindings update.
        /// </summary>
        internal class BarChartViewItem : BaseViewModel
        {

            private string _Description { get; set; }
            public string Description
            {
                get
                {
                    return _Description;
                }
                set
                {
                    _Description = value;
                    OnPropertyChanged(nameof(Description));
                }
            }
            private string _SubDescription;

            public string SubDescription
            {
                get
                {
                    return _SubDescription;
                }
                set
                {
                    _SubDescription = value;
                    // Keeps HasSubDescription in step: any non-empty text makes it true, and null
                    // or empty makes it false.
                    HasSubDescription = string.IsNullOrEmpty(value) ? false : true;
                    OnPropertyChanged(nameof(SubDescription));
                }
            }

            private bool _hasSubDescription;
            public bool HasSubDescription
            {
                get
                {
                    return _hasSubDescription;
                }
                set
                {
                    _hasSubDescription = value;
                    OnPropertyChanged(nameof(HasSubDescription));
                }
            }
            private decimal _Value;

            public decimal Value
            {
                get
                {
                    return _Value;
                }
                set
                {
                    _Value = value;
                    OnPropertyChanged(nameof(Value));
                }
            }

            private decimal _MinValue;

            public decimal MinValue
            {
                get
                {
                    return _MinValue;
                }
                set
                {
                    _MinValue = value;
                    OnPropertyChanged(nameof(MinValue));
                }
            }
            private decimal _MaxValue;

            public decimal MaxValue
            {
                get
                {
                    return _MaxValue;
                }
                set
                {
                    _MaxValue = value;
                    OnPropertyChanged(nameof(MaxValue));
                }
            }
            private string _ValueDescrioption;
            public string ValueDescription
            {
                get
                {
                    return _ValueDescrioption;
                }
                set
                {
                    _ValueDescrioption = value;
                    OnPropertyChanged(nameof(ValueDescription));
                }
            }
            /// <summary>
            /// Worked out again on each read and never announced through OnPropertyChanged, so it
            /// reflects Value, MinValue and MaxValue when a binding reads it. Here the wrappers are
            /// fully filled before ItemsSource is set. Example: if the helper returns 25 the bar is
            /// red, 50 gives yellow, 80 gives green, and 0 or below gives gray.
            /// </summary>
            public Color BarColor
            {
                get
                {
                    var calculatedPercent = Utility.CalculatePercentWithMinMax(MinValue, MaxValue, Value);
                    if (calculatedPercent <= 0m)
                    {
                        // The four colours come from Application.Current.Resources by key, so
                        // every key must be defined there.
                        return (Color)Application.Current.Resources["pixelGray"];
                    }
                    if (calculatedPercent <= 33.33m)
                    {
                        return (Color)Application.Current.Resources["pixelRed"];
                    }
                    if (calculatedPercent <= 66.66m)
                    {
                        return (Color)Application.Current.Resources["pixelYellow"];
                    }
                    return (Color)Application.Current.Resources["pixelGreen"];
                }
            }
            /// <summary>
            /// The caller's original data object, handed back through BarItemTapped; it is null for
            /// wrappers made from null entries.
            /// </summary>
            public object BaseItem { get; set; }
        }
    }
}
