/*
 * Turns camera events into face-check prompts and, while clocking is active, into a throttled face
 * comparison that ends in a saved clocking. CameraView_FaceFounded screens each detected frame by
 * face size, centering and optional liveness, sets the prompt text and back color, and passes a
 * passing frame to CompairingFaceAsync. That method runs one comparison at a time, at most once
 * per _comparingInterval. With face verification on, it matches the frame's template against
 * _currentFaceTemplate; with it off, it goes straight to saving, and either way a save sends the
 * frame as base64 JPEG to SaveClockingAsync on the main thread. StartVerify and CancelVerify
 * switch OnClocking and the SDK's verify mode together and reset the shared liveness and
 * similarity counters; the iOS handlers move the content up and down around the keyboard.
 */
using CloudTAAPIv4.Models;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Luxand;
using static Luxand.FacesProcessor;
using MobileTAv4.CustomCamera;
using FaceSDK;
using CloudTAAPIv4;
using MobileTAv4.Services;
using MobileTAv4.Resources;

namespace MobileTAv4.Views
{
    public partial class LuxandClockingPage : ContentPage
    {
        /// <summary>
        /// Maps a camera status report to a prompt and a back color, and adds the report's liveness
        /// to the running totals. The work is posted to the main thread, so the bound properties
        /// are set there whatever thread raised the event.
        /// </summary>
        private void _cameraView_StatusReported(object sender, FaceProcessReportData e)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                switch (e.Status)
                {
                    case FaceProcessStatus.LivenessFailed:
                        VerifyInfo = AppResource.LivenessFailed;
                        break;
                    case FaceProcessStatus.FaceToClosed:
                        VerifyInfo = AppResource.YourFaceTooClose;
                        break;
                    case FaceProcessStatus.FaceToFar:
                        VerifyInfo = AppResource.PleaseMoveFaceCloser;
                        break;
                    case FaceProcessStatus.FaceAwayFromCenter:
                        VerifyInfo = AppResource.PleaseMoveFaceCenter;
                        break;
                    case FaceProcessStatus.ReadyForComparing:
                        // The extra line shows only once the failed-match count is strictly above
                        // the limit: with a limit of 3, counts 0 to 3 give the plain text and a
                        // count of 4 gives both texts joined by a newline.
                        if (_FalseComparingCount > _FalseComparingToShowExtend)
                        {
                            VerifyInfo = string.Join(Environment.NewLine, AppResource.OnCompairingFace, AppResource.ExtendOnCompairing);
                        }
                        else
                        {
                            VerifyInfo = AppResource.OnCompairingFace;
                        }
                        break;
                    case FaceProcessStatus.NoFace:
                    // NoFace and any status not listed above share this branch, and
                    // _faceSDKInitialed chooses between the no-face text and the init-failed text.
                    default:
                        if (_faceSDKInitialed)
                        {
                            VerifyInfo = AppResource.FaceNotFound;
                        }
                        else
                        {
                            VerifyInfo = AppResource.FaceSDKInitialFailedTapToRetry;
                        }
                        break;
                }

                // The four framing or liveness problems share one back color, ReadyForComparing
                // has its own, and all others share a third. CameraView_FaceFounded and
                // CancelVerify use the same three hex values, so change them together.
                switch (e.Status)
                {
                    case FaceProcessStatus.LivenessFailed:
                    case FaceProcessStatus.FaceToClosed:
                    case FaceProcessStatus.FaceToFar:
                    case FaceProcessStatus.FaceAwayFromCenter:
                        InfoBackColor = Color.FromHex("#B3FF0000");
                        break;
                    case FaceProcessStatus.ReadyForComparing:
                        InfoBackColor = Color.FromHex("#B3008000");
                        break;
                    case FaceProcessStatus.NoFace:
                    default:
                        InfoBackColor = Color.FromHex("#B3808080");
                        break;
                }

                // The sum and the count are only added to when at least one face was reported, so
                // frames with no face leave both unchanged.
                if (e.FaceCount > 0)
                {
                    _livenessSum += e.SumLiveness;
                    _livenessTimeCount += e.FaceCount;
                }
            });
        }

        /// <summary>
        /// Clearing IsCameraAvailable makes CompairingFaceAsync refuse new comparisons.
        /// CancelVerify does nothing while a comparison is running, so clocking can stay on after
        /// this call.
        /// </summary>
        private void CloseCamera()
        {
            if (_cameraView.IsCameraOpen)
            {
                IsCameraAvailable = false;
            }
            if (OnClocking)
            {
                CancelVerify();
            }
        }

        private void CameraSwitch_Tapped(object sender, EventArgs e)
        {
            if (_cameraView != null)
            {
                if (_cameraView.IsCameraOpen)
                {
                    // Flips between the front and rear camera, but only while the camera is open;
                    // taps while it is closed are ignored.
                    _cameraView.CameraOptions = _cameraView.CameraOptions == CameraOptions.Front ? CameraOptions.Rear : CameraOptions.Front;
                }
            }
        }

        private void ShowData_Tapped(object sender, EventArgs e)
        {
            var s = !ShowData;
            // The keyboard is hidden only when the data panel is about to be hidden.
            if (!s)
            {
                var helper = DependencyService.Get<IHideKeyboard>();
                helper?.hideKeyboard();
            }
            // In fixed detail mode this always ends as false, so the panel cannot be opened here.
            ShowData = s && !_fixDetailMode;
        }

        private void CameraView_OnAvailable(object sender, bool e)
        {
        }

        /// <summary>
        /// Photo and Default captures complete the pending MediaCapturedTask with the event args,
        /// and Video captures leave it untouched. TrySetResult means a capture that arrives after
        /// the task already has a result is dropped.
        /// </summary>
        private void CameraView_MediaCaptured(object sender, MediaCapturedEventArgs e)
        {
            switch (_cameraView.CaptureMode)
            {
                case CameraCaptureMode.Photo:
                    if (MediaCapturedTask != null)
                    {
                        MediaCapturedTask.TrySetResult(e);
                    }
                    return;
                case CameraCaptureMode.Video:
                    return;
                case CameraCaptureMode.Default:
                    if (MediaCapturedTask != null)
                    {
                        MediaCapturedTask.TrySetResult(e);
                    }
                    return;
            }
        }

        /// <summary>
        /// A failed capture completes the same pending task with null, so the code awaiting it has
        /// to handle a null result.
        /// </summary>
        private void CameraView_MediaCaptureFailed(object sender, string e)
        {
            if (MediaCapturedTask != null)
            {
                MediaCapturedTask.TrySetResult(null);
            }
        }

        /// <summary>
        /// Runs the per-frame face check and ignores every frame while not clocking. Under the
        /// lock, a frame that arrives while a comparison is running returns at once, without
        /// changing the prompt or the liveness totals.
        /// </summary>
        private void CameraView_FaceFounded(object sender, FaceDetectResultArgs e)
        {
            if (OnClocking)
            {
                lock (_lockFaceFounded)
                {
                    if (_onFaceComparing)
                    {
                        return;
                    }

                    // A frame passes if any one face meets every limit at once: width ratio inside
                    // the min and max, both center offsets no larger than _faceCenterOffsetRatio,
                    // and, when liveness is on, liveness strictly above the threshold. For
                    // example, with limits of 0.3 to 0.6, a face of width 0.25 fails even if it is
                    // centered and live.
                    var isFaceMatch = e.FaceDatas != null && e.FaceDatas.Count() > 0 && e.FaceDatas.Any(f => (!_enableLiveness || f.Liveness > _livenessThreshold)
                        && f.FaceWidthRatio <= _faceWidhtRatioMax && f.FaceWidthRatio >= _faceWidthRatioMin
                        && f.FaceCenterOffesetRatioX <= _faceCenterOffsetRatio && f.FaceCenterOffesetRatioY <= _faceCenterOffsetRatio);

                    if (e.FaceCount > 0)
                    {
                        if (isFaceMatch)
                        {
                            InfoBackColor = Color.FromHex("#B3008000");
                        }
                        else
                        {
                            InfoBackColor = Color.FromHex("#B3FF0000");
                        }
                    }
                    else
                    {
                        InfoBackColor = Color.FromHex("#B3808080");
                    }

                    // Uses the same size and centering filter without the liveness test, so
                    // liveness is only added to the totals for well-framed faces.
                    var availableFaceData = e.FaceDatas != null && e.FaceDatas.Count() > 0 ? e.FaceDatas.Where(f => f.FaceWidthRatio <= _faceWidhtRatioMax && f.FaceWidthRatio >= _faceWidthRatioMin
                            && f.FaceCenterOffesetRatioX <= _faceCenterOffsetRatio
                            && f.FaceCenterOffesetRatioY <= _faceCenterOffsetRatio) : null;
                    if (availableFaceData != null && availableFaceData.Count() > 0)
                    {
                        _livenessTimeCount += availableFaceData.Count();
                        _livenessSum += availableFaceData.Sum(x => x.Liveness);
                    }

                    // The prompts are checked in order: match, then every face off-center, every
                    // face too small, every face too large, and every face below the liveness
                    // threshold. Mixed faults fall through to the last branch: one face off-center
                    // and another too small fits no All test, so the no-face text is shown.
                    if (isFaceMatch)
                    {
                        if (_FalseComparingCount > _FalseComparingToShowExtend)
                        {
                            VerifyInfo = string.Join(Environment.NewLine, AppResource.OnCompairingFace, AppResource.ExtendOnCompairing);
                        }
                        else
                        {
                            VerifyInfo = AppResource.OnCompairingFace;
                        }
                        // This is an async void call that is not awaited, so the lock is released
                        // at once; CompairingFaceAsync guards itself with its own lock and with
                        // _onFaceComparing.
                        CompairingFaceAsync(e.ImageData);
                    }
                    else if (e.FaceCount > 0 && e.FaceDatas.All(x => x.FaceCenterOffesetRatioX > _faceCenterOffsetRatio || x.FaceCenterOffesetRatioY > _faceCenterOffsetRatio))
                    {
                        VerifyInfo = AppResource.PleaseMoveFaceCenter;
                    }
                    else if (e.FaceCount > 0 && e.FaceDatas.All(x => x.FaceWidthRatio < _faceWidthRatioMin))
                    {
                        VerifyInfo = AppResource.PleaseMoveFaceCloser;
                    }
                    else if (e.FaceCount > 0 && e.FaceDatas.All(x => x.FaceWidthRatio > _faceWidhtRatioMax))
                    {
                        VerifyInfo = AppResource.YourFaceTooClose;
                    }
                    else if (e.FaceCount > 0 && _enableLiveness && e.FaceDatas.All(x => x.Liveness < _livenessThreshold))
                    {
                        VerifyInfo = AppResource.LivenessFailed;
                    }
                    else
                    {
                        if (_faceSDKInitialed)
                        {
                            VerifyInfo = AppResource.FaceNotFound;
                        }
                        else
                        {
                            VerifyInfo = AppResource.FaceSDKInitialFailedTapToRetry;
                        }
                    }

                    // The debug text lists one line per face, with liveness to four decimals and
                    // width and X offset to two, and is cleared when the frame has no face.
                    if (IsDebug)
                    {
                        List<string> infos = new List<string>();
                        infos.Add($"Face Count : {e.FaceCount}");
                        if (e.FaceCount > 0)
                        {
                            foreach (var faceData in e.FaceDatas)
                            {
                                infos.Add($"Liveness : {faceData.Liveness.ToString("n4")} , F-Width : {faceData.FaceWidthRatio.ToString("n2")} , F-Offset : {faceData.FaceCenterOffesetRatioX.ToString("n2")}");
                            }
                            _livenessDebugInfo = string.Join(Environment.NewLine, infos);
                            UpdateDebugInfo();
                        }
                        else
                        {
                            _livenessDebugInfo = string.Empty;
                            UpdateDebugInfo();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Joins the liveness and verify debug texts and skips whichever is empty; if both are
        /// empty the shown text becomes empty.
        /// </summary>
        private void UpdateDebugInfo()
        {
            List<string> debugInfo = new List<string>();
            if (!string.IsNullOrEmpty(_livenessDebugInfo))
            {
                debugInfo.Add(_livenessDebugInfo);
            }
            if (!string.IsNullOrEmpty(_verifyDebugInfo))
            {
                debugInfo.Add(_verifyDebugInfo);
            }

            if (debugInfo.Count > 0)
            {
                DebugInfo = string.Join(Environment.NewLine, debugInfo);
            }
            else
            {
                DebugInfo = string.Empty;
            }

        }

        /// <summary>
        /// Runs the SDK init again and stores the result, which decides whether prompts show the
        /// no-face text or the init-failed text. It is async void, so callers cannot await its
        /// completion.
        /// </summary>
        public async void ForceInitialFaceSDKAsync()
        {
            _faceSDKInitialed = await Luxand.FacesProcessor.InitAsync();
        }

        /// <summary>
        /// Checking and setting _onFaceComparing under the lock lets only one comparison start at a
        /// time. The call also needs the camera to be available and a current template to exist.
        /// </summary>
        private async void CompairingFaceAsync(ImageData pImageData)
        {
            lock (_lockFaceComapairing)
            {
                if (_onFaceComparing || !IsCameraAvailable || _currentFaceTemplate == null)
                {
                    return;
                }
                // This throttles comparisons: with a 1 s interval and a last start 0.4 s ago, the
                // frame is dropped, and _lastComparing is only updated when a comparison actually
                // starts.
                if (DateTime.Now - _lastComparing < _comparingInterval)
                {
                    return;
                }

                _onFaceComparing = true;
                _lastComparing = DateTime.Now;
            }
            try
            {
                // Calls the platform INativeImage Clone on a worker thread and uses its result for
                // the rest of the comparison.
                var imageData = await Task.Run(() =>
                {
                    return DependencyService.Get<Luxand.INativeImage>().Clone(pImageData);
                });
                // With face verification off, any frame that reaches this point is saved without
                // template matching.
                if (_enableFaceVerification)
                {
                    // If template extraction or matching fails, the method only clears the verify
                    // debug text, and the match counters stay unchanged.
                    var getFaceTemplateReq = await App._luxandService.GetFaceTemplateAsync(imageData.Data, imageData.Width, imageData.Height);
                    if (getFaceTemplateReq.Success)
                    {
                        var matchingReq = await App._luxandService.MatchingAsync(_currentFaceTemplate, getFaceTemplateReq.FaceTemplate);
                        if (matchingReq.Success)
                        {
                            _matchingTimeCount++;
                            _similarSum += matchingReq.Similar;

                            // Similarity at or above the threshold saves the clocking: with a
                            // threshold of 0.8, 0.80 saves, while 0.79 adds one failed match,
                            // which can push the prompt past the extended-text limit.
                            if (matchingReq.Similar >= _similarThresold)
                            {
                                byte[] jpegDatas = null;
                                var datas = DependencyService.Get<Luxand.INativeImage>();
                                if (datas != null)
                                {
                                    jpegDatas = datas.NativeImageObjectToJpegDatas(imageData.NativeImageObject);
                                }

                                // The save is only posted to the main thread, so the finally block
                                // clears _onFaceComparing before SaveClockingAsync finishes.
                                Device.BeginInvokeOnMainThread(() =>
                                {
                                    SaveClockingAsync(Convert.ToBase64String(jpegDatas));
                                });
                            }
                            else
                            {
                                _FalseComparingCount++;
                            }

                            if (IsDebug)
                            {
                                _verifyDebugInfo = $"Similar : {matchingReq.Similar.ToString("n4")}";
                                UpdateDebugInfo();
                            }
                        }
                        else
                        {
                            if (IsDebug)
                            {
                                _verifyDebugInfo = string.Empty;
                                UpdateDebugInfo();
                            }
                        }
                    }
                    else
                    {
                        if (IsDebug)
                        {
                            _verifyDebugInfo = string.Empty;
                            UpdateDebugInfo();
                        }
                    }
                }
                else
                {
                    byte[] jpegDatas = null;
                    var datas = DependencyService.Get<Luxand.INativeImage>();
                    if (datas != null)
                    {
                        jpegDatas = datas.NativeImageObjectToJpegDatas(imageData.NativeImageObject);
                    }

                    Device.BeginInvokeOnMainThread(() =>
                    {
                        SaveClockingAsync(Convert.ToBase64String(jpegDatas));
                    });
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.WriteLine(ex);
            }
            finally
            {
                _onFaceComparing = false;
            }
        }

        private void SetClockingImage(string clockingImage64)
        {
            // The stream factory decodes the base64 text again each time the image source opens
            // the stream.
            ClockingImage = ImageSource.FromStream(() => { return new MemoryStream(Convert.FromBase64String(clockingImage64)); });
            ShowClockingImage = true;
        }

        private void ClearClockingImage()
        {
            ShowClockingImage = false;
            ClockingImage = null;
        }

        /// <summary>
        /// Works as a toggle: with a project selected it clears the selection and resets the icon;
        /// with none selected it opens the search page.
        /// </summary>
        private void ProjectIconTab()
        {
            if (_projectId != null)
            {
                ProjectName = string.Empty;
                _projectId = null;
                ProjectIcon = "fas-search";
                ProjectIconColor = Color.Gray;
            }
            else
            {
                PushProjectPage();
            }
        }

        private void PushProjectPage()
        {
            var searchPoj = new SearchProjectPage();

            // The page subscribes to selection before pushing, so a project picked there sets the
            // id, the name and the clear icon through SearchProjectPage_ProjectSelected.
            searchPoj.ProjectSelected += SearchProjectPage_ProjectSelected;

            Navigation.PushAsync(searchPoj);
        }

        private void SearchProjectPage_ProjectSelected(object sender, ProjectViewDTO e)
        {
            _projectId = e.id;
            ProjectName = e.projectName;
            ProjectIcon = "fas-times";
            ProjectIconColor = Color.Red;
        }

        /// <summary>
        /// With face verification on, clocking cannot start without a profile picture or with a
        /// profile picture that has no face. In those cases an alert is shown and OnClocking stays
        /// false.
        /// </summary>
        private async void StartVerify()
        {
            if (_enableFaceVerification && _isNoProfilePic)
            {
                await Application.Current.MainPage.DisplayAlert(AppResource.DailogTitle, AppResource.PleaseAddProfilePicture, AppResource.Close);
                return;
            }
            else if (_enableFaceVerification && _isProfileNoFace)
            {
                await Application.Current.MainPage.DisplayAlert(AppResource.DailogTitle, AppResource.NoFaceInProfilePicture, AppResource.Close);
                return;
            }

            OnClocking = true;

            // OnClocking gates CameraView_FaceFounded, and the SDK's verify mode is switched on
            // alongside it; CancelVerify switches both off again.
            Luxand.FacesProcessor.EnableVerify();

            ShowData = false;
            _FalseComparingCount = 0;
            // The counters and timestamp are reset so that every session's totals start from zero.
            _startVerifyStamp = DateTime.Now;

            _livenessTimeCount = 0;
            _livenessSum = 0;
            _matchingTimeCount = 0;
            _similarSum = 0;

            SetButtonLayoutVisibility();
        }

        private void CancelVerify()
        {
            // Cancelling does nothing while a comparison is running, so a cancel at that moment
            // leaves clocking on.
            if (_onFaceComparing)
            {
                return;
            }
            OnClocking = false;

            Luxand.FacesProcessor.DisableVerify();

            ShowData = !_fixDetailMode;
            // Also clears the chosen in/out mode, so the next session starts without one.
            _selectedInOutMode = null;
            _FalseComparingCount = 0;
            _startVerifyStamp = null;

            _livenessTimeCount = 0;
            _livenessSum = 0;
            _matchingTimeCount = 0;
            _similarSum = 0;


            // Puts the prompt and back color back to the no-face state used for frames without a
            // face.
            VerifyInfo = AppResource.FaceNotFound;
            InfoBackColor = Color.FromHex("#B3808080");

            SetButtonLayoutVisibility();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // On iOS only, resets the content offset, unfocuses the comment editor and subscribes
            // to keyboard notifications. OnDisappearing removes the same handler and stops
            // listening, so the two must stay paired.
            if (Device.RuntimePlatform == "iOS")
            {
                content.TranslateTo(0, 0, 0);
                editComment.Unfocus();
                DependencyService.Get<IKeyboardNotifications>().KeyboardShowing += LuxandClockingPage_KeyboardShowing;
                DependencyService.Get<IKeyboardNotifications>().StartListening();
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            if (Device.RuntimePlatform == "iOS")
            {
                DependencyService.Get<IKeyboardNotifications>().KeyboardShowing -= LuxandClockingPage_KeyboardShowing;
                DependencyService.Get<IKeyboardNotifications>().StopListening();
            }
        }

        private void LuxandClockingPage_KeyboardShowing(object sender, EventArgs e)
        {
            if (Device.RuntimePlatform == "iOS")
            {
                // Reads the height from KeyboardHeightEventArgs and moves the content up by that
                // height immediately, with no animation.
                var k = (e as KeyboardHeightEventArgs).Height;
                content.TranslateTo(0, -k, 0);
            }
        }

        /// <summary>
        /// Leaving this entry on iOS moves the content back to its resting position.
        /// </summary>
        private void BorderlessEntry_Unfocused(object sender, FocusEventArgs e)
        {
            if (Device.RuntimePlatform == "iOS")
            {
                content.TranslateTo(0, 0, 0);
            }
        }

        private void editComment_Unfocused(object sender, FocusEventArgs e)
        {
            // Same as for the entry: on iOS the content is moved back to its resting position when
            // the comment editor loses focus.
            if (Device.RuntimePlatform == "iOS")
            {
                content.TranslateTo(0, 0, 0);
            }
        }

    }

}
