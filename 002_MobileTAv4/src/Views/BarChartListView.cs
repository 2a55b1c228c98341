/*
 * A reusable chart control that turns any sequence of objects into horizontal bar rows, reading
 * each row's texts and numbers from item properties named by string. It then splits the rows into
 * carousel pages of at most MaxBarPerPage bars. Each bindable property's change callback does one
 * of three things: it updates the title label, rebuilds every page, or only recomputes the
 * indicator and height settings. A page rebuild always finishes by recomputing the indicator
 * settings, because the height depends on the new page count. Tapping a row raises BarItemTapped
 * with the source object the row came from.
 */
namespace MobileTAv4.Views
{
	using System;
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using System.Linq;
	using Xamarin.Forms;
	using Xamarin.Forms.Xaml;

	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class BarChartListView : ContentView
	{
		/// <summary>
		/// The label is updated only for non-null string values, so setting the title to null
		/// leaves the previous text on screen.
		/// </summary>
		public static readonly BindableProperty ChartTitleProperty = BindableProperty.Create(
			"ChartTitle", typeof(string), typeof(BarChartListView), "Title", BindingMode.TwoWay,
			propertyChanged: (bindable, oldValue, newValue) =>
			{
				if (newValue != null && newValue is string)
				{
					(bindable as BarChartListView)?.UpdateTitle();
				}
			});

		/// <summary>
		/// Used both for paging and for the reserved height. With 0 or a negative value, each bar
		/// still gets its own page, because a page with one bar already satisfies Count &gt;=
		/// MaxBarPerPage.
		/// </summary>
		public static readonly BindableProperty MaxBarPerPageProperty = BindableProperty.Create(
			"MaxBarPerPage", typeof(int), typeof(BarChartListView), 3, BindingMode.TwoWay,
			propertyChanged: (bindable, oldValue, newValue) => (bindable as BarChartListView)?.UpdateListViewSource());

		/// <summary>
		/// Only replacing this property triggers a rebuild; the class does not subscribe to changes
		/// inside the collection itself.
		/// </summary>
		public static readonly BindableProperty DataSourceProperty = BindableProperty.Create(
			"DataSource", typeof(IEnumerable<object>), typeof(BarChartListView), null, BindingMode.TwoWay,
			propertyChanged: (bindable, oldValue, newValue) => (bindable as BarChartListView)?.UpdateListViewSource());

		/// <summary>
		/// Each of these binding strings is a single property name, looked up with Type.GetProperty
		/// on every item. A dotted path or a misspelled name finds no property, so that field keeps
		/// its default.
		/// </summary>
		public static readonly BindableProperty DescriptionBindingProperty = BindableProperty.Create(
			"DescriptionBinding", typeof(string), typeof(BarChartListView), null, BindingMode.TwoWay,
			propertyChanged: (bindable, oldValue, newValue) => (bindable as BarChartListView)?.UpdateListViewSource());

		public static readonly BindableProperty SubDescriptionBindingProperty = BindableProperty.Create(
			"SubDescriptionBinding", typeof(string), typeof(BarChartListView), null, BindingMode.TwoWay,
			propertyChanged: (bindable, oldValue, newValue) => (bindable as BarChartListView)?.UpdateListViewSource());

		public static readonly BindableProperty ValueDescriptionBindingProperty = BindableProperty.Create(
			"ValueDescriptionBinding", typeof(string), typeof(BarChartListView), null, BindingMode.TwoWay,
			propertyChanged: (bindable, oldValue, newValue) => (bindable as BarChartListView)?.UpdateListViewSource());

		public static readonly BindableProperty ValueBindingProperty = BindableProperty.Create(
			"ValueBinding", typeof(string), typeof(BarChartListView), null, BindingMode.TwoWay,
			propertyChanged: (bindable, oldValue, newValue) => (bindable as BarChartListView)?.UpdateListViewSource());

		public static readonly BindableProperty MinValueBindingProperty = BindableProperty.Create(
			"MinValueBinding", typeof(string), typeof(BarChartListView), null, BindingMode.TwoWay,
			propertyChanged: (bindable, oldValue, newValue) => (bindable as BarChartListView)?.UpdateListViewSource());

		public static readonly BindableProperty MaxValueBindingProperty = BindableProperty.Create(
			"MaxValueBinding", typeof(string), typeof(BarChartListView), null, BindingMode.TwoWay,
			propertyChanged: (bindable, oldValue, newValue) => (bindable as BarChartListView)?.UpdateListViewSource());

		/// <summary>
		/// Changing the mode only recomputes the indicators and height; the pages are left as they
		/// are.
		/// </summary>
		public static readonly BindableProperty IndicatiorVisibilityProperty = BindableProperty.Create(
			"IndicatiorVisibility", typeof(IndicatiorVisibilityMode), typeof(BarChartListView), IndicatiorVisibilityMode.Always, BindingMode.TwoWay,
			propertyChanged: (bindable, oldValue, newValue) => (bindable as BarChartListView)?.UpdateIndicatorVisibility());

		public string ChartTitle
		{
			get
			{
				return (string)this.GetValue(ChartTitleProperty);
			}
			set
			{
				this.SetValue(ChartTitleProperty, value);
			}
		}

		public int MaxBarPerPage
		{
			get
			{
				return (int)this.GetValue(MaxBarPerPageProperty);
			}
			set
			{
				this.SetValue(MaxBarPerPageProperty, value);
			}
		}

		public IEnumerable<object> DataSource
		{
			get
			{
				return (IEnumerable<object>)this.GetValue(DataSourceProperty);
			}
			set
			{
				this.SetValue(DataSourceProperty, value);
			}
		}

		public string DescriptionBinding
		{
			get
			{
				return (string)this.GetValue(DescriptionBindingProperty);
			}
			set
			{
				this.SetValue(DescriptionBindingProperty, value);
			}
		}

		public string SubDescriptionBinding
		{
			get
			{
				return (string)this.GetValue(SubDescriptionBindingProperty);
			}
			set
			{
				this.SetValue(SubDescriptionBindingProperty, value);
			}
		}

		public string ValueDescriptionBinding
		{
			get
			{
				return (string)this.GetValue(ValueDescriptionBindingProperty);
			}
			set
			{
				this.SetValue(ValueDescriptionBindingProperty, value);
			}
		}

		public string ValueBinding
		{
			get
			{
				return (string)this.GetValue(ValueBindingProperty);
			}
			set
			{
				this.SetValue(ValueBindingProperty, value);
			}
		}

		public string MinValueBinding
		{
			get
			{
				return (string)this.GetValue(MinValueBindingProperty);
			}
			set
			{
				this.SetValue(MinValueBindingProperty, value);
			}
		}

		public string MaxValueBinding
		{
			get
			{
				return (string)this.GetValue(MaxValueBindingProperty);
			}
			set
			{
				this.SetValue(MaxValueBindingProperty, value);
			}
		}

		public IndicatiorVisibilityMode IndicatiorVisibility
		{
			get
			{
				return (IndicatiorVisibilityMode)this.GetValue(IndicatiorVisibilityProperty);
			}
			set
			{
				this.SetValue(IndicatiorVisibilityProperty, value);
			}
		}

		/// <summary>
		/// A new Command is built on every read. It unwraps the tapped row to its BaseItem, so
		/// handlers receive the DataSource object (null for a null source item), not the internal
		/// row type.
		/// </summary>
		public System.Windows.Input.ICommand ItemTappedCommand
		{
			get
			{
				return new Command<BarChartViewItem>(param => this.BarItemTapped?.Invoke(this, param.BaseItem));
			}
		}

		public event EventHandler<object> BarItemTapped;

		public BarChartListView()
		{
			this.InitializeComponent();
		}

		private void UpdateTitle()
		{
			this.lblChartTitle.Text = this.ChartTitle;
		}

		/// <summary>
		/// Runs on every data-related property change, so setting several of them in XAML rebuilds
		/// the pages several times. Rebuilds made before all the binding names are set produce rows
		/// with default values.
		/// </summary>
		private void UpdateListViewSource()
		{
			if (this.DataSource != null && this.DataSource.Any())
			{
				// Numbers go through ToString and decimal.TryParse, both culture-sensitive. For
				// example, a double 12.5 becomes 12.5m, while null or a value like "abc" becomes
				// 0.
				decimal ParseDecimal(object value) => value != null && decimal.TryParse(value.ToString(), out var result) ? result : 0m;

				var barItems = new List<BarChartViewItem>();
				foreach (var item in this.DataSource)
				{
					var barItem = new BarChartViewItem();
					// A null source item still adds an empty row (null texts, zero values), so the
					// row count always matches the source count.
					if (item != null)
					{
						barItem.BaseItem = item;
						var itemType = item.GetType();

						if (!string.IsNullOrEmpty(this.DescriptionBinding))
						{
							var property = itemType.GetProperty(this.DescriptionBinding);
							var propertyValue = property?.GetValue(item, null);
							if (propertyValue != null)
								barItem.Description = propertyValue.ToString();
						}
						if (!string.IsNullOrEmpty(this.SubDescriptionBinding))
						{
							var property = itemType.GetProperty(this.SubDescriptionBinding);
							var propertyValue = property?.GetValue(item, null);
							if (propertyValue != null)
								barItem.SubDescription = propertyValue.ToString();
						}
						if (!string.IsNullOrEmpty(this.ValueDescriptionBinding))
						{
							var property = itemType.GetProperty(this.ValueDescriptionBinding);
							var propertyValue = property?.GetValue(item, null);
							if (propertyValue != null)
								barItem.ValueDescription = propertyValue.ToString();
						}
						// If the named property is missing, Value stays 0. If it exists but holds
						// null or text that cannot be parsed, ParseDecimal also gives 0.
						if (!string.IsNullOrEmpty(this.ValueBinding))
						{
							var property = itemType.GetProperty(this.ValueBinding);
							if (property != null)
								barItem.Value = ParseDecimal(property.GetValue(item, null));
						}
						if (!string.IsNullOrEmpty(this.MinValueBinding))
						{
							var property = itemType.GetProperty(this.MinValueBinding);
							if (property != null)
								barItem.MinValue = ParseDecimal(property.GetValue(item, null));
						}
						if (!string.IsNullOrEmpty(this.MaxValueBinding))
						{
							var property = itemType.GetProperty(this.MaxValueBinding);
							if (property != null)
								barItem.MaxValue = ParseDecimal(property.GetValue(item, null));
						}
					}
					barItems.Add(barItem);
				}

				// The position is reset here and again after ItemsSource is replaced, so the
				// carousel shows the first page.
				this.cView.Position = 0;
				var pageIndex = 0;
				var pages = new List<CarouselViewItemForBarChart>();
				// This placeholder is never added to pages. Its empty collection makes the first
				// bar open a real page through the condition below.
				var currentPage = new CarouselViewItemForBarChart();
				foreach (var barItem in barItems)
				{
					// A new page starts for the first bar and whenever the current page is full.
					// For example, 7 bars with MaxBarPerPage 3 give pages of 3, 3 and 1 bars with
					// Index 0, 1 and 2.
					if (currentPage == null || currentPage.CarouselBarItems == null || currentPage.CarouselBarItems.Count == 0 || currentPage.CarouselBarItems.Count >= this.MaxBarPerPage)
					{
						currentPage = new CarouselViewItemForBarChart
						{
							Index = pageIndex,
							CarouselBarItems = new ObservableCollection<BarChartViewItem>(new List<BarChartViewItem> { barItem })
						};
						pages.Add(currentPage);
						pageIndex++;
					}
					else
					{
						currentPage.CarouselBarItems.Add(barItem);
					}
				}

				this.cView.Position = 0;
				this.cView.ItemsSource = new ObservableCollection<CarouselViewItemForBarChart>(pages);
				// With a single page there is nowhere to swipe, so swiping is turned off.
				this.cView.IsSwipingEnabled = pages.Count > 1;
			}
			else
			{
				// A null or empty source clears the carousel instead of keeping stale pages.
				this.cView.Position = 0;
				this.cView.ItemsSource = new ObservableCollection<CarouselViewItemForBarChart>();
				this.cView.IsSwipingEnabled = false;
			}
			this.UpdateIndicatorVisibility();
		}

		private void UpdateIndicatorVisibility()
		{
			// ItemsSource is a non-generic IEnumerable, so it is cast before counting the pages.
			var pageCount = this.cView.ItemsSource != null ? this.cView.ItemsSource.Cast<object>().Count() : 0;
			switch (this.IndicatiorVisibility)
			{
				case IndicatiorVisibilityMode.Always:
					this.cView.ShowIndicators = true;
					// Reserves 55 units per bar slot plus 55 for the indicator row, so
					// MaxBarPerPage 3 gives 220. A full page is always reserved, even when the
					// last page has fewer bars. An empty chart gets 55.
					this.cView.HeightRequest = pageCount > 0 ? 55 * this.MaxBarPerPage + 55 : 55;
					break;
				case IndicatiorVisibilityMode.Never:
					this.cView.ShowIndicators = false;
					// With no indicator row, MaxBarPerPage 3 gives 165.
					this.cView.HeightRequest = pageCount > 0 ? 55 * this.MaxBarPerPage : 55;
					break;
				case IndicatiorVisibilityMode.IfMoreThanOnePage:
					this.cView.ShowIndicators = pageCount > 1;
					// With MaxBarPerPage 3, one page gives 165 and two or more pages give 220,
					// because the indicator row is added only when there is something to swipe to.
					var indicatorHeight = pageCount > 1 ? 55 : 0;
					this.cView.HeightRequest = pageCount > 0 ? 55 * this.MaxBarPerPage + indicatorHeight : 55;
					break;
			}
		}

		/// <summary>
		/// One carousel page. Index is the 0-based page order assigned during paging.
		/// </summary>
		internal class CarouselViewItemForBarChart : MobileTAv4.ViewModels.BaseViewModel
		{
			public int Index { get; set; }
			/// <summary>
			/// Starts as an empty collection rather than null. The paging loop relies on this when
			/// it checks the placeholder page's count.
			/// </summary>
			private System.Collections.ObjectModel.ObservableCollection<BarChartViewItem>? _carouselBarItems = new System.Collections.ObjectModel.ObservableCollection<BarChartViewItem>();
			public System.Collections.ObjectModel.ObservableCollection<BarChartViewItem>? CarouselBarItems
			{
				get
				{
					return this._carouselBarItems;
				}
				set
				{
					this._carouselBarItems = value;
					this.OnPropertyChanged("CarouselBarItems");
				}
			}
		}
		/// <summary>
		/// One bar row. It is filled completely before the page collection is handed to the
		/// carousel, so the first binding already sees its final values.
		/// </summary>
		internal class BarChartViewItem : MobileTAv4.ViewModels.BaseViewModel
		{
			private string? _Description;
			public string? Description
			{
				get
				{
					return this._Description;
				}
				set
				{
					this._Description = value;
					this.OnPropertyChanged("Description");
				}
			}
			private string? _SubDescription;
			public string? SubDescription
			{
				get
				{
					return this._SubDescription;
				}
				set
				{
					this._SubDescription = value;
					// HasSubDescription follows SubDescription: empty or null text makes it false.
					// A value set on it directly is overwritten the next time SubDescription is
					// assigned.
					this.HasSubDescription = !string.IsNullOrEmpty(value);
					this.OnPropertyChanged("SubDescription");
				}
			}
			private bool _hasSubDescription;

			public bool HasSubDescription
			{
				get
				{
					return this._hasSubDescription;
				}
				set
				{
					this._hasSubDescription = value;
					this.OnPropertyChanged("HasSubDescription");
				}
			}
			private decimal _Value;
			public decimal Value
			{
				get
				{
					return this._Value;
				}
				set
				{
					this._Value = value;
					this.OnPropertyChanged("Value");
				}
			}
			private decimal _MinValue;
			public decimal MinValue
			{
				get
				{
					return this._MinValue;
				}
				set
				{
					this._MinValue = value;
					this.OnPropertyChanged("MinValue");
				}
			}
			private decimal _MaxValue;
			public decimal MaxValue
			{
				get
				{
					return this._MaxValue;
				}
				set
				{
					this._MaxValue = value;
					this.OnPropertyChanged("MaxValue");
				}
			}
			private string? _ValueDescrioption;
			public string? ValueDescription
			{
				get
				{
					return this._ValueDescrioption;
				}
				set
				{
					this._ValueDescrioption = value;
					this.OnPropertyChanged("ValueDescription");
				}
			}

			/// <summary>
			/// Computed on each read, and no change notification is raised for it when Value,
			/// MinValue or MaxValue change later. The percent thresholds pick a color: 0 or below
			/// is gray, up to 33.33 is red, up to 66.66 is yellow, and anything above is green (40
			/// gives yellow, 66.67 gives green). All four color keys must exist in the application
			/// resources.
			/// </summary>
			public Xamarin.Forms.Color BarColor
			{
				get
				{
					var percent = MobileTAv4.Helpers.Utility.CalculatePercentWithMinMax(this.MinValue, this.MaxValue, this.Value);
					if (percent <= 0m)
						return (Xamarin.Forms.Color)Xamarin.Forms.Application.Current.Resources["pixelGray"];
					else if (percent <= 33.33m)
						return (Xamarin.Forms.Color)Xamarin.Forms.Application.Current.Resources["pixelRed"];
					else if (percent <= 66.66m)
						return (Xamarin.Forms.Color)Xamarin.Forms.Application.Current.Resources["pixelYellow"];
					return (Xamarin.Forms.Color)Xamarin.Forms.Application.Current.Resources["pixelGreen"];
				}
			}
			/// <summary>
			/// The source object this row was built from, passed unchanged to BarItemTapped.
			/// </summary>
			public object? BaseItem { get; set; }
		}

		/// <summary>
		/// Controls when page indicators appear. The choice also changes the height the carousel
		/// reserves.
		/// </summary>
		public enum IndicatiorVisibilityMode
		{
			Always = 0,
			Never = 1,
			IfMoreThanOnePage = 2,
		}
	}
}
