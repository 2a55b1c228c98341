/*
 * Partial view-model on the loading base that declares login-success, warning and navigation
 * hooks; LoginSuccess and Navigated are delegate properties any holder can replace, Warning is an
 * event.
 */
using MobileTAv4.Services;
using MobileTAv4.Services.Repository;
using MobileTAv4.Views;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace MobileTAv4.ViewModels
{
    public partial class LoginPageViewModel : Abstracts.Class_Loading
    {
        #region Events        
        public EventHandler LoginSuccess { get; set; }
        public event EventHandler<string> Warning;
        public EventHandler<Page> Navigated { get; set; }
        #endregion
    }
}
