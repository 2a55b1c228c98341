/*
 * Shows a list of user agreements one page at a time, each with an accept toggle, and sends every
 * acceptance state to the API once the last page is confirmed. The page is its own binding
 * context. Setting Position updates the button captions and the back color, then calls
 * UpdateBtnState, which enables the forward button only when the current agreement is accepted.
 * Items added to Agreements are subscribed through CollectionChanged, so a change to any item
 * re-checks the button. Callers may pass in commands for accept, cancel and hardware back; without
 * them, accept and cancel replace the main page.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Windows.Input;
using CloudTAAPIv4;
using CloudTAAPIv4.Models;
using MobileTAv4.Helpers;
using MobileTAv4.Models;
using MobileTAv4.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileTAv4.Views {

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UserAgreementPage : ContentPage {

        #region Properties

        private bool _isLoading;
        public bool IsLoading {
            get { return _isLoading; }
            set {
                _isLoading = value;
                OnPropertyChanged(nameof(IsLoading));
            }
        }        

        /// <summary>
        /// The constructor replaces this collection with a new one before it hooks
        /// CollectionChanged and fills it.
        /// </summary>
        private ObservableCollection<AgreementAcceptView> _agreements = new ObservableCollection<AgreementAcceptView>();
        public ObservableCollection<AgreementAcceptView> Agreements {
            get => _agreements;
            set {
                _agreements = value;
                OnPropertyChanged(nameof(Agreements));
            }
        }
        /// <summary>
        /// A new Command is built on each get. On the last page it submits; on earlier pages it
        /// advances. With 3 agreements, Position 1 becomes 2, and Position 2 calls AcceptAsync.
        /// With an empty list, 0 + 1 is not 0 and 0 &gt; 1 is false, so nothing happens.
        /// </summary>
        public ICommand AcceptCommand {
            get {
                return new Command(() =>
                {
                    if (Agreements != null)
                    {
                        if (Position + 1 == Agreements.Count)
                        {
                            AcceptAsync();
                        }
                        else
                        {
                            if (Agreements.Count > _position + 1)
                            {
                                Position = _position + 1;
                            }
                        }

                    }
                });
            }
        }

        public ICommand DenyCommand {
            get {
                return new Command(() =>
                {
                    DenyAsync();
                });
            }
        }

        /// <summary>
        /// The setter stores _position first, because UpdateBtnState and the BtnEnable color both
        /// read it. With 2 agreements, setting 1 gives Confirm, Back and the blue back color;
        /// setting 0 gives Next, Cancel and red.
        /// </summary>
        private int _position;
        public int Position {
            get {
                return _position;
            }
            set {
                _position = value;
                if (Agreements != null && _position + 1 == Agreements.Count)
                {
                    BtnText = AppResource.Confirm;
                }
                else
                {
                    BtnText = AppResource.Next;
                }

                BackText = _position == 0 ? AppResource.Cancel : AppResource.Back;

                BackColor = _position == 0 ? (Color)Application.Current.Resources["pixelRed"] : (Color)Application.Current.Resources["pixelBlue"];

                UpdateBtnState();

                OnPropertyChanged(nameof(Position));
            }
        }

        private string _text = AppResource.Next;
        public string BtnText {
            get { return _text; }
            set {
                _text = value;
                OnPropertyChanged(nameof(BtnText));
            }
        }

        private Color _btnColor = (Color)Application.Current.Resources["pixelGray"];
        public Color BtnColor {
            get { return _btnColor; }
            set {
                _btnColor = value;
                OnPropertyChanged(nameof(BtnColor));
            }
        }

        /// <summary>
        /// Picks the forward button color from the page: green when enabled on the last page, blue
        /// when enabled on earlier pages, gray whenever disabled.
        /// </summary>
        private bool _btnEnable = false;
        public bool BtnEnable {
            get {
                return _btnEnable;
            }
            set {
                _btnEnable = value;

                if (Agreements != null && _position + 1 == Agreements.Count)
                {
                    BtnColor = _btnEnable ? (Color)Application.Current.Resources["pixelGreen"] : (Color)Application.Current.Resources["pixelGray"];
                } else {
                    BtnColor = _btnEnable ? (Color)Application.Current.Resources["pixelBlue"] : (Color)Application.Current.Resources["pixelGray"];
                }
                OnPropertyChanged(nameof(BtnEnable));
            }
        }

        private string _backText = AppResource.Cancel;
        public string BackText {
            get {
                return _backText;
            }
            set {
                _backText = value;
                OnPropertyChanged(nameof(BackText));
            }
        }

        private Color _backColor = (Color)Application.Current.Resources["pixelRed"];
        public Color BackColor {
            get { return _backColor; }
            set {
                _backColor = value;
                OnPropertyChanged(nameof(BackColor));
            }
        }

        /// <summary>
        /// Flips Accept on the tapped item. The button state is then refreshed through
        /// item_PropertyChanged, which runs when the item raises PropertyChanged.
        /// </summary>
        public ICommand AcceptToggleCommand {
            get {
                return new Command<AgreementAcceptView>((param) =>
                {
                    if (param != null)
                    {
                        param.Accept = !param.Accept;
                    }
                });
            }
        }

        #endregion
        #region Variables

        /// <summary>
        /// Optional caller hooks with their parameters. A null command makes AcceptAsync and
        /// DenyAsync fall back to resetting the main page, and makes back press do nothing extra.
        /// </summary>
        private ICommand _acceptedCommand;
        private object _acceptCommandParameter;
        private ICommand _cancelCommand;
        private object _cancelCommandParameter;
        private ICommand _backPressCommand;
        private object _backPressCommandParameter;

        #endregion
        #region Constructor

        public UserAgreementPage(List<CloudTAAPIv4.Models.CurrentUserAgreementView> agreementViews,
            ICommand acceptedCommand = null, object acceptCommandParameter = null, 
            ICommand cancelCommand = null, object cancelCommandParameter = null,
            ICommand backPressCommand = null, object backPressCommandParameter = null) {
            
            InitializeComponent();
            // Moves the loading element to the top of absLayout's z-order so it draws over the
            // rest of the page.
            absLayout.RaiseChild(loading);

            // Binding to the page itself lets the XAML read IsLoading, Position, BtnText and the
            // other properties declared here.
            BindingContext = this;
            _acceptedCommand = acceptedCommand;
            _acceptCommandParameter = acceptCommandParameter;
            _cancelCommand = cancelCommand;
            _cancelCommandParameter = cancelCommandParameter;
            _backPressCommand = backPressCommand;
            _backPressCommandParameter = backPressCommandParameter;

            Agreements = new ObservableCollection<AgreementAcceptView>();
            // The handler is attached before any Add, so every agreement added below gets its
            // PropertyChanged subscribed.
            Agreements.CollectionChanged += Agreements_CollectionChanged;

            if (agreementViews != null && agreementViews.Count > 0)
            {
                foreach (var agreementView in agreementViews)
                {
                    // Accept starts from the server's accepted flag, so a page that was already
                    // accepted opens with the forward button enabled. The HTML is first passed
                    // through Utility.RemoveTargetBlankFromHtml.
                    Agreements.Add(new AgreementAcceptView() {
                        policyId = agreementView.policyId,
                        html = Utility.RemoveTargetBlankFromHtml(agreementView.html),
                        name = agreementView.name, 
                        Accept = agreementView.accepted
                    });                    
                }
            }

            // Set after filling the list so the setter sees the real count. A single agreement
            // shows Confirm at once, and an empty list leaves the button disabled.
            Position = 0;
        }

        /// <summary>
        /// Keeps subscriptions in step with the collection: added items are hooked and removed
        /// items are unhooked.
        /// </summary>
        private void Agreements_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
            {
                foreach (object item in e.NewItems)
                {
                    ((AgreementAcceptView)item).PropertyChanged += item_PropertyChanged;
                }
            }

            if (e.OldItems != null)
            {
                foreach (object item in e.OldItems)
                {
                    ((AgreementAcceptView)item).PropertyChanged -= item_PropertyChanged;
                }
            }
        }

        /// <summary>
        /// A change to any item re-checks only the agreement at the current position.
        /// </summary>
        private void item_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            UpdateBtnState();
        }

        #endregion
        #region Methods

        /// <summary>
        /// An out-of-range position, including an empty list, disables the button.
        /// </summary>
        private void UpdateBtnState()
        {
            if (Agreements != null && Agreements.Count > _position)
            {
                BtnEnable = Agreements[_position].Accept;                
            }
            else
            {
                BtnEnable = false;
            }
        }

        /// <summary>
        /// Submits the state of every agreement, not just the current one, as policyId and accepted
        /// pairs.
        /// </summary>
        private async void AcceptAsync()
        {
            if (Agreements != null && Agreements.Count > 0)
            {
                IsLoading = true;
                var updateCurrentUserAgreementsResult = await APIv4.UpdateCurrentUserAgreementsAsync(Agreements?.Select(x => new CloudTAAPIv4.Models.CurrentUserAgreementUpdate { accepted = x.Accept, policyId = x.policyId })?.ToArray());
                // On success IsLoading stays true while the caller's command runs or the main page
                // is replaced. On failure the overlay is cleared and the API's ResultMessage is
                // shown.
                if (updateCurrentUserAgreementsResult.IsSuccess)
                {
                    if (_acceptedCommand != null)
                    {
                        _acceptedCommand.Execute(_acceptCommandParameter);
                    }
                    else
                    {
                        Application.Current.MainPage = new NavigationPage(new MINOZOMainPage());
                    }                    
                }
                else
                {
                    IsLoading = false;
                    await DisplayAlert(AppResource.Warning, updateCurrentUserAgreementsResult.ResultMessage, AppResource.Close);
                }
            }
        }

        /// <summary>
        /// On the first page the back button acts as cancel; on later pages it steps back one
        /// agreement, which recomputes the captions and button state.
        /// </summary>
        private async void DenyAsync()
        {
            if (Position == 0)
            {
                if (_cancelCommand != null)
                {
                    _cancelCommand.Execute(_cancelCommandParameter);
                }
                else
                {
                    // The default cancel clears app data before returning to the main page, with
                    // the loading overlay shown while it waits.
                    IsLoading = true;

                    // clear app data
                    await App.ClearAppData();

                    // user canceled, so bring them back to main page
                    IsLoading = false;
                    Application.Current.MainPage = new NavigationPage(new MINOZOMainPage());
                }
                
            } else
            {
                Position = _position - 1;
            }
        }

        /// <summary>
        /// Lets the web view load file URLs such as its local HTML. Any other URL is opened with
        /// Device.OpenUri and cancelled in the web view.
        /// </summary>
        private void WebView_Navigating(object sender, WebNavigatingEventArgs e)
        {
            try
            {
                // dont open a browser for static html
                if (e.Url.StartsWith("file"))
                {
                    IsLoading = false;
                    return;
                }

                // opens links in default browser
                IsLoading = false;
                Device.OpenUri(new Uri(e.Url));
                e.Cancel = true;

            }
            catch (Exception)
            {
                e.Cancel = false;
                IsLoading = false;
            }
        }

        /// <summary>
        /// The caller's command runs first. The base result is still returned, so the base class
        /// decides how the press is handled.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            if (_backPressCommand != null)
            {
                _backPressCommand.Execute(_backPressCommandParameter);
            }
            return base.OnBackButtonPressed();
        }

        #endregion
    }
}
