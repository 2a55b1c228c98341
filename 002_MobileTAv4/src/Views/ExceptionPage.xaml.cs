/*
 * Shows a stored list of exception records, newest first, lets the user open one, and lets them
 * clear all of them. The page is its own binding context, so the EXCList and IsLoading setters
 * raise change notifications that refresh the list and the loading overlay. The constructor loads
 * the records from the "APP_EXC_CACTH" key, and ClearCommand overwrites that same key with an
 * empty list.
 */
using MobileTAv4.Models;
using MobileTAv4.Resources.Language;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileTAv4.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ExceptionPage : ContentPage
    {
        List<ExceptionModel> _excList;
        public List<ExceptionModel> EXCList
        {
            get => _excList;
            set
            {
                _excList = value;
                OnPropertyChanged("EXCList");
            }
        }

        public ICommand ClearCommand => new Command(async () =>
        {
            // The tap is ignored while a save is running or when this page isn't current.
            // Otherwise the user must confirm before the stored list is replaced.
            if (!IsLoading && App.CurrentPageIs(typeof(ExceptionPage)))
            {
                bool isSure = await Application.Current.MainPage.DisplayAlert(LocaleResource.Warning, LocaleResource.msgClearAllException, LocaleResource.OK, LocaleResource.Cancel);

                if (isSure)
                {
                    IsLoading = true;
                    await App.SavePropertierData("APP_EXC_CACTH", new List<ExceptionModel>());
                    IsLoading = false;
                    EXCList = new List<ExceptionModel>();
                }
            }
        });

        bool _isLoading;
        public bool IsLoading
        {
            get => _isLoading;
            set
            {
                _isLoading = value;
                OnPropertyChanged("IsLoading");
            }
        }

        public ExceptionPage()
        {
            InitializeComponent();
            // loading_layout is raised last, so it ends up topmost in absLayout, above loading and
            // the list.
            absLayout.RaiseChild(loading);
            absLayout.RaiseChild(loading_layout);
            this.BindingContext = this;
            // This call isn't awaited, so the constructor returns at once and EXCList is filled
            // later through its setter.
            LoadExcList();
        }

        async void LoadExcList()
        {
            var resultList = await App.GetPropertierDataAsync<List<ExceptionModel>>("APP_EXC_CACTH");
            // A null result counts as no records: the user is warned, and an empty list is bound.
            if (resultList != null)
            {
                EXCList = resultList.OrderByDescending(x => x.ExcTime).ToList();
            }
            else
            {
                await Application.Current.MainPage.DisplayAlert(LocaleResource.Warning, LocaleResource.msgExceptionNotfound, LocaleResource.OK);
                EXCList = new List<ExceptionModel>();
            }
        }

        void LvNotification_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // Clearing the selection lets the same row be tapped again.
            lstException.SelectedItem = null;
            if (e.Item is ExceptionModel)
            {
                var exceptionModel = e.Item as ExceptionModel;
                if (exceptionModel != null)
                {
                    DisplayAlert(exceptionModel.Title, exceptionModel.ExcContent, LocaleResource.lblClose);
                }
            }
        }
    }
}
