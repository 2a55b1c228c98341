using System;
using Android.Graphics;
using Android.Views;
using MobileTAv4.Services;
using Plugin.CurrentActivity;

[assembly: Xamarin.Forms.Dependency(typeof(MobileTAv4.Droid.Services.KeyboardNotifications))]
namespace MobileTAv4.Droid.Services
{
    /// <summary>
    /// Watches the window's layout: when the visible part shrinks by more than a sixth of the
    /// screen, the soft keyboard has come up and KeyboardShowing is raised with its height.
    /// </summary>
    public class KeyboardNotifications : IKeyboardNotifications
    {
        public event EventHandler KeyboardShowing;

        View _rootView;
        bool _keyboardShown;

        public void StartListening()
        {
            _rootView = CrossCurrentActivity.Current.Activity.Window.DecorView;
            _rootView.ViewTreeObserver.GlobalLayout += RootView_GlobalLayout;
        }

        public void StopListening()
        {
            if (_rootView != null)
                _rootView.ViewTreeObserver.GlobalLayout -= RootView_GlobalLayout;
            _rootView = null;
            _keyboardShown = false;
        }

        void RootView_GlobalLayout(object sender, EventArgs e)
        {
            var visible = new Rect();
            _rootView.GetWindowVisibleDisplayFrame(visible);
            var screenHeight = _rootView.Context.Resources.DisplayMetrics.HeightPixels;
            var keyboardHeight = screenHeight - visible.Bottom;
            var shown = keyboardHeight > screenHeight / 6;
            if (shown && !_keyboardShown)
                KeyboardShowing?.Invoke(this, new KeyboardHeightEventArgs(keyboardHeight));
            _keyboardShown = shown;
        }
    }
}
