using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;

namespace MobileTAv4.Views
{
    /// <summary>
    /// The entries of a SlideMenu. ItemPropertyChanged is raised when an entry is added or
    /// removed and when an entry reports a change of its own (MenuPropertyChange).
    /// </summary>
    public class SlideMenuCollection : ObservableCollection<SlideMenuItem>
    {
        public event EventHandler ItemPropertyChanged;

        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems != null)
                foreach (SlideMenuItem item in e.OldItems)
                    item.MenuPropertyChange -= Item_MenuPropertyChange;
            if (e.NewItems != null)
                foreach (SlideMenuItem item in e.NewItems)
                    item.MenuPropertyChange += Item_MenuPropertyChange;
            base.OnCollectionChanged(e);
            ItemPropertyChanged?.Invoke(this, EventArgs.Empty);
        }

        void Item_MenuPropertyChange(object sender, EventArgs e)
        {
            ItemPropertyChanged?.Invoke(sender, e);
        }
    }
}
