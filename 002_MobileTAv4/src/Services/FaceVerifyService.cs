using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CloudTAAPIv4.Models;
using MobileTAv4.Models;
using MobileTAv4.Resources;

namespace MobileTAv4.Services
{
    /// <summary>
    /// Checks a clocking photo against the signed-in employee's face through the face service
    /// (detect, then verify), reporting each step through StateChanged.
    /// The endpoints are tried in order until one answers. An endpoint with IsGroup false holds
    /// the employee as a person of a person group (the company code in lower case) and verifies
    /// against PersonId; one with IsGroup true holds no persons, so the profile picture is
    /// detected as well and the two faces are compared.
    /// </summary>
    public class FaceVerifyService
    {
        public enum VerifyState
        {
            Start,
            Detect,
            Verify,
            Complete
        }

        public enum FaceVerifyResultCode
        {
            Success,
            NoFace,
            NotIdentical,
            Error
        }

        public class FaceVerifyResult
        {
            public FaceVerifyResultCode Result { get; set; }
            public string Message { get; set; }
            public double Confidence { get; set; }
        }

        public event EventHandler<VerifyState> StateChanged;

        readonly List<AzureEndpointAndKeyData> _endpoints;
        readonly string _personId;

        public FaceVerifyService(List<AzureEndpointAndKeyData> endpoints, string personId)
        {
            _endpoints = endpoints ?? new List<AzureEndpointAndKeyData>();
            _personId = personId;
        }

        /// <summary>
        /// The company's own face service, which answers as the Azure one does and needs no key.
        /// Its accepted distance d becomes the accepted confidence 1 - d.
        /// </summary>
        public FaceVerifyService(FaceAPISettings settings)
        {
            _endpoints = new List<AzureEndpointAndKeyData>
            {
                new AzureEndpointAndKeyData { UriBase = settings?.baseURI, SubscriptionKey = string.Empty, IsGroup = false }
            };
            _personId = App.UserProfile?.personId;
            _acceptedDistance = settings?.acceptedDistance;
        }

        readonly double? _acceptedDistance;

        /// <summary>
        /// attempts: how many rounds over the endpoints are made before giving up; threshold: the
        /// accepted confidence in percent (0 or less means 70).
        /// </summary>
        public async Task<FaceVerifyResult> VerifyAsync(string photoBase64, int attempts, bool isProfilePic, int threshold)
        {
            if (_acceptedDistance.HasValue)
                threshold = (int)Math.Round((1 - _acceptedDistance.Value) * 100);

            StateChanged?.Invoke(this, VerifyState.Start);
            var result = new FaceVerifyResult { Result = FaceVerifyResultCode.Error, Message = AppResource.AzureFaceDetectException };
            try
            {
                for (int round = 0; round < Math.Max(1, attempts); round++)
                {
                    foreach (var endpoint in _endpoints.Where(e => e != null && !string.IsNullOrEmpty(e.UriBase)))
                    {
                        var service = new FaceDetectorService(endpoint.UriBase, endpoint.SubscriptionKey, threshold);

                        StateChanged?.Invoke(this, VerifyState.Detect);
                        var detect = await service.GetFaceIdAsync(photoBase64, isProfilePic, endpoint.RecognitionModel);
                        if (!detect.Success)
                        {
                            // The service did not answer properly: the next endpoint is tried.
                            result = new FaceVerifyResult { Result = FaceVerifyResultCode.Error, Message = detect.Message };
                            continue;
                        }
                        if (detect.FaceData == null || string.IsNullOrEmpty(detect.FaceData.faceId))
                            return Complete(new FaceVerifyResult { Result = FaceVerifyResultCode.NoFace, Message = detect.Message });

                        StateChanged?.Invoke(this, VerifyState.Verify);
                        FaceVerifyResponse verify;
                        if (endpoint.IsGroup)
                        {
                            var profile = await service.GetFaceIdAsync(App.UserProfile?.picture, true, endpoint.RecognitionModel);
                            if (!profile.Success || profile.FaceData == null)
                                return Complete(new FaceVerifyResult { Result = FaceVerifyResultCode.NoFace, Message = profile.Message });
                            verify = await service.GetFaceVerifyResultAsync(detect.FaceData.faceId, profile.FaceData.faceId);
                        }
                        else
                        {
                            verify = await service.GetFaceVerifyGroupResultAsync(detect.FaceData.faceId, App.UserProfile?.companyCode?.ToLower(), _personId);
                        }

                        if (!verify.Success)
                        {
                            result = new FaceVerifyResult { Result = FaceVerifyResultCode.Error, Message = verify.Message };
                            continue;
                        }
                        var identical = verify.FaceVerifyData != null && verify.FaceVerifyData.IsIdentical();
                        return Complete(new FaceVerifyResult
                        {
                            Result = identical ? FaceVerifyResultCode.Success : FaceVerifyResultCode.NotIdentical,
                            Message = verify.Message,
                            Confidence = verify.FaceVerifyData?.confidence ?? 0
                        });
                    }
                }
            }
            catch (Exception ex)
            {
                result = new FaceVerifyResult { Result = FaceVerifyResultCode.Error, Message = ex.Message };
            }
            return Complete(result);
        }

        FaceVerifyResult Complete(FaceVerifyResult result)
        {
            StateChanged?.Invoke(this, VerifyState.Complete);
            return result;
        }
    }
}
