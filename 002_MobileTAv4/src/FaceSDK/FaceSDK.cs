/*
 * Wraps the native Luxand FSDK face library. It turns an image file or a raw 32-bit pixel buffer
 * into a face template, compares two templates for similarity, and scores liveness from facial
 * feature points. Each image call runs the same chain: load the image into an FSDK handle, detect
 * a face or its features, then extract a template or attribute, stopping at the first non-OK
 * return code and putting that code in the result's Message. The handle is freed in a finally
 * block whenever loading succeeded, and each stage's wall-clock time is recorded in milliseconds.
 * Async variants run the same native calls one stage per await through Task.Run, and no method
 * lets an exception escape.
 */
using System;
using System.Globalization;
using System.Threading.Tasks;
using Luxand;

namespace FaceSDK
{
    /// <summary>
    /// Stateless helpers over the static FSDK API. LuxandService checks its initialization flag,
    /// and repeats InitializeLibrary when that flag is false, before forwarding a request to the
    /// image and matching methods here.
    /// </summary>
    internal static class InternalFSDK
    {
        // call to get face template
        internal static LuxandGetFaceTemplateResult GetFaceTemplate(string path)
        {
            // iImage holds the native image handle. It is meaningful only when imageLoaded is
            // true, and that is the condition the finally block uses to release it.
            int iImage = 0;
            bool imageLoaded = false;
            try
            {
                // Stage times are differences of DateTime.Now readings, so they carry the clock's
                // resolution. On any early return all three times stay 0 and FaceTemplate stays
                // null.
                DateTime timeStart = DateTime.Now;
                int r = FSDK.LoadImageFromFile(ref iImage, path);
                // imageLoaded is set before the failure check so that every later exit frees the
                // handle in finally: the early returns below, the success return and any
                // exception.
                imageLoaded = r == FSDK.FSDKE_OK;
                if (r != FSDK.FSDKE_OK)
                {
                    return new LuxandGetFaceTemplateResult()
                    {
                        Message = String.Format("Load image failed with code {0}", r),
                        Success = false,
                    };
                }

                // The load time is taken only after the OK check, so it exists only for a
                // successful load.
                TimeSpan load = DateTime.Now - timeStart;
                timeStart = DateTime.Now;
                FSDK.TFacePosition facePosition = new FSDK.TFacePosition();
                // facePosition is filled for the detected face and then passed on to template
                // extraction, so detection must succeed and come first.
                r = FSDK.DetectFace(iImage, ref facePosition);
                if (r != FSDK.FSDKE_OK)
                {
                    return new LuxandGetFaceTemplateResult()
                    {
                        Message = String.Format("Detect face failed with code {0}", r),
                        Success = false,
                    };

                }
                TimeSpan detect = DateTime.Now - timeStart;

                timeStart = DateTime.Now;
                // The empty array only satisfies definite assignment. The out parameter replaces
                // it, and on a non-OK code the array is never placed in a result.
                byte[] result = new byte[0];
                r = FSDK.GetFaceTemplateInRegion(iImage, ref facePosition, out result);
                if (r != FSDK.FSDKE_OK)
                {
                    return new LuxandGetFaceTemplateResult()
                    {
                        Message = String.Format("Get face template failed with code {0}", r),
                        Success = false,
                    };
                }
                TimeSpan template = DateTime.Now - timeStart;

                // Only this return sets Success true, and it is the only one that fills the
                // template and the three timings.
                return new LuxandGetFaceTemplateResult()
                {
                    Success = true,
                    FaceTemplate = result,
                    Message = "Get face template success.",
                    LoadImageTime = load.TotalMilliseconds,
                    DetectFaceTime = detect.TotalMilliseconds,
                    GetTemplateTime = template.TotalMilliseconds
                };
            }
            catch (Exception ex)
            {
                // Any exception, including one raised by a native call, becomes a failed result
                // carrying only the exception message; the timings and FaceTemplate keep their
                // defaults.
                return new LuxandGetFaceTemplateResult()
                {
                    Success = false,
                    Message = string.Format("Exception : {0}", ex.Message)
                };
            }
            finally
            {
                // Runs after whichever return above was taken, so the handle is released once per
                // successful load and never for a failed one.
                if (imageLoaded) FSDK.FreeImage(iImage);
            }
        }

        // call to get face template width detail
        internal static LuxandGetFaceTemplateResultWidthDetail GetFaceTemplateWidthDetail(string path)
        {
            // Same load, detect and extract stages as the file overload, plus a read of the image
            // size so the caller can relate the face to the frame through FaceTemplateDetail.
            int iImage = 0;
            bool imageLoaded = false;
            try
            {
                DateTime timeStart = DateTime.Now;
                int r = FSDK.LoadImageFromFile(ref iImage, path);
                imageLoaded = r == FSDK.FSDKE_OK;
                if (r != FSDK.FSDKE_OK)
                {
                    return new LuxandGetFaceTemplateResultWidthDetail()
                    {
                        Message = String.Format("Load image failed with code {0}", r),
                        Success = false,
                    };
                }

                // Timing and cleanup follow the same rules as GetFaceTemplate; the size queries
                // below are not timed.
                TimeSpan load = DateTime.Now - timeStart;
                timeStart = DateTime.Now;
                FSDK.TFacePosition facePosition = new FSDK.TFacePosition();
                r = FSDK.DetectFace(iImage, ref facePosition);
                if (r != FSDK.FSDKE_OK)
                {
                    return new LuxandGetFaceTemplateResultWidthDetail()
                    {
                        Message = String.Format("Detect face failed with code {0}", r),
                        Success = false,
                    };

                }
                TimeSpan detect = DateTime.Now - timeStart;

                timeStart = DateTime.Now;
                byte[] result = new byte[0];
                r = FSDK.GetFaceTemplateInRegion(iImage, ref facePosition, out result);
                if (r != FSDK.FSDKE_OK)
                {
                    return new LuxandGetFaceTemplateResultWidthDetail()
                    {
                        Message = String.Format("Get face template failed with code {0}", r),
                        Success = false,
                    };
                }
                TimeSpan template = DateTime.Now - timeStart;

                // The size is read only after a template exists, so a failure here discards a
                // template that was already extracted and returns Success false.
                int width = 0;
                int height = 0;
                r = FSDK.GetImageWidth(iImage, ref width);
                if (r != FSDK.FSDKE_OK)
                {
                    return new LuxandGetFaceTemplateResultWidthDetail()
                    {
                        Message = String.Format("Get image width failed with code {0}", r),
                        Success = false,
                    };
                }

                r = FSDK.GetImageHeight(iImage, ref height);
                if (r != FSDK.FSDKE_OK)
                {
                    return new LuxandGetFaceTemplateResultWidthDetail()
                    {
                        Message = String.Format("Get image height failed with code {0}", r),
                        Success = false,
                    };
                }

                // The detection values are copied unchanged into FaceDetail. Example: a FaceWidth
                // of 200 with an ImageWidth of 800 later gives a WRatio of 0.25.
                FaceTemplateDetail detail = new FaceTemplateDetail()
                {
                    FaceWidth = facePosition.w,
                    FaceX = facePosition.xc,
                    FaceY = facePosition.yc,
                    ImageHeight = height,
                    ImageWidth = width
                };

                // FaceDetail is set only here, so it is null in every failed result.
                return new LuxandGetFaceTemplateResultWidthDetail()
                {
                    Success = true,
                    FaceTemplate = result,
                    Message = "Get face template success.",
                    LoadImageTime = load.TotalMilliseconds,
                    DetectFaceTime = detect.TotalMilliseconds,
                    GetTemplateTime = template.TotalMilliseconds,
                    FaceDetail = detail
                };
            }
            catch (Exception ex)
            {
                // As in the other methods, an exception leaves FaceDetail, the timings and the
                // template unset.
                return new LuxandGetFaceTemplateResultWidthDetail()
                {
                    Success = false,
                    Message = string.Format("Exception : {0}", ex.Message)
                };
            }
            finally
            {
                if (imageLoaded) FSDK.FreeImage(iImage);
            }
        }

        // call to get face template
        internal static LuxandGetFaceTemplateResult GetFaceTemplate(byte[] data,int width,int height)
        {
            int iImage = 0;
            bool imageLoaded = false;
            try
            {
                DateTime timeStart = DateTime.Now;
                // The buffer is read as 32-bit colour with a row stride of width * 4 bytes, so
                // rows must be packed with no padding. Example: a 640x480 frame has a 2560-byte
                // stride and covers 1,228,800 bytes.
                int r = FSDK.LoadImageFromBuffer(ref iImage, data, width, height, width * 4, FSDK.FSDK_IMAGEMODE.FSDK_IMAGE_COLOR_32BIT);
                imageLoaded = r == FSDK.FSDKE_OK;
                if (r != FSDK.FSDKE_OK)
                {
                    return new LuxandGetFaceTemplateResult()
                    {
                        Message = String.Format("Load image failed with code {0}", r),
                        Success = false,
                    };
                }

                // From here on the stages, timings and failure messages are identical to the file
                // overload; only the source of the pixels differs.
                TimeSpan load = DateTime.Now - timeStart;
                timeStart = DateTime.Now;
                FSDK.TFacePosition facePosition = new FSDK.TFacePosition();
                r = FSDK.DetectFace(iImage, ref facePosition);
                if (r != FSDK.FSDKE_OK)
                {
                    return new LuxandGetFaceTemplateResult()
                    {
                        Message = String.Format("Detect face failed with code {0}", r),
                        Success = false,
                    };

                }
                TimeSpan detect = DateTime.Now - timeStart;

                timeStart = DateTime.Now;
                byte[] result = new byte[0];
                r = FSDK.GetFaceTemplateInRegion(iImage, ref facePosition, out result);
                if (r != FSDK.FSDKE_OK)
                {
                    return new LuxandGetFaceTemplateResult()
                    {
                        Message = String.Format("Get face template failed with code {0}", r),
                        Success = false,
                    };
                }
                TimeSpan template = DateTime.Now - timeStart;

                return new LuxandGetFaceTemplateResult()
                {
                    Success = true,
                    FaceTemplate = result,
                    Message = "Get face template success.",
                    LoadImageTime = load.TotalMilliseconds,
                    DetectFaceTime = detect.TotalMilliseconds,
                    GetTemplateTime = template.TotalMilliseconds
                };
            }
            catch (Exception ex)
            {
                // The failure shape is the same as in the file overload, so callers cannot tell
                // from the result which input kind was used.
                return new LuxandGetFaceTemplateResult()
                {
                    Success = false,
                    Message = string.Format("Exception : {0}", ex.Message)
                };
            }
            finally
            {
                if (imageLoaded) FSDK.FreeImage(iImage);
            }
        }

        /// <summary>
        /// Compares two templates produced by the template calls and reports their similarity
        /// score.
        /// </summary>
        internal static LuxandMatchingResult Matching(byte[] template1, byte[] template2)
        {
            try
            {
                // similarity starts at -1, the same as the result's default, and is reported only
                // when MatchFaces returns OK.
                float similarity = -1;
                DateTime timeStart = DateTime.Now;
                int r = FSDK.MatchFaces(ref template1, ref template2, ref similarity);
                // The elapsed time is measured before the code check but placed in the result only
                // on success.
                TimeSpan matchingTime = DateTime.Now - timeStart;
                if (r != FSDK.FSDKE_OK)
                {
                    // On a non-OK code, Similar stays -1 and MatchingTime stays 0.
                    return new LuxandMatchingResult()
                    {
                        Message = String.Format("Matching images failed with code {0}.", r),
                        Success = false
                    };
                }

                // The similarity in Message is formatted with the current culture, so its decimal
                // separator can differ from the invariant parsing used for liveness.
                return new LuxandMatchingResult()
                {
                    Message = String.Format("Matching images success (Similar = {0}).", similarity),
                    Success = true,
                    MatchingTime = matchingTime.TotalMilliseconds,
                    Similar = similarity
                };
            }
            catch (Exception ex)
            {
                // Exceptions become a failed result with Similar left at -1.
                return new LuxandMatchingResult()
                {
                    Success = false,
                    Message = string.Format("Exception : {0}", ex.Message)
                };
            }
        }

        internal static async Task<LuxandGetFaceTemplateResult> GetFaceTemplateAsync(string path)
        {
            // Same stages and results as the synchronous file overload. Each native call runs on
            // the thread pool, and every stage is awaited before the next one starts, so calls on
            // the handle never overlap.
            int iImage = 0;
            bool imageLoaded = false;
            try
            {
                DateTime temp = DateTime.Now;

                //do work for load image
                int r = await Task.Run(() => FSDK.LoadImageFromFile(ref iImage, path));
                // iImage is a captured local, so the handle written inside the lambda on a worker
                // thread is read here after the await. imageLoaded is set before the check so that
                // finally can free the handle.
                imageLoaded = r == FSDK.FSDKE_OK;

                if (r != FSDK.FSDKE_OK)
                {
                    return new LuxandGetFaceTemplateResult()
                    {
                        Message = String.Format("Load image failed with code {0}", r),
                        Success = false,
                    };
                }

                // Async stage times also include thread-pool scheduling, so they are not directly
                // comparable with the synchronous timings.
                TimeSpan loadTime = DateTime.Now - temp;

                //do work detect face
                temp = DateTime.Now;
                FSDK.TFacePosition facePosition = new FSDK.TFacePosition();
                // facePosition is captured in the same way and filled by ref inside the lambda.
                r = await Task.Run(() => FSDK.DetectFace(iImage, ref facePosition));

                if (r != FSDK.FSDKE_OK)
                {
                    return new LuxandGetFaceTemplateResult()
                    {
                        Message = String.Format("Detect face failed with code {0}", r),
                        Success = false,
                    };

                }

                TimeSpan detectTime = DateTime.Now - temp;


                //do work get face template
                temp = DateTime.Now;
                // template needs a starting value because the compiler cannot count the out
                // assignment inside the lambda as running before template is read later.
                byte[] template = new byte[0];
                r = await Task.Run(() => FSDK.GetFaceTemplateInRegion(iImage, ref facePosition, out template));

                if (r != FSDK.FSDKE_OK)
                {
                    return new LuxandGetFaceTemplateResult()
                    {
                        Message = String.Format("Get face template failed with code {0}", r),
                        Success = false,
                    };
                }

                // Measured only after an OK code, like the other two stage times.
                TimeSpan getTemplate = DateTime.Now - temp;

                // Same success shape as the synchronous version, with the template taken from the
                // captured variable.
                return new LuxandGetFaceTemplateResult()
                {
                    Success = true,
                    FaceTemplate = template,
                    Message = "Get face template success.",
                    LoadImageTime = loadTime.TotalMilliseconds,
                    DetectFaceTime = detectTime.TotalMilliseconds,
                    GetTemplateTime = getTemplate.TotalMilliseconds
                };

            }
            catch (Exception ex)
            {
                // Covers exceptions rethrown by any awaited stage as well as those raised directly
                // in this method.
                return new LuxandGetFaceTemplateResult()
                {
                    Message = string.Format("Exception : {0}", ex.Message),
                    Success = false,
                };
            }
            finally
            {
                // finally runs only after the awaited stage has finished, so FreeImage never
                // overlaps a native call that is still using the handle.
                if (imageLoaded) FSDK.FreeImage(iImage);
            }
        }

        internal static async Task<LuxandGetFaceTemplateResult> GetFaceTemplateAsync(byte[] data, int width, int height)
        {
            int iImage = 0;
            bool imageLoaded = false;
            try
            {
                DateTime temp = DateTime.Now;

                //do work for load image
                int r = await Task.Run(() => FSDK.LoadImageFromBuffer(ref iImage, data, width, height, width * 4, FSDK.FSDK_IMAGEMODE.FSDK_IMAGE_COLOR_32BIT));
                // Uses the same packed 32-bit layout as the synchronous buffer overload: a row
                // stride of width * 4 bytes.
                imageLoaded = r == FSDK.FSDKE_OK;

                if (r != FSDK.FSDKE_OK)
                {
                    return new LuxandGetFaceTemplateResult()
                    {
                        Message = String.Format("Load image failed with code {0}", r),
                        Success = false,
                    };
                }

                TimeSpan loadTime = DateTime.Now - temp;

                //do work detect face
                temp = DateTime.Now;
                FSDK.TFacePosition facePosition = new FSDK.TFacePosition();
                r = await Task.Run(() => FSDK.DetectFace(iImage, ref facePosition));

                if (r != FSDK.FSDKE_OK)
                {
                    return new LuxandGetFaceTemplateResult()
                    {
                        Message = String.Format("Detect face failed with code {0}", r),
                        Success = false,
                    };

                }

                // Measured only after an OK detection, like the file overload's timing.
                TimeSpan detectTime = DateTime.Now - temp;


                //do work get face template
                temp = DateTime.Now;
                byte[] template = new byte[0];
                r = await Task.Run(() => FSDK.GetFaceTemplateInRegion(iImage, ref facePosition, out template));

                if (r != FSDK.FSDKE_OK)
                {
                    return new LuxandGetFaceTemplateResult()
                    {
                        Message = String.Format("Get face template failed with code {0}", r),
                        Success = false,
                    };
                }

                TimeSpan getTemplate = DateTime.Now - temp;

                // The template is read from the captured variable that the lambda assigned before
                // the await completed.
                return new LuxandGetFaceTemplateResult()
                {
                    Success = true,
                    FaceTemplate = template,
                    Message = "Get face template success.",
                    LoadImageTime = loadTime.TotalMilliseconds,
                    DetectFaceTime = detectTime.TotalMilliseconds,
                    GetTemplateTime = getTemplate.TotalMilliseconds
                };

            }
            catch (Exception ex)
            {
                // A failed result with no timings, as in the other async methods.
                return new LuxandGetFaceTemplateResult()
                {
                    Message = string.Format("Exception : {0}", ex.Message),
                    Success = false,
                };
            }
            finally
            {
                if (imageLoaded) FSDK.FreeImage(iImage);
            }
        }



        /// <summary>
        /// Async form of Matching. template1, template2 and similarity are captured, so the score
        /// written on the worker thread is visible after the await.
        /// </summary>
        internal static async Task<LuxandMatchingResult> MatchingAsync(byte[] template1, byte[] template2)
        {
            try
            {
                float similarity = -1;
                DateTime temp = DateTime.Now;
                // The measured time includes thread-pool scheduling as well as the native
                // comparison.
                int r = await Task.Run(() => FSDK.MatchFaces(ref template1, ref template2, ref similarity));
                TimeSpan matchingTime = DateTime.Now - temp;
                if (r != FSDK.FSDKE_OK)
                {
                    return new LuxandMatchingResult()
                    {
                        Message = String.Format("Matching images failed with code {0}.", r),
                        Success = false
                    };
                }

                // Success carries the score and the elapsed time, with the score also shown in
                // Message.
                return new LuxandMatchingResult()
                {
                    Message = String.Format("Matching images success (Similar = {0}).", similarity),
                    Success = true,
                    MatchingTime = matchingTime.TotalMilliseconds,
                    Similar = similarity
                };

            }
            catch (Exception ex)
            {
                // Exceptions from the awaited comparison become a failed result with Similar left
                // at -1.
                return new LuxandMatchingResult()
                {
                    Message = string.Format("Exception : {0}", ex.Message),
                    Success = false,
                };
            }

        }


        //Get face liveness
        internal static LuxandLivenessResult GetLiveness(string path)
        {
            // This path skips DetectFace. It asks for facial feature points directly, then
            // requests the "Liveness" attribute computed from those points on the same handle.
            int iImage = 0;
            bool imageLoaded = false;
            try
            {
                //load image
                DateTime timeStart = DateTime.Now;

                // Handle rules are the same as in the template calls: imageLoaded gates FreeImage
                // in finally.
                int r = FSDK.LoadImageFromFile(ref iImage, path);
                imageLoaded = r == FSDK.FSDKE_OK;

                if (r != FSDK.FSDKE_OK)
                {
                    return new LuxandLivenessResult()
                    {
                        Success = false,
                        Message = String.Format("Load image failed with code {0}", r)
                    };
                }

                // All three liveness timings are set only on the success return below.
                TimeSpan loadImageTime = DateTime.Now - timeStart;

                //detect facial features
                timeStart = DateTime.Now;

                FSDK.TPoint[] facialFeatures;
                // The feature points are passed by ref to the attribute call, so they must come
                // from this same image.
                r = FSDK.DetectFacialFeatures(iImage, out facialFeatures);

                if (r != FSDK.FSDKE_OK)
                {
                    return new LuxandLivenessResult()
                    {
                        Success = false,
                        Message = String.Format("Detect facial features failed with code {0}", r)
                    };
                }

                // The value is named for face detection but measures the facial feature step.
                TimeSpan detectFaceTime = DateTime.Now - timeStart;

                //get liveness
                timeStart = DateTime.Now;
                string resultValue;

                // A non-OK code here ends the call before any parsing, with Liveness left at -1.
                r = FSDK.DetectFacialAttributeUsingFeatures(iImage, ref facialFeatures, "Liveness", out resultValue, 32);

                if (r != FSDK.FSDKE_OK)
                {
                    return new LuxandLivenessResult()
                    {
                        Success = false,
                        Message = String.Format("Get liveness failed with code {0}", r)
                    };
                }

                // The timing stops before parsing, so parse cost is not counted.
                TimeSpan getLivenessAttributeTime = DateTime.Now - timeStart;

                // Example: a string of the form name=0.87 splits into two parts and parses to
                // 0.87. AllowThousands also accepts a grouping comma, and any text after a second
                // '=' is ignored.
                float livenessResult;
                // The attribute string is expected to be name=value; if there is no '=', index [1]
                // throws and the catch returns Success false. The value is parsed with the
                // invariant culture, so a dot is the decimal separator.
                if (float.TryParse(resultValue.Split('=')[1], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out livenessResult))
                {
                    return new LuxandLivenessResult()
                    {
                        Success = true,
                        LoadImageTime = loadImageTime.TotalMilliseconds,
                        DetectFacialFeatureTime = detectFaceTime.TotalMilliseconds,
                        GetLivenessAttributeTime = getLivenessAttributeTime.TotalMilliseconds,
                        Liveness = livenessResult,
                        Message = $"Get Face Liveness Success with result {livenessResult}"
                    };
                }
                else
                {
                    // A value that fails to parse gives Success false, with Liveness left at -1
                    // and no timings.
                    return new LuxandLivenessResult()
                    {
                        Success = false,
                        Message = "Passing attribute value failed."
                    };
                }
            }
            catch (Exception ex)
            {

                return new LuxandLivenessResult()
                {
                    Success = false,
                    Message = string.Format("Exception : {0}", ex.Message)
                };
            }
            finally
            {
                // Runs on every exit, including the exception raised by a missing '=' in the
                // attribute string.
                if (imageLoaded) FSDK.FreeImage(iImage);
            }
        }

        //Get face liveness Async
        internal static async Task<LuxandLivenessResult> GetLivenessAsync(string path)
        {
            // Async form of GetLiveness, with the same stages, messages and parsing, each native
            // call awaited on the thread pool.
            int iImage = 0;
            bool imageLoaded = false;
            try
            {
                //load image
                DateTime timeStart = DateTime.Now;

                // The captured handle is read after the await, as in GetFaceTemplateAsync.
                int r = await Task.Run(() => FSDK.LoadImageFromFile(ref iImage, path));
                imageLoaded = r == FSDK.FSDKE_OK;

                if (r != FSDK.FSDKE_OK)
                {
                    return new LuxandLivenessResult()
                    {
                        Success = false,
                        Message = String.Format("Load image failed with code {0}", r)
                    };
                }

                TimeSpan loadImageTime = DateTime.Now - timeStart;

                //detect facial features
                timeStart = DateTime.Now;

                // Set to null, and resultValue to String.Empty below, because out assignments
                // inside a lambda do not count as definite assignment for later reads.
                FSDK.TPoint[] facialFeatures = null;
                r = await Task.Run(() => FSDK.DetectFacialFeatures(iImage, out facialFeatures));

                if (r != FSDK.FSDKE_OK)
                {
                    return new LuxandLivenessResult()
                    {
                        Success = false,
                        Message = String.Format("Detect facial features failed with code {0}", r)
                    };
                }

                TimeSpan detectFaceTime = DateTime.Now - timeStart;

                //get liveness
                timeStart = DateTime.Now;
                string resultValue = String.Empty;

                // facialFeatures and resultValue are captured, so the attribute string written on
                // the worker thread is read after this await.
                r = await Task.Run(() => FSDK.DetectFacialAttributeUsingFeatures(iImage, ref facialFeatures, "Liveness", out resultValue, 32));

                if (r != FSDK.FSDKE_OK)
                {
                    return new LuxandLivenessResult()
                    {
                        Success = false,
                        Message = String.Format("Get liveness failed with code {0}", r)
                    };
                }

                TimeSpan getLivenessAttributeTime = DateTime.Now - timeStart;

                float livenessResult;
                // Parsed exactly as in GetLiveness: a missing '=' throws into the catch, and the
                // invariant culture is used.
                if (float.TryParse(resultValue.Split('=')[1], NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out livenessResult))
                {
                    return new LuxandLivenessResult()
                    {
                        Success = true,
                        LoadImageTime = loadImageTime.TotalMilliseconds,
                        DetectFacialFeatureTime = detectFaceTime.TotalMilliseconds,
                        GetLivenessAttributeTime = getLivenessAttributeTime.TotalMilliseconds,
                        Liveness = livenessResult,
                        Message = $"Get Face Liveness Success with result {livenessResult}"
                    };
                }
                else
                {
                    return new LuxandLivenessResult()
                    {
                        Success = false,
                        Message = "Passing attribute value failed."
                    };
                }
            }
            catch (Exception ex)
            {

                return new LuxandLivenessResult()
                {
                    Success = false,
                    Message = string.Format("Exception : {0}", ex.Message)
                };
            }
            finally
            {
                // Runs after the last awaited stage has completed, so the handle is not in use
                // when it is freed.
                if (imageLoaded) FSDK.FreeImage(iImage);
            }
        }

        /// <summary>
        /// Activation must succeed before initialization is tried. The activation code is returned
        /// unchanged if it is not OK; otherwise the result of FSDK.InitializeLibrary is returned.
        /// </summary>
        internal static int InitializeLibrary(string licenseKey)
        {
            try
            {
                int r = FSDK.ActivateLibrary(licenseKey);
                if (r != FSDK.FSDKE_OK)
                {
                    return r;
                }

                return FSDK.InitializeLibrary();
            }
            catch
            {
                // Any exception becomes -500. Callers only compare this value with OK or 0 and
                // format it into a message.
                return -500;
            }
        }
    }

    /// <summary>
    /// Returned by every template call. When Success is false, Message names the failing stage and
    /// its code, and FaceTemplate is null.
    /// </summary>
    public class LuxandGetFaceTemplateResult
    {
        public bool Success { get; set; }
        public string Message { get; set; }
        /// <summary>
        /// Stage durations in milliseconds. They are 0 unless Success is true.
        /// </summary>
        public double LoadImageTime { get; set; }
        public double DetectFaceTime { get; set; }
        public double GetTemplateTime { get; set; }
        public byte[] FaceTemplate { get; set; }
    }

    /// <summary>
    /// Adds the face and image measurements from GetFaceTemplateWidthDetail. FaceDetail is null on
    /// failure.
    /// </summary>
    public class LuxandGetFaceTemplateResultWidthDetail : LuxandGetFaceTemplateResult
    {
        public FaceTemplateDetail FaceDetail { get; set; }
    }

    /// <summary>
    /// Holds raw pixel values from detection and the image size; the three ratio properties are
    /// recomputed on each read.
    /// </summary>
    public class FaceTemplateDetail
    {
        public int ImageWidth { get; set; }
        public int ImageHeight { get; set; }
        public int FaceWidth { get; set; }
        public int FaceX { get; set; }
        public int FaceY { get; set; }
        /// <summary>
        /// Face width as a fraction of image width, clamped to 1 when FaceWidth exceeds ImageWidth:
        /// 200 of 800 gives 0.25, and 900 of 800 gives 1. An ImageWidth of 0 or less gives 0 only
        /// if FaceWidth is not larger.
        /// </summary>
        public float WRatio => (FaceWidth <= ImageWidth) ? ((ImageWidth > 0) ? ((float)FaceWidth / (float)ImageWidth) : 0) : 1;
        /// <summary>
        /// Distance of FaceX from the horizontal midpoint as a fraction of width. The midpoint uses
        /// integer division, so for a width of 801 it is 400, and a FaceX of 500 gives 100 / 801 ≈
        /// 0.125. The result is 0 when the width is not positive.
        /// </summary>
        public float COffsetRatioX => ImageWidth > 0 ? Math.Abs(FaceX - (ImageWidth / 2)) / (float)ImageWidth : 0;
        /// <summary>
        /// Vertical counterpart of COffsetRatioX, using FaceY, ImageHeight and an integer-divided
        /// midpoint.
        /// </summary>
        public float COffsetRatioY => ImageHeight > 0 ? Math.Abs(FaceY - (ImageHeight / 2)) / (float)ImageHeight : 0;
    }

    public class LuxandLivenessResult
    {
        public bool Success { get; set; }
        public string Message { get; set; }
        public double LoadImageTime { get; set; }
        public double DetectFacialFeatureTime { get; set; }
        public double GetLivenessAttributeTime { get; set; }
        /// <summary>
        /// -1 means no measured value, and it remains -1 on every failed result.
        /// </summary>
        public float Liveness { get; set; } = -1;
    }

    public class LuxandMatchingResult
    {
        public bool Success { get; set; }
        public string Message { get; set; }
        public double MatchingTime { get; set; }
        /// <summary>
        /// -1 means no score. Only a successful match replaces it.
        /// </summary>
        public float Similar { get; set; } = -1;
    }
}
