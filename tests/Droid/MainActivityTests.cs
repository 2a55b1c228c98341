/*
 * Starts the app through AndroidHost and checks what MainActivity set up. MainActivity must have
 * registered itself as MainActivity.thisMainActivity and started App. App's main page must be a
 * NavigationPage rooted at MINOZOMainPage. Each service interface in the table must resolve
 * through DependencyService to its exact Android class.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Android.App;
using Android.Content;
using Luxand;
using MobileTAv4.Droid;
using MobileTAv4.Droid.Services;
using MobileTAv4.Droid.Services.BeaconServices;
using MobileTAv4.Services;
using MobileTAv4.Services.BeaconServices;
using MobileTAv4.Views;
using Xamarin.Forms;
using Xunit;
using Application = Xamarin.Forms.Application;

namespace MobileTAv4.Tests.Droid
{
    /// <summary>
    /// This collection is shared with the other tests that touch App's static state, so they never
    /// run at the same time.
    /// </summary>
    [Collection("App static state")]
    public class MainActivityTests
    {
        [Fact]
        public void MainActivityStartsTheAppOnItsMainPageWithTheAndroidServices()
        {
            var activity = AndroidHost.Start();

            Assert.Same(activity, MainActivity.thisMainActivity);
            Assert.IsType<App>(Application.Current);
            var navigation = Assert.IsType<NavigationPage>(Application.Current.MainPage);
            Assert.IsType<MINOZOMainPage>(navigation.RootPage);

            // Maps each interface the shared code asks for to the Android class expected to answer
            // it. Adding a service means adding its pair here.
            var implementations = new Dictionary<Type, Type>
            {
                [typeof(IAnimation)] = typeof(AnimationServices),
                [typeof(IApplication)] = typeof(ApplicationServices),
                [typeof(IBadge)] = typeof(BadgeServices),
                [typeof(IBeaconManager)] = typeof(BeaconManager),
                [typeof(IBLEPermission)] = typeof(BLEPermissionServices),
                [typeof(IBrightnessService)] = typeof(BrightnessService),
                [typeof(ICheckWifiService)] = typeof(CheckWifiService),
                [typeof(IExifOrientation)] = typeof(ExifOrientationServices),
                [typeof(IGoogle)] = typeof(GoogleServices),
                [typeof(IHideKeyboard)] = typeof(HideKeyboardServices),
                [typeof(IKeyboardNotifications)] = typeof(KeyboardNotifications),
                [typeof(ILocalize)] = typeof(LocalizeServices),
                [typeof(IMemoryService)] = typeof(MemoryService),
                [typeof(INativeImage)] = typeof(NativeImageServices),
                [typeof(IPhotoServices)] = typeof(PhotoServices),
                [typeof(ISoundEffect)] = typeof(SoundEffectServices),
                [typeof(IToastMessage)] = typeof(ToastService),
            };
            foreach (var pair in implementations)
            {
                // DependencyService.Get<T> is generic, so reflection builds Get<T> for each
                // interface at run time. GlobalInstance asks for the one shared instance rather
                // than a new one.
                var get = typeof(DependencyService).GetMethod(nameof(DependencyService.Get)).MakeGenericMethod(pair.Key);
                // Assert.IsType needs the exact class; a subclass of the expected class would
                // fail.
                Assert.IsType(pair.Value, get.Invoke(null, new object[] { DependencyFetchTarget.GlobalInstance }));
            }
        }
    }
}
