/*
 * Exposes the FaceSDK operations through an instance that activates and initializes the native
 * library in its constructor and records whether that returned 0. Every public call, synchronous
 * or async, checks that flag first. If the flag is false, the call runs initialization again and
 * returns a failed result of its own type unless that attempt returns OK; otherwise it forwards to
 * the matching InternalFSDK method and returns its result unchanged. The flag is written only in
 * the constructor, so after a failed construction each call repeats initialization.
 */
using FaceSDK;
using Luxand;
using System;
using System.Threading.Tasks;

namespace FaceSDK
{
    public class LuxandService
    {
        /// <summary>
        /// License key passed to activation by both the constructor and InitializeLibrary.
        /// </summary>
        private static string LUXAND_KEY = "YOUR_LUXAND_LICENSE_KEY";
        private bool _isInitial;
        /// <summary>
        /// {0} receives the code from InitializeLibrary, which includes -500 when an exception
        /// occurred there.
        /// </summary>
        private const string FSDK_INITIAL_FAILED_FORMAT = "Face API initial failed with code {0}";

        public LuxandService()
        {
            // Creating an instance performs native activation. Here 0 is treated as success, while
            // the methods below compare against FSDK.FSDKE_OK.
            int r = InternalFSDK.InitializeLibrary(LUXAND_KEY);
            _isInitial = (r == 0);
        }


        public LuxandGetFaceTemplateResult GetFaceTemplate(string path)
        {
            // On a retry that is not OK the native call is skipped, and Message carries the
            // initialization code instead of a stage failure.
            if (!_isInitial)
            {
                int r = InitializeLibrary();
                if (r != FSDK.FSDKE_OK)
                {
                    return new LuxandGetFaceTemplateResult()
                    {
                        Success = false,
                        Message = string.Format(FSDK_INITIAL_FAILED_FORMAT, r)
                    };
                }
            }

            return InternalFSDK.GetFaceTemplate(path);
        }

        public LuxandGetFaceTemplateResultWidthDetail GetFaceTemplateWidthDetail(string path)
        {
            // Same initialization gate as GetFaceTemplate; a failure here leaves FaceDetail null.
            if (!_isInitial)
            {
                int r = InitializeLibrary();
                if (r != FSDK.FSDKE_OK)
                {
                    return new LuxandGetFaceTemplateResultWidthDetail()
                    {
                        Success = false,
                        Message = string.Format(FSDK_INITIAL_FAILED_FORMAT, r)
                    };
                }
            }

            return InternalFSDK.GetFaceTemplateWidthDetail(path);
        }

        public LuxandGetFaceTemplateResult GetFaceTemplate(byte[] data, int width, int height)
        {
            // Same gate; the buffer is forwarded untouched, so the packed width * 4 layout is
            // still required.
            if (!_isInitial)
            {
                int r = InitializeLibrary();
                if (r != FSDK.FSDKE_OK)
                {
                    return new LuxandGetFaceTemplateResult()
                    {
                        Success = false,
                        Message = string.Format(FSDK_INITIAL_FAILED_FORMAT, r)
                    };
                }
            }

            return InternalFSDK.GetFaceTemplate(data, width, height);
        }

        public LuxandMatchingResult Matching(byte[] template1, byte[] template2)
        {
            // Same gate; on failure Similar keeps its default of -1.
            if (!_isInitial)
            {
                int r = InitializeLibrary();
                if (r != FSDK.FSDKE_OK)
                {
                    return new LuxandMatchingResult()
                    {
                        Success = false,
                        Message = string.Format(FSDK_INITIAL_FAILED_FORMAT, r)
                    };
                }
            }

            return InternalFSDK.Matching(template1, template2);
        }

        public LuxandLivenessResult GetLiveness(string path)
        {
            // Same gate; on failure Liveness keeps its default of -1.
            if (!_isInitial)
            {
                int r = InitializeLibrary();
                if (r != FSDK.FSDKE_OK)
                {
                    return new LuxandLivenessResult()
                    {
                        Success = false,
                        Message = string.Format(FSDK_INITIAL_FAILED_FORMAT, r)
                    };
                }
            }

            return InternalFSDK.GetLiveness(path);
        }

        public async Task<LuxandGetFaceTemplateResult> GetFaceTemplateAsync(string path)
        {
            // The initialization retry runs synchronously on the caller's thread before the first
            // await; only the forwarded work is asynchronous.
            if (!_isInitial)
            {
                int r = InitializeLibrary();
                if (r != FSDK.FSDKE_OK)
                {
                    return new LuxandGetFaceTemplateResult()
                    {
                        Success = false,
                        Message = string.Format(FSDK_INITIAL_FAILED_FORMAT, r)
                    };
                }
            }

            return await InternalFSDK.GetFaceTemplateAsync(path);
        }

        public async Task<LuxandGetFaceTemplateResult> GetFaceTemplateAsync(byte[] data, int width, int height)
        {
            if (!_isInitial)
            {
                int r = InitializeLibrary();
                if (r != FSDK.FSDKE_OK)
                {
                    return new LuxandGetFaceTemplateResult()
                    {
                        Success = false,
                        Message = string.Format(FSDK_INITIAL_FAILED_FORMAT, r)
                    };
                }
            }

            return await InternalFSDK.GetFaceTemplateAsync(data, width, height);
        }

        public async Task<LuxandMatchingResult> MatchingAsync(byte[] template1, byte[] template2)
        {
            // Same synchronous gate before the awaited comparison.
            if (!_isInitial)
            {
                int r = InitializeLibrary();
                if (r != FSDK.FSDKE_OK)
                {
                    return new LuxandMatchingResult()
                    {
                        Success = false,
                        Message = string.Format(FSDK_INITIAL_FAILED_FORMAT, r)
                    };
                }
            }

            return await InternalFSDK.MatchingAsync(template1, template2);
        }

        public async Task<LuxandLivenessResult> GetLivenessAsync(string path)
        {
            // Same synchronous gate before the awaited liveness stages.
            if (!_isInitial)
            {
                int r = InitializeLibrary();
                if (r != FSDK.FSDKE_OK)
                {
                    return new LuxandLivenessResult()
                    {
                        Success = false,
                        Message = string.Format(FSDK_INITIAL_FAILED_FORMAT, r)
                    };
                }
            }

            return await InternalFSDK.GetLivenessAsync(path);
        }

        public int InitializeLibrary()
        {
            // Repeats activation and initialization with the stored key and returns the code. It
            // does not update _isInitial, so later calls keep checking the flag set in the
            // constructor.
            return InternalFSDK.InitializeLibrary(LUXAND_KEY);
        }
    }
}
