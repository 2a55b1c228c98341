/*
 * Holds one category and its ERPAssetTrackItem list for a bindable view, raising change
 * notifications through OnPropertyChanged from BaseViewModel. Setting Selected also switches
 * ExpandIcon between the up and down chevron names, so the icon follows the selection.
 */
using System.Collections.ObjectModel;
using MobileTAv4.Models.CyraRo;

namespace MobileTAv4.ViewModels {
    public class CategoryAndItemViewModel : BaseViewModel {
        private string _expandIcon = "fas-chevron-down";
        public int CategoryId { get; set; }
        public string CategoryTitle { get; set; }
        bool _selected;

        public bool Selected {
            get {
                return _selected;
            }
            set {
                _selected = value;
                // Because ExpandIcon is set first, listeners get the ExpandIcon notification
                // before the Selected one.
                ExpandIcon = value ? "fas-chevron-up" : "fas-chevron-down";
                OnPropertyChanged("Selected");
            }
        }

        public string ExpandIcon {
            get {
                return _expandIcon;
            }
            set {
                _expandIcon = value;
                OnPropertyChanged("ExpandIcon");
            }
        }

        ObservableCollection<ERPAssetTrackItem> _items = new ObservableCollection<ERPAssetTrackItem>();

        public ObservableCollection<ERPAssetTrackItem> Items {
            get {
                return _items;
            }
            set {
                // Only replacing the whole collection raises Items; adds and removes inside the
                // current collection are announced by the ObservableCollection itself.
                _items = value;
                OnPropertyChanged("Items");
            }
        }
    }
}
