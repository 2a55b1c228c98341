/*
 * Wraps the Luxand FaceSDK tracker to find faces in camera frames, judge whether a face is placed
 * well enough for verification, and compare it with a stored face template. InitAsync activates
 * the library, prepares a static tracker handle and then creates the singleton, and it must
 * succeed before any frame is fed. Process pushes a 32-bit frame into the tracker in the
 * background and yields cached Face objects from the latest finished frame, guarded by a lock on
 * the faces dictionary and a busy flag. GetFaceReport turns those faces into size, centring and
 * liveness ratios and checks them against static thresholds set by SetVerifyParameter. Compare or
 * CompareAsync match a fresh template through App._luxandService, and an onComparing flag keeps
 * comparisons from overlapping.
 */
using FaceSDK;
using Luxand;
using MobileTAv4;
using MobileTAv4.CustomCamera;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace Luxand
{
    public class FacesProcessor
    {
        // Member variables
        static int tracker;
        static FacesProcessor instance = null;
        public static FacesProcessor Instance
        {
            // Returns the object created by InitAsync. Until that succeeds, each access builds a
            // new object that is not stored and has its own empty face cache.
            get { return instance == null ? new FacesProcessor() : instance; }
        }
        /// <summary>
        /// Cache of face objects keyed by tracker ID. It is also the lock object for ids, count,
        /// busy and forgetFedFrame.
        /// </summary>
        readonly Dictionary<long, Face> faces = new Dictionary<long, Face>();
        /// <summary>
        /// IDs and count from the last frame whose results were kept; Process reads only the first
        /// count entries.
        /// </summary>
        long[] ids = new long[0];
        long count;
        /// <summary>
        /// True while a frame is processed in the background; frames that arrive meanwhile are
        /// dropped.
        /// </summary>
        bool busy;
        bool onComparing = false;
        /// <summary>
        /// Set by ClearFaces while a frame is in flight, so that frame's results are discarded
        /// instead of refilling the cleared cache.
        /// </summary>
        bool forgetFedFrame;

        /// <summary>
        /// Tracker memory file in the user's documents folder, read by InitAsync and written by
        /// SaveMemory.
        /// </summary>
        static readonly string TrackerFilename = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "tracker70");

        /// <summary>
        /// Tracker settings applied in InitAsync and again by ClearMemory; they turn on the
        /// liveness detection that FeedFrame reads for each face.
        /// </summary>
        static string _trackerParam = "HandleArbitraryRotations=false; DetermineFaceRotationAngle=true; InternalResizeWidth=480; FaceDetectionThreshold=5 ; SmoothFacialFeatures=false; DetectAngles=false; DetectLiveness=true;  LivenessFramesCount=1; RecognizeFaces=false; KeepFaceImages=false; MemoryLimit=5250;";
        static string _licenseKey = "YOUR_LUXAND_LICENSE_KEY";

        #region Hash

        /// <summary>
        /// Verification defaults. SetVerifyParameter overwrites all seven, and because they are
        /// static they apply to every instance.
        /// </summary>
        static bool _enableVerify = false;
        static bool _enableLiveness = false;
        static double _similarThreshold = 0.95;
        static double _livenessThreshold = 0.70;
        static double _faceWidthRatioMin = 0.5;
        static double _faceWidhtRatioMax = 0.8;
        static double _faceCenterOffsetRatio = 0.1;
        /// <summary>
        /// Reference template for Compare. While it is null, every comparison reports failure
        /// without calling the service.
        /// </summary>
        static byte[] _faceTemplateForVerify = null;
        private static object _lockComaparing = new object();

        #endregion

        /// <summary>
        /// Read-only view of a tracked face handed out by Process; SetName casts it back to the
        /// internal Face type.
        /// </summary>
        public interface IFace
        {
            long Id { get; }
            string Name { get; }
            float Liveness { get; }
            System.Drawing.Point A { get; }
            System.Drawing.Point B { get; }
            System.Drawing.Point C { get; }
            System.Drawing.Point D { get; }
            System.Drawing.Point Center { get; }
            int FaceWidth { get; }
            int FacePadding { get; }
            double FaceAngle { get; }
            bool ContainsPoint(int x, int y);
        }

        /// <summary>
        /// Mutable face record. FeedFrame writes LivenessAttribute and FacePosition, then calls
        /// Update to derive the corner points, padding, angle and liveness.
        /// </summary>
        class Face : IFace
        {
            public long Id { get; }
            public string Name { get; set; }
            public float Liveness { get; set; }


            public System.Drawing.Point A { get; private set; }
            public System.Drawing.Point B { get; private set; }
            public System.Drawing.Point C { get; private set; }
            public System.Drawing.Point D { get; private set; }
            public System.Drawing.Point Center { get; private set; }
            public int FaceWidth => FacePosition.w;
            public int FacePadding { get; private set; }
            public double FaceAngle { get; private set; }

            public string LivenessAttribute;
            public FSDK.TFacePosition FacePosition;
            public Face(long id)
            {
                Id = id;
            }
            public void Update()
            {
                int faceWidth = FacePosition.w;

                // The box is 1.1 times taller than it is wide and is centred on the detected
                // centre. Example: w=100, xc=200, yc=150 gives widthHalf 110 and corners from
                // (150,95) to (250,205).
                int widthHalf = Convert.ToInt32(faceWidth * 1.1);

                // x/y compensation:
                int originX = FacePosition.xc - faceWidth / 2;
                int originY = FacePosition.yc - widthHalf / 2;
                int endX = originX + faceWidth;
                int endY = originY + widthHalf;

                // Point A (originX, originY)
                A = new System.Drawing.Point(originX, originY);

                // Point B (endX, originY)
                B = new System.Drawing.Point(endX, originY);

                // Point C (endX, endY)
                C = new System.Drawing.Point(endX, endY);

                // Point D (originX, endY)
                D = new System.Drawing.Point(originX, endY);

                // Face Center Point
                Center = new System.Drawing.Point(FacePosition.xc, FacePosition.yc);

                // FacePadding
                FacePadding = FacePosition.padding;

                FaceAngle = FacePosition.angle;
                // Liveness
                if (!String.IsNullOrEmpty(LivenessAttribute))
                {
                    // The number is taken from the segment after the first '=' (up to any second
                    // one), so the text "a=0.85" gives 0.85. Missing or unparsable text gives 0.
                    if (LivenessAttribute.Contains("="))
                    {
                        float value;
                        if (Single.TryParse(LivenessAttribute.Split('=')[1], NumberStyles.Float, CultureInfo.InvariantCulture, out value))
                        {
                            Liveness = value;
                        }
                        else
                        {
                            Liveness = 0;
                        }
                    }
                    else
                    {
                        Liveness = 0;
                    }
                }
                else
                {
                    Liveness = 0;
                }
            }

            public bool ContainsPoint(int x, int y)
            {
                // Bounds are inclusive, so points on the box edges count as inside; the test
                // assumes A holds the smaller and C the larger coordinates.
                return (A.X <= x) && (x <= C.X) && (A.Y <= y) && (y <= C.Y);
            }

        }

        // Instance interface
        private FacesProcessor()
        {
        }

        #region Init
        /// <summary>
        /// The steps run in order on worker threads: activate, initialise, load saved tracker
        /// memory or else create a tracker, then apply _trackerParam. Any failure returns false and
        /// leaves instance unset, so Instance keeps building unstored objects.
        /// </summary>
        public static async Task<bool> InitAsync()
        {
            if (!(await Task.Run(() => FSDK.ActivateLibrary(_licenseKey)) == FSDK.FSDKE_OK))
            {
                return false;
            }

            if (!(await Task.Run(() => FSDK.InitializeLibrary()) == FSDK.FSDKE_OK))
            {
                return false;
            }

            if (await Task.Run(() => FSDK.LoadTrackerMemoryFromFile(ref tracker, TrackerFilename)) != FSDK.FSDKE_OK)
            {
                await Task.Run(() => FSDK.CreateTracker(ref tracker));
            }
            int errpos = 0;
            if (await Task.Run(() => FSDK.SetTrackerMultipleParameters(tracker, _trackerParam, ref errpos)) != FSDK.FSDKE_OK)
            {
                return false;
            }

            instance = new FacesProcessor();
            return true;
        }
        #endregion

        #region Trakcer
        /// <summary>
        /// Writes the tracker's memory to the same file that InitAsync loads at startup.
        /// </summary>
        public void SaveMemory()
        {
            FSDK.SaveTrackerMemoryToFile(tracker, TrackerFilename);
        }

        /// <summary>
        /// Runs as async void, so control returns to the caller once the background work is queued,
        /// and the caller cannot await it or observe its exceptions.
        /// </summary>
        async void FeedFrame(byte[] data, int width, int height)
        {
            // Skip the frame if another one is being processed
            lock (faces)
            {
                if (busy)
                {
                    return;
                }
                else
                {
                    busy = true;
                }
            }
            await Task.Run(() =>
            {
                int imageHandle = 0;
                // A stride of width*4 means four bytes per pixel with no row padding, matching the
                // 32-bit colour mode.
                FSDK.LoadImageFromBuffer(ref imageHandle, data, width, height, width * 4,
                    FSDK.FSDK_IMAGEMODE.FSDK_IMAGE_COLOR_32BIT);
                // Pass the frame to SDK and save the ids of faces
                long count = 0;
                long[] ids;
                // The ID buffer holds up to 256 faces; count tells how many entries are valid.
                FSDK.FeedFrame(tracker, 0, imageHandle, ref count, out ids, sizeof(long) * 256);
                FSDK.FreeImage(imageHandle);

                lock (faces)
                {
                    // Results are skipped once if ClearFaces ran during this frame, so faces
                    // cleared mid-frame do not reappear.
                    if (!forgetFedFrame)
                    {
                        for (long i = 0; i < count; ++i)
                        {
                            // Get a new or existing face object
                            Face face;
                            if (!faces.TryGetValue(ids[i], out face))
                            {
                                face = new Face(ids[i]);
                                faces.Add(ids[i], face);
                            }

                            // Get additional info
                            FSDK.GetTrackerFacialAttribute(tracker, 0, ids[i], "Liveness", out face.LivenessAttribute,
                                512);

                            FSDK.GetTrackerFacePosition(tracker, 0, ids[i], ref face.FacePosition);

                            // Update the face object
                            face.Update();

                        }

                        // The arrays are replaced only under the lock, so Process never mixes ids
                        // and count from different frames. Faces missing from this frame stay in
                        // the dictionary but are no longer yielded.
                        this.ids = ids;
                        this.count = count;
                    }
                    else
                    {
                        forgetFedFrame = false;
                    }

                    // busy is cleared on both branches so that the next frame is accepted.
                    busy = false;
                }
            });
        }

        /// <summary>
        /// Lazy iterator: FeedFrame runs only when enumeration starts, and each enumeration feeds
        /// the frame again. Because FeedFrame returns before its background work ends, the yielded
        /// faces may belong to an earlier frame.
        /// </summary>
        public IEnumerable<IFace> Process(byte[] data, int width, int height)
        {
            FeedFrame(data, width, height);
            lock (faces)
            {
                for (long i = 0; i < count; ++i)
                {
                    yield return faces[ids[i]];
                }
            }
        }
        #endregion

        #region Verify and Liveness Setting

        /// <summary>
        /// Until this is called, GetFaceReport returns null for every frame.
        /// </summary>
        public static void EnableVerify()
        {
            _enableVerify = true;
        }

        public static void DisableVerify()
        {
            _enableVerify = false;
        }

        /// <summary>
        /// Stores the ratio thresholds, which GetFaceReport compares with fractions of the frame
        /// width. The template array is kept by reference, not copied.
        /// </summary>
        public static void SetVerifyParameter(bool enableLiveness, double livenessThreshold, double similarThreshold,
            double faceWidthRatioMin, double faceWidthRatioMax, double faceCenterOffsetRatio, byte[] faceTemplateForVerify)
        {
            _enableLiveness = enableLiveness;
            _livenessThreshold = livenessThreshold;
            _similarThreshold = similarThreshold;
            _faceWidthRatioMin = faceWidthRatioMin;
            _faceWidhtRatioMax = faceWidthRatioMax;
            _faceCenterOffsetRatio = faceCenterOffsetRatio;
            _faceTemplateForVerify = faceTemplateForVerify;
        }

        /// <summary>
        /// Returns null when verification is off or a comparison is running, and NoFace when no
        /// face is tracked. Process is enumerated by Count() and again by foreach, so the frame is
        /// fed twice; the second feed is dropped if the first is still busy.
        /// </summary>
        public FaceProcessReportData GetFaceReport(byte[] data, int width, int height)
        {
            if (!_enableVerify) return null;
            var fotmatCognitiveService = Process(data, width, height);
            if (fotmatCognitiveService != null && fotmatCognitiveService.Count() > 0)
            {
                #region Check if system is busy
                lock (_lockComaparing)
                {
                    if (onComparing)
                    {
                        return null;
                    }
                }
                #endregion
                var returnResult = new FaceProcessReportData();
                List<FaceDetectData> faceData = new List<FaceDetectData>();
                foreach (var item in fotmatCognitiveService)
                {
                    //Tính kích thước gương mặt
                    var facewidth = item.FaceWidth;
                    // The width ratio is clamped to 1 when the face is wider than the frame.
                    // Example: a 320 px face in a 640 px frame gives 0.5, inside the default range
                    // of 0.5 to 0.8.
                    var facewidthRatio = facewidth > width ? 1f : (width <= 0 ? 0f : (float)facewidth / (float)width);

                    //Tính tâm lệnh mặt hiện tại
                    var offsetWidthCenter = System.Math.Abs(item.Center.X - width / 2);
                    var offsetHeightCenter = System.Math.Abs(item.Center.Y - height / 2);

                    //Tính tỉ lệ khoảng cách của gương mặt và tâm khung hình
                    var faceCenterOffsetX = width <= 0 ? 0 : (float)offsetWidthCenter / (float)width;
                    // Both offsets are divided by the frame width. Example: a centre X of 352 in a
                    // 640 px frame gives |352-320|/640 = 0.05, within the default limit of 0.1.
                    var faceCenterOffsetY = height <= 0 ? 0 : (float)offsetHeightCenter / (float)width;

                    faceData.Add(new FaceDetectData(item.Id, facewidthRatio, faceCenterOffsetX, faceCenterOffsetY, item.Liveness));
                }

                //Check kích thước khuôn mặt phù hợp và kiểm tra gương mặt đặt trong vùng cho phép
                if (faceData.Any(f => (!_enableLiveness || f.Liveness > _livenessThreshold) && f.FaceWidthRatio <= _faceWidhtRatioMax && f.FaceWidthRatio >= _faceWidthRatioMin && f.FaceCenterOffesetRatioX <= _faceCenterOffsetRatio && f.FaceCenterOffesetRatioY <= _faceCenterOffsetRatio))
                {
                    // The first matching check wins. ReadyForComparing needs one face that passes
                    // size, centring and, when enabled, liveness. Each later status needs every
                    // face to fail in the same way, and mixed failures end as NoFace.
                    returnResult.Status = FaceProcessStatus.ReadyForComparing;
                }
                else if (faceData.All(x => (x.FaceCenterOffesetRatioX > _faceCenterOffsetRatio || x.FaceCenterOffesetRatioY > _faceCenterOffsetRatio)))
                {
                    returnResult.Status = FaceProcessStatus.FaceAwayFromCenter;
                }
                else if (faceData.All(x => x.FaceWidthRatio < _faceWidthRatioMin))
                {
                    returnResult.Status = FaceProcessStatus.FaceToFar;
                }
                else if (faceData.All(x => x.FaceWidthRatio > _faceWidhtRatioMax))
                {
                    returnResult.Status = FaceProcessStatus.FaceToClosed;
                }
                else if (_enableLiveness && faceData.All(x => x.Liveness < _livenessThreshold))
                {
                    returnResult.Status = FaceProcessStatus.LivenessFailed;
                }
                else
                {
                    returnResult.Status = FaceProcessStatus.NoFace;
                }
                // FaceCount and SumLiveness cover faces that pass the size and centre checks,
                // whatever their liveness, and stay 0 when none do.
                var currentDetect = faceData.Where(f => f.FaceWidthRatio <= _faceWidhtRatioMax && f.FaceWidthRatio >= _faceWidthRatioMin && f.FaceCenterOffesetRatioX <= _faceCenterOffsetRatio && f.FaceCenterOffesetRatioY <= _faceCenterOffsetRatio);
                if (currentDetect != null && currentDetect.Count() > 0)
                {
                    returnResult.FaceCount = currentDetect.Count();
                    returnResult.SumLiveness = currentDetect.Sum(x => x.Liveness);
                }
                return returnResult;

            }
            return new FaceProcessReportData { Status = FaceProcessStatus.NoFace };
        }

        /// <summary>
        /// Outcome chosen by GetFaceReport; the order of its checks, not these numeric values,
        /// decides which status wins.
        /// </summary>
        public enum FaceProcessStatus
        {
            NoFace = 0,
            LivenessFailed = 1,
            FaceToClosed = 2,
            FaceToFar = 3,
            FaceAwayFromCenter = 4,
            ReadyForComparing = 5
        }

        public class FaceProcessReportData
        {
            public FaceProcessStatus Status { get; set; }
            public float SumLiveness { get; set; }
            public int FaceCount { get; set; }
        }

        #endregion

        #region Comparing

        /// <summary>
        /// The flag is tested and set inside the lock, so only one comparison runs at a time, and
        /// GetFaceReport returns null while it is set. Success needs a template, a successful match
        /// and Similar at or above _similarThreshold (0.95 by default). Similar is null when the
        /// match call itself failed.
        /// </summary>
        public ComparingResult Compare(byte[] data, int width, int height)
        {
            lock (_lockComaparing)
            {
                if (onComparing || _faceTemplateForVerify == null) return new ComparingResult { Success = false };
                onComparing = true;
            }
            var result = App._luxandService.GetFaceTemplate(data, width, height);
            if (result == null || !result.Success)
            {
                onComparing = false;
                return new ComparingResult { Success = false };
            }
            var faceCompareResult = App._luxandService.Matching(_faceTemplateForVerify, result.FaceTemplate);
            // Cleared before the threshold test so that the next frame can start a comparison.
            onComparing = false;

            bool success = ((faceCompareResult != null) && (faceCompareResult.Success) && (faceCompareResult.Similar >= _similarThreshold));
            return new ComparingResult { Success = success, Similar = (faceCompareResult != null && faceCompareResult.Success) ? faceCompareResult.Similar : ((float?)null) };
        }

        /// <summary>
        /// Same flow as Compare but with awaited service calls. The flag stays set across the
        /// awaits, so Compare and CompareAsync also exclude each other.
        /// </summary>
        public async Task<ComparingResult> CompareAsync(byte[] data, int width, int height)
        {
            lock (_lockComaparing)
            {
                if (onComparing || _faceTemplateForVerify == null) return new ComparingResult { Success = false };
                onComparing = true;
            }
            var result = await App._luxandService.GetFaceTemplateAsync(data, width, height);
            if (result == null || !result.Success)
            {
                onComparing = false;
                return new ComparingResult { Success = false };
            }
            var faceCompareResult = await App._luxandService.MatchingAsync(_faceTemplateForVerify, result.FaceTemplate);
            onComparing = false;

            bool success = ((faceCompareResult != null) && (faceCompareResult.Success) && (faceCompareResult.Similar >= _similarThreshold));
            return new ComparingResult { Success = success, Similar = (faceCompareResult != null && faceCompareResult.Success) ? faceCompareResult.Similar : ((float?)null) };
        }

        public class ComparingResult
        {
            public bool Success { get; set; }
            public float? Similar { get; set; }
        }
        #endregion

        #region Name
        /// <summary>
        /// face must be an object from Process, because any other IFace implementation throws
        /// InvalidCastException, and a null name throws at name.Length. The ID is locked for the
        /// edit, and the cached Name changes only when that lock succeeds.
        /// </summary>
        public void SetName(IFace face, string name)
        {
            var f = (Face)face;
            if (FSDK.LockID(tracker, f.Id) == FSDK.FSDKE_OK)
            {
                // Setting an empty string resets the ID to default (“FACE #0000000001”)
                FSDK.SetName(tracker, f.Id, name);
                // Purging IDs deletes all facial data from memory
                if (name.Length == 0)
                    FSDK.PurgeID(tracker, f.Id);
                FSDK.UnlockID(tracker, f.Id);
                f.Name = name;
            }
        }
        #endregion

        #region Clear
        /// <summary>
        /// Resets both the native tracker and the local cache. ClearFaces is called with
        /// forgetFedFrame false, so the results of a frame already in flight are still stored.
        /// </summary>
        public void ClearMemory()
        {
            FSDK.ClearTracker(tracker);
            ClearFaces();
            int errpos = 0;
            // Clearing tracker and loading predefined settings
            FSDK.SetTrackerMultipleParameters(tracker, _trackerParam, ref errpos);
        }

        /// <summary>
        /// The flag is set only while a frame is in flight; otherwise nothing needs discarding and
        /// the argument is ignored.
        /// </summary>
        public void ClearFaces(bool forgetFedFrame = false)
        {
            lock (faces)
            {
                // Clearing faces' cache
                faces.Clear();
                // Resetting count makes Process yield nothing until the next kept frame.
                count = 0;

                // Causes a race condition with FeedFrame method
                if (busy)
                {
                    this.forgetFedFrame = forgetFedFrame;
                }
            }
        }
        #endregion
    }
}
