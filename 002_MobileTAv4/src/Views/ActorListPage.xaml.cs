/*
 * Shows a list of actors in slices of twenty, appending the next slice whenever the last loaded
 * row scrolls into view, and passes the tapped actor to subscribers before leaving the page. The
 * constructor binds the page to itself and loads the first slice. ListView_ItemAppearing feeds
 * CheckNeedMoreDisplay, which calls DisplayMoreActor, while index and isDisplayAll track progress
 * through _allActors.
 */
using MobileTAv4.Models.CyraRo;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace MobileTAv4.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ActorListPage : ContentPage
    {
        private bool _isLoading;
        public bool IsLoading
        {
            get { return _isLoading; }
            set
            {
                _isLoading = value;
                OnPropertyChanged(nameof(IsLoading));
            }
        }

        private string _pageTitle;
        public string PageTitle
        {
            get { return _pageTitle; }
            set
            {
                _pageTitle = value;
                OnPropertyChanged(nameof(PageTitle));
            }
        }

        private ObservableCollection<ERPActor> _actorList = new ObservableCollection<ERPActor>();
        public ObservableCollection<ERPActor> ActorList
        {
            get { return _actorList; }
            set
            {
                _actorList = value;
                OnPropertyChanged(nameof(ActorList));
            }
        }

        /// <summary>
        /// Each read of this property builds a new Command, and subscribers receive the actor
        /// before the page is popped.
        /// </summary>
        public ICommand ActorSelectedCommand => new Command<ERPActor>(actor =>
        {
            ActorSelected?.Invoke(this, actor);
            Navigation.PopAsync();
        });

        public event EventHandler<ERPActor> ActorSelected;

        int displayLength = 20;
        private List<ERPActor> _allActors;
        int index = 0;
        bool isDisplayAll = false;
        public ActorListPage(string title, List<ERPActor> actors)
        {
            InitializeComponent();
            // Moves loading_layout to the top of absLayout's child order so it draws above the
            // list.
            absLayout.RaiseChild(loading_layout);

            BindingContext = this;
            PageTitle = title;
            _allActors = actors;
            DisplayMoreActor();
        }

        private void DisplayMoreActor()
        {
            if (isDisplayAll)
                return;
          
            // With 45 actors, index goes 0, 20, 40, 45, then an empty slice sets isDisplayAll; a
            // null list sets it at once.
            var tenActors = _allActors?.Skip(index).Take(displayLength);
            if (tenActors != null && tenActors.Count() > 0)
            {
                tenActors.ForEach(x =>
                {
                    ActorList.Add(x);
                });
                index += tenActors.Count();
            }
            else
            {
                isDisplayAll = true;
                return;
            }        
        }

        private void ListView_ItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            var actor = e.Item as ERPActor;
            if (actor != null)
            {
                CheckNeedMoreDisplay(actor);
            }
        }

        private void CheckNeedMoreDisplay(ERPActor appearingItem)
        {
            var lastItem = _actorList.LastOrDefault();
            // Matching by Id means only a row whose Id equals the last added actor's Id triggers
            // the next slice, so earlier rows reappearing load nothing.
            if (lastItem != null && appearingItem.Id == lastItem.Id)
            {
                DisplayMoreActor();
            }
        }
    }
}
