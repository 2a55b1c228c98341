// Stand-in for PanCardView's CardsView/CarouselView (package CardsView, not served here). It shows the
// item at SelectedIndex (the item itself when it is a View, else built from ItemTemplate); SelectedIndex
// and SelectedItem follow each other, and a swipe (the device stand-in's part) moves them and raises
// UserInteracted as a finger would.
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Linq;
using PanCardView.Enums;
using PanCardView.EventArgs;
using Xamarin.Forms;

namespace PanCardView.Enums
{
    public enum UserInteractionStatus
    {
        Started,
        Running,
        Ending,
        Ended
    }
}

namespace PanCardView.EventArgs
{
    public class UserInteractedEventArgs : System.EventArgs
    {
        public UserInteractedEventArgs(UserInteractionStatus status, double diff, int index, object item)
        {
            Status = status;
            Diff = diff;
            Index = index;
            Item = item;
        }

        public UserInteractionStatus Status { get; }
        public double Diff { get; }
        /// <summary>The index the interaction started from.</summary>
        public int Index { get; }
        /// <summary>The item the interaction started from.</summary>
        public object Item { get; }
    }
}

namespace PanCardView
{
    public delegate void CardsViewUserInteractedHandler(CardsView view, UserInteractedEventArgs args);

    public class CardsView : ContentView
    {
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(IList), typeof(CardsView), null,
            propertyChanged: (b, o, n) => ((CardsView)b).OnItemsSourceChanged((IList)o, (IList)n));
        public static readonly BindableProperty ItemTemplateProperty = BindableProperty.Create(nameof(ItemTemplate), typeof(DataTemplate), typeof(CardsView), null,
            propertyChanged: (b, o, n) => ((CardsView)b).ShowCurrent());
        public static readonly BindableProperty SelectedIndexProperty = BindableProperty.Create(nameof(SelectedIndex), typeof(int), typeof(CardsView), -1, BindingMode.TwoWay,
            propertyChanged: (b, o, n) => ((CardsView)b).OnSelectedIndexChanged());
        public static readonly BindableProperty SelectedItemProperty = BindableProperty.Create(nameof(SelectedItem), typeof(object), typeof(CardsView), null, BindingMode.TwoWay,
            propertyChanged: (b, o, n) => ((CardsView)b).OnSelectedItemChanged());
        public static readonly BindableProperty IsCyclicalProperty = BindableProperty.Create(nameof(IsCyclical), typeof(bool), typeof(CardsView), false);
        public static readonly BindableProperty IsViewReusingEnabledProperty = BindableProperty.Create(nameof(IsViewReusingEnabled), typeof(bool), typeof(CardsView), true);
        public static readonly BindableProperty BackViewsDepthProperty = BindableProperty.Create(nameof(BackViewsDepth), typeof(int), typeof(CardsView), 1);
        public static readonly BindableProperty IsAutoInteractionRunningProperty = BindableProperty.Create(nameof(IsAutoInteractionRunning), typeof(bool), typeof(CardsView), false);

        public IList ItemsSource { get => (IList)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
        public DataTemplate ItemTemplate { get => (DataTemplate)GetValue(ItemTemplateProperty); set => SetValue(ItemTemplateProperty, value); }
        public int SelectedIndex { get => (int)GetValue(SelectedIndexProperty); set => SetValue(SelectedIndexProperty, value); }
        public object SelectedItem { get => GetValue(SelectedItemProperty); set => SetValue(SelectedItemProperty, value); }
        public bool IsCyclical { get => (bool)GetValue(IsCyclicalProperty); set => SetValue(IsCyclicalProperty, value); }
        public bool IsViewReusingEnabled { get => (bool)GetValue(IsViewReusingEnabledProperty); set => SetValue(IsViewReusingEnabledProperty, value); }
        public int BackViewsDepth { get => (int)GetValue(BackViewsDepthProperty); set => SetValue(BackViewsDepthProperty, value); }
        public bool IsAutoInteractionRunning { get => (bool)GetValue(IsAutoInteractionRunningProperty); set => SetValue(IsAutoInteractionRunningProperty, value); }

        public event CardsViewUserInteractedHandler UserInteracted;

        int Count => ItemsSource?.Count ?? 0;

        /// <summary>A swipe by the user: one card back (-1) or forward (+1), wrapping when cyclical.</summary>
        public void Swipe(int step)
        {
            int count = Count;
            if (count == 0)
                return;
            int from = SelectedIndex;
            object fromItem = from >= 0 && from < count ? ItemsSource[from] : null;
            // Only Started and Ended are raised, back to back around the index change, with Diff 0
            // and then -step (for example -1 after Swipe(+1)); the real view also reports Running
            // while a finger pans and gives the pan's distance as Diff.
            UserInteracted?.Invoke(this, new UserInteractedEventArgs(UserInteractionStatus.Started, 0, from, fromItem));
            int to = from + step;
            to = IsCyclical ? ((to % count) + count) % count : Math.Max(0, Math.Min(count - 1, to));
            SelectedIndex = to;
            UserInteracted?.Invoke(this, new UserInteractedEventArgs(UserInteractionStatus.Ended, -step, from, fromItem));
        }

        void OnItemsSourceChanged(IList oldValue, IList newValue)
        {
            if (oldValue is INotifyCollectionChanged oldCollection)
                oldCollection.CollectionChanged -= OnCollectionChanged;
            if (newValue is INotifyCollectionChanged newCollection)
                newCollection.CollectionChanged += OnCollectionChanged;
            OnCollectionChanged(this, null);
        }

        void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            int index = SelectedItem != null && ItemsSource != null ? ItemsSource.IndexOf(SelectedItem) : -1;
            if (index < 0)
                index = Count > 0 ? Math.Max(0, Math.Min(Count - 1, SelectedIndex)) : -1;
            if (index != SelectedIndex)
                SelectedIndex = index;
            else
                OnSelectedIndexChanged();
        }

        void OnSelectedIndexChanged()
        {
            int index = SelectedIndex;
            var item = index >= 0 && index < Count ? ItemsSource[index] : null;
            if (!Equals(SelectedItem, item))
                SelectedItem = item;
            ShowCurrent();
        }

        void OnSelectedItemChanged()
        {
            int index = SelectedItem != null && ItemsSource != null ? ItemsSource.IndexOf(SelectedItem) : -1;
            if (index >= 0 && index != SelectedIndex)
                SelectedIndex = index;
        }

        void ShowCurrent()
        {
            int index = SelectedIndex;
            var item = index >= 0 && index < Count ? ItemsSource[index] : null;
            if (item is View itemView)
            {
                Content = itemView;
                return;
            }
            if (item == null || ItemTemplate == null)
            {
                Content = null;
                return;
            }
            var template = ItemTemplate is DataTemplateSelector selector ? selector.SelectTemplate(item, this) : ItemTemplate;
            var view = template.CreateContent() as View;
            if (view != null)
                view.BindingContext = item;
            Content = view;
        }
    }

    /// <summary>
    /// CoverFlowView and CarouselView add nothing here, so they show one card at a time exactly as
    /// CardsView does, without the side-by-side sliding layouts of the real ones.
    /// </summary>
    public class CoverFlowView : CardsView
    {
    }

    public class CarouselView : CoverFlowView
    {
    }
}
