/*
 * Fetches announcements on construction and on refresh, and orders them so that priority "yes"
 * items come first and "no" items next, each group newest start date first. When there is nothing
 * to show or the call fails, an alert appears only if the announcement page is the current page.
 */
using MobileTAv4.API;
using MobileTAv4.Resources.Language;
using MobileTAv4.Views;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;

namespace MobileTAv4.ViewModels
{
    public class AnnouncementPageViewModel : BaseViewModel
    {
        List<AnnouncementData> _announcementList = new List<AnnouncementData>();
        public List<AnnouncementData> AnnouncementList
        {
            get
            {
                return _announcementList;
            }
            // Items whose priority is neither "yes" nor "no" are dropped. For example, [no A, yes
            // B, no C with a later start than A] becomes B, C, A.
            set
            {
                _announcementList = value;
                if (_announcementList != null)
                {
                    var getAnnouncementList = new List<AnnouncementData>();
                    var priorityYes = _announcementList
                                           .Where(p => p.priority == "yes")
                                           .OrderByDescending(d => d.startDate).ToList();
                    if (priorityYes != null && priorityYes.Count > 0)
                    {
                        getAnnouncementList.AddRange(priorityYes);
                    }
                    var priorityNo = _announcementList
                                           .Where(p => p.priority == "no")
                                           .OrderByDescending(d => d.startDate).ToList();
                    if (priorityNo != null && priorityNo.Count > 0)
                    {
                        getAnnouncementList.AddRange(priorityNo);
                    }
                    _announcementList = getAnnouncementList;
                }

                OnPropertyChanged(nameof(AnnouncementList));
            }
        }

        private bool _isRefreshing;
        public bool IsRefreshing { 
            get { return _isRefreshing; }
            set
            {
                _isRefreshing = value;
                OnPropertyChanged(nameof(IsRefreshing));
            }
        }
        /// <summary>
        /// A new Command is built on each get. A refresh is ignored while loading, and IsRefreshing
        /// is cleared at once, before the fetch finishes.
        /// </summary>
        public ICommand RefreshCommand
        {
            get
            {
                return new Command(() =>
                {
                    if (!IsLoading)
                    {
                        IsRefreshing = false;
                        GetAnnouncements();
                    }

                });
            }
        }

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
        public AnnouncementPageViewModel()
        {
            GetAnnouncements();
        }
        /// <summary>
        /// IsLoading is cleared in each branch before the list is set or an alert is awaited. A
        /// response without data takes the warning branch whatever its Success value is.
        /// </summary>
        private async void GetAnnouncements()
        {
            IsLoading = true;
            ResponseObject response = await MobileTA_API_Service.GetAnnouncement("", "");
            if (response.Success && response.HasData)
            {
                IsLoading = false;
                AnnouncementList = response.Data as List<AnnouncementData>;
            }
            else if (!response.HasData)
            {
                IsLoading = false;
                if (App.CurrentPageIs(typeof(AnnouncementPage)))
                    await Application.Current.MainPage.DisplayAlert(LocaleResource.Warning, LocaleResource.msgNoAnnouncement, LocaleResource.OK);
            }
            else
            {
                IsLoading = false;
                if (App.CurrentPageIs(typeof(AnnouncementPage)))
                    await Application.Current.MainPage.DisplayAlert(LocaleResource.Error, response.Message, LocaleResource.OK);
            }
        }
        /// <summary>
        /// Writes the field directly, bypassing the sorting setter, so no change event is raised.
        /// </summary>
        public void Cleanup()
        {
            this._announcementList = null;
        }
    }
}
