/*
 * Plays the bundled Beep.mp3 asset through a new Android MediaPlayer on each call, starting
 * playback from the Prepared handler.
 */
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Media;
using MobileTAv4.Droid.Services;
using MobileTAv4.Services;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Application = Android.App.Application;

[assembly: Dependency(typeof(SoundEffectServices))]
namespace MobileTAv4.Droid.Services
{
    public class SoundEffectServices : ISoundEffect
    {
        private MediaPlayer _mediaPlayer;
        public async Task PlayBeepSound()
        {
            _mediaPlayer = new MediaPlayer();
            AssetFileDescriptor file = Application.Context.Assets.OpenFd("Beep.mp3");
            _mediaPlayer.Prepared += (s, e) =>
            {
                _mediaPlayer.Start();
            };
            // The asset sits inside the app package, so the data source needs the descriptor's
            // start offset and length, not just the descriptor.
            await _mediaPlayer.SetDataSourceAsync(file.FileDescriptor,
                                                file.StartOffset,
                                                file.Length);
            _mediaPlayer.Prepare();
        }
    }
}
