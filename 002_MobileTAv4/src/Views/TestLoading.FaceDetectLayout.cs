/*
 * Runs a timed, three-step face-detection overlay on the TestLoading page when the button is
 * clicked. ShowFaceDetect shows the overlay, moves it from state 1 to 2 to 3 with delays, then
 * hides it. While the overlay is shown, a device timer cross-fades ProfileImg and ClockingImg, and
 * it keeps running as long as _IsFadingOn is true. HideFaceDetectLayout calls StopFading to clear
 * that flag and reset both images. The steps share state through bound properties such as
 * FaceDetectingText and the State*BackColor values.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace MobileTAv4.Views
{
    public partial class TestLoading : ContentPage
    {
        #region 顔検知中表示関連 
            /// <summary>
            /// The whole run takes about 4000 ms plus _FadeInterval. State 1 is set inside
            /// ShowFaceDetectLayout, so only states 2 and 3 are set here.
            /// </summary>
            async Task ShowFaceDetect()
            {
                ShowFaceDetectLayout();
                await Task.Delay(2000);

                SetStateFaceDectLayout(2);
                await Task.Delay(2000);

                SetStateFaceDectLayout(3);
                await Task.Delay(_FadeInterval);

                HideFaceDetectLayout();
            }
            // 顔検知表示用レイアウトの表示
            void ShowFaceDetectLayout()
            {
                IsFaceDetecting             = true;
                FaceDetectingText           = string.Empty;
                FrameBackColor              = Color.White;
                IndicationLayoutFlags       = _faceDetectIndicatiorLayoutFlag;
                IndicatiorLayoutBound       = _faceDetectIndicatiorLayoutBound;
                IndicatorSize               = 30;

                // Opacities are set first so the first FadeTo moves ProfileImg from 0 to 1 and
                // ClockingImg from 1 to 0.
                ProfileImg.Opacity = 0;
                ClockingImg.Opacity = 1;
                SetStateFaceDectLayout(1);
                StartFading();
            }

            void StartFading()
            {
                // Skips starting a second timer if fading is already on when the layout is shown
                // again.
                if(!_IsFadingOn)
                {
                    _IsFadingOn = true;
                    _FadingFlag = true;
                    ProfileImg.FadeTo(1, _FadeInterval);
                    ClockingImg.FadeTo(0, _FadeInterval);


                    // Each tick flips _FadingFlag and fades the two images the other way.
                    // Returning _IsFadingOn ends the timer on the first tick after StopFading
                    // clears it.
                    Device.StartTimer(TimeSpan.FromMilliseconds(_FadeInterval), () => {
                        if (_FadingFlag)
                        {
                            _FadingFlag = false;
                            ProfileImg.FadeTo(0, _FadeInterval);
                            ClockingImg.FadeTo(1, _FadeInterval);
                        }
                        else
                        {
                            _FadingFlag = true;
                            ProfileImg.FadeTo(1, _FadeInterval);
                            ClockingImg.FadeTo(0, _FadeInterval);
                        }
                        return _IsFadingOn;
                    });
                }
            }

            void StopFading()
            {
                _IsFadingOn = false;
                _FadingFlag = false;
                ProfileImg.Opacity = 0;
                ClockingImg.Opacity = 1;
                ProfileImg.CancelAnimations();
                ClockingImg.CancelAnimations();
            }

            // 顔検知表示用レイアウトの状態を指定された状態に変更する。
            // stateの値：1、2、3
            void SetStateFaceDectLayout(int state)
            {
                // Each state marks its own step and every earlier step with _processedColor. Any
                // other value leaves the text and colors unchanged.
                switch (state)
                {
                    case 1:
                        FaceDetectingText = _faceDetectState1Text;
                        State1BackColor = _processedColor;
                        State2BackColor = _unprocessed;
                        State3BackColor = _unprocessed;
                        break;
                    case 2:
                        FaceDetectingText = _faceDetectState2Text;
                        State1BackColor = _processedColor;
                        State2BackColor = _processedColor;
                        State3BackColor = _unprocessed;
                        break;
                    case 3:
                        FaceDetectingText = _faceDetectState3Text;
                        State1BackColor = _processedColor;
                        State2BackColor = _processedColor;
                        State3BackColor = _processedColor;
                        break;
                }
            }

            // 顔検知表示用レイアウトの非表示
            void HideFaceDetectLayout()
            {
                // Restores the non-detecting indicator layout and size (45, versus 30 while
                // detecting). StopFading runs last so the images end at ProfileImg 0 and
                // ClockingImg 1.
                IsFaceDetecting             = false;
                FaceDetectingText           = string.Empty;
                State1BackColor             = _unprocessed;
                State2BackColor             = _unprocessed;
                State3BackColor             = _unprocessed;
                FrameBackColor              = Color.Transparent;
                IndicationLayoutFlags = _unfaceDetectIndicatiorLayoutFlag;
                IndicatiorLayoutBound       = _unfaceDetectIndicatiorLayoutBound;
                IndicatorSize               = 45;

                StopFading();
            }
        #endregion

        async void Button_Clicked(object sender, EventArgs e)
        {
            // IsLoading stays true for the whole sequence, including the final hide step.
            IsLoading = true;
            await ShowFaceDetect();
            IsLoading = false;
        }
    }
}
