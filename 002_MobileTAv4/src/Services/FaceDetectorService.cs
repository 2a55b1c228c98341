/*
 * Calls the Face REST API over HTTP to find a face in a base64 image and to check whether two
 * faces, or a face and a stored person, belong to the same person. Each outcome is mapped into a
 * response object that carries a success flag, a status string, the raw error text and a localized
 * message. The constructor sets the endpoint, the subscription key header and a static acceptance
 * threshold. GetFaceIdAsync returns the largest detected face, whose faceId can then be passed to
 * the verify methods. A verify result counts as a match through FaceVerifyResult.IsIdentical
 * against that shared threshold, and non-OK replies go through two private mappers that pick a
 * message from the status code and the service's error code.
 */
using MobileTAv4.Models;
using MobileTAv4.Resources;
using Newtonsoft.Json;
using System;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

namespace MobileTAv4.Services
{
    /// <summary>
    /// Each instance owns its own HttpClient with the key header fixed at construction, while
    /// AcceptedConfidence is shared by every instance.
    /// </summary>
    public class FaceDetectorService
    {

        /// <summary>
        /// Static, so it is shared by all instances and read by FaceVerifyResult; every constructor
        /// call overwrites it, so the most recently created service sets the threshold for all
        /// verifications. It holds 0.7 until an instance is built.
        /// </summary>
        internal static double AcceptedConfidence = 0.7;

        /// <summary>
        /// Created once per instance with a 60 second timeout; a timeout surfaces as a cancellation
        /// exception, which the methods catch in their general handler and report as "EXC".
        /// </summary>
        HttpClient client;
        /// <summary>
        /// Used only in the constructor, where a non-empty key argument replaces it before it
        /// becomes the Ocp-Apim-Subscription-Key default header.
        /// </summary>
        string SubscriptionKey = "YOUR_FACE_API_SUBSCRIPTION_KEY";
        /// <summary>
        /// Read from the AZURE_FACE_BASE_URI environment variable when the object is created, with
        /// a built-in regional default; a non-empty endpoint argument overrides both.
        /// </summary>
        string UriBase = Environment.GetEnvironmentVariable("AZURE_FACE_BASE_URI") ?? "https://southeastasia.api.cognitive.microsoft.com/face/v1.0";

        public FaceDetectorService(string endpoint, string key, int faceVerificationThreshold = 70)
        {
            client = new HttpClient();
            client.Timeout = TimeSpan.FromSeconds(60.0);
            //keep data
            if (!string.IsNullOrEmpty(endpoint))
            {
                // A single trailing slash is stripped just after this, so a base ending in
                // "/v1.0/" and one ending in "/v1.0" both yield ".../v1.0/detect" without a
                // doubled slash.
                UriBase = endpoint;
            }

            if (!string.IsNullOrEmpty(key))
            {
                // The key must be settled before the header is added below, because the header is
                // written once and later changes to SubscriptionKey would not reach the client.
                SubscriptionKey = key;
            }

            // https://southeastasia.api.cognitive.microsoft.com/face/v1.0/detect
            if (UriBase.EndsWith("/"))
                UriBase = UriBase.Substring(0, UriBase.Length - 1);

            // Request headers.
            client.DefaultRequestHeaders.Add("Ocp-Apim-Subscription-Key", SubscriptionKey);

            // Converts a percentage into a 0–1 fraction: 70 gives 0.7 and 85 gives 0.85, while 0
            // or any negative value falls back to 70, that is 0.7. Because the field is static,
            // the new value applies to every instance at once.
            AcceptedConfidence = (faceVerificationThreshold <= 0 ? 70 : faceVerificationThreshold) / 100.0;
        }

        /// <summary>
        /// Uses the Face REST API to asynchronously get faceId of faces in image
        /// </summary>
        /// <param name="imgBase64">Base64 image to get the face ID from</param>
        /// <param name="isProfilePic">is to get face id from profile pic or clocking pic ?</param>
        public async Task<FaceDetectResponse> GetFaceIdAsync(string imgBase64, bool isProfilePic = false, string recognitionModel = null)
        {
            // Created before the try so that every path, including both catch blocks, returns this
            // same object with whatever fields were already set.
            FaceDetectResponse faceDataResponse = new FaceDetectResponse();

            try
            {
                // Invalid base64 throws FormatException and a null string throws
                // ArgumentNullException; both land in the general catch as "EXC" before any
                // request is made.
                byte[] byteData = Convert.FromBase64String(imgBase64);

                // Content.
                using (ByteArrayContent content = new ByteArrayContent(byteData))
                {
                    // Content-Type header.
                    content.Headers.ContentType = new MediaTypeHeaderValue("application/octet-stream");

                    // Request parameters. A third optional parameter is "details".
                    string requestParameters = "returnFaceId=true&returnFaceLandmarks=false&returnFaceAttributes=headPose,glasses,exposure,noise";

                    // The recognition model is appended to the query only when one is given;
                    // otherwise the parameter is left out.
                    if (!string.IsNullOrEmpty(recognitionModel))
                    {
                        requestParameters += $"&recognitionModel={recognitionModel}";
                    }

                    // Assemble the URI for the REST API Call.
                    string uri = $"{UriBase}/detect?{requestParameters}";

                    // Execute the REST API call.
                    HttpResponseMessage response = await client.PostAsync(uri, content);

                    // Get the JSON response.
                    faceDataResponse.DetectStatus = response.StatusCode.GetHashCode().ToString();

                    // DetectStatus was set just above from the numeric status, such as "200" or
                    // "400", for both outcomes; GetHashCode on the enum yields its underlying
                    // integer.
                    if (response.StatusCode == HttpStatusCode.OK)
                    {
                        // Success only means the call returned 200; it stays true when no face is
                        // found, so callers must also check FaceData.
                        faceDataResponse.Success = true;
                        var result = JsonConvert.DeserializeObject<System.Collections.Generic.List<FaceData>>(await response.Content.ReadAsStringAsync());

                        if (result != null && result.Count > 0) // guard found face
                        {
                            // find face Id from largest face rectangle
                            FaceData faceData = null;
                            // Picks the face with the largest rectangle area. With rectangles of
                            // 100x120 (area 12000) and 80x80 (area 6400), the first wins. On a tie
                            // the earlier face is kept because the test is strictly greater than,
                            // and if every area is 0 no face is picked.
                            int maxSquare = 0;
                            int square = 0;
                            foreach (var face in result)
                            {
                                square = face.faceRectangle.width * face.faceRectangle.height;
                                if (square > maxSquare)
                                {
                                    faceData = face;
                                    maxSquare = square;
                                }
                            }
                            faceDataResponse.FaceData = faceData;
                        }

                        // A face without a faceId is treated the same as no face: FaceData is
                        // cleared and the no-face message chosen by isProfilePic is set.
                        if (faceDataResponse.FaceData != null && !string.IsNullOrEmpty(faceDataResponse.FaceData.faceId))
                        {
                            faceDataResponse.Message = AppResource.AzureDetectSuccess;
                        }
                        else
                        {
                            faceDataResponse.Message = isProfilePic ? AppResource.AzureFaceDetectNoFaceProfile : AppResource.AzureFaceDetectNoFaceClocking;
                            faceDataResponse.FaceData = null;
                        }
                    }
                    else
                    {
                        faceDataResponse.Success = false;
                        faceDataResponse.ErrorContent = await response.Content.ReadAsStringAsync();
                        // The error body is parsed only when it is non-empty; a body that is not
                        // valid JSON makes this line throw, and the general catch then replaces
                        // DetectStatus with "EXC".
                        var errModel = !string.IsNullOrEmpty(faceDataResponse.ErrorContent) ? JsonConvert.DeserializeObject<ErrorFaceApiModel>(faceDataResponse.ErrorContent) : null;

                        if (errModel != null)
                        {
                            // The numeric status and the service's error code, which is null when
                            // the body has no error object, pick the message; the profile flag
                            // switches between profile and clocking wording for some 400 codes.
                            faceDataResponse.Message = GetDetetcErrorMessage(response.StatusCode.GetHashCode(), errModel.error?.code, isProfilePic);
                        }
                        else
                        {
                            // When the body was empty, this falls back to the HTTP reason phrase.
                            faceDataResponse.Message = response.ReasonPhrase;
                        }
                    }
                }

                return faceDataResponse;
            }
            catch (HttpRequestException e)
            {
                faceDataResponse.Success = false;
                // "HTTPEXC" replaces the numeric status so callers can tell a failure to reach the
                // service from an HTTP error reply.
                faceDataResponse.DetectStatus = "HTTPEXC";
                faceDataResponse.ErrorContent = e.Message;
                faceDataResponse.Message = AppResource.AzureFaceDetectHttpRequestException;


                return faceDataResponse;
            }
            catch (Exception ex)
            {
                faceDataResponse.Success = false;
                // Catches everything else, including bad base64, timeouts and unparsable JSON, and
                // overwrites any status recorded earlier with "EXC".
                faceDataResponse.DetectStatus = "EXC";
                faceDataResponse.ErrorContent = ex.Message;
                faceDataResponse.Message = AppResource.AzureFaceDetectException;

                return faceDataResponse;
            }
        }

        /// <summary>
        /// Uses the Face REST API to asynchronously verify face
        /// </summary>
        /// <param name="faceId1">Face Id 1</param>
        /// <param name="faceId2">Face Id 2</param>
        /// <returns> faceVerifyResult </returns>
        public async Task<FaceVerifyResponse> GetFaceVerifyResultAsync(string faceId1, string faceId2)
        {
            FaceVerifyResponse verifyResult = new FaceVerifyResponse();
            try
            {
                // The anonymous type's member names become the JSON keys faceId1 and faceId2 under
                // Newtonsoft's default naming.
                var verifyFaceModel = new
                {
                    faceId1,
                    faceId2
                };

                // Build Json Content
                var httpContent = new StringContent(JsonConvert.SerializeObject(verifyFaceModel), Encoding.UTF8, "application/json");

                // Assemble the URI for the REST API Call.
                string uri = $"{UriBase}/verify";

                // Execute the REST API call.
                HttpResponseMessage response = await client.PostAsync(uri, httpContent);
                // Recorded before branching so the numeric status is kept on success and on error
                // replies alike.
                verifyResult.VerifyStatus = response.StatusCode.GetHashCode().ToString();
                if (response.StatusCode == HttpStatusCode.OK)
                {
                    verifyResult.Success = true;
                    var result = JsonConvert.DeserializeObject<FaceVerifyResult>(await response.Content.ReadAsStringAsync());
                    if (result != null)
                    {
                        // Success stays true even when the faces do not match. IsIdentical
                        // compares the confidence with the shared AcceptedConfidence to decide the
                        // match, and FaceVerifyData is kept in both cases so callers can still
                        // read the confidence.
                        verifyResult.Message = result.IsIdentical() ? AppResource.AzureVerifySuccess : AppResource.AzureFaceVerifyNotIdentical;
                        verifyResult.FaceVerifyData = result;
                    }
                    else
                    {
                        // A 200 whose body deserializes to null gets this message while Success
                        // remains true.
                        verifyResult.Message = AppResource.AzureFaceVerifyNoResult;
                        verifyResult.FaceVerifyData = null;
                    }
                }
                else
                {
                    verifyResult.Success = false;
                    verifyResult.ErrorContent = await response.Content.ReadAsStringAsync();
                    // As in detection, error text that is not JSON throws here and ends in the
                    // "EXC" branch.
                    var errModel = !string.IsNullOrEmpty(verifyResult.ErrorContent) ? JsonConvert.DeserializeObject<ErrorFaceApiModel>(verifyResult.ErrorContent) : null;

                    if (errModel != null)
                    {
                        // The verify mapper takes no profile flag; only 404 error codes change its
                        // message.
                        verifyResult.Message = GetVerifyErrorMessage(response.StatusCode.GetHashCode(), errModel.error?.code);
                    }
                    else
                    {
                        verifyResult.Message = response.ReasonPhrase;
                    }
                }

                return verifyResult;
            }
            catch (HttpRequestException e)
            {
                verifyResult.Success = false;
                verifyResult.VerifyStatus = "HTTPEXC";
                verifyResult.ErrorContent = e.Message;
                verifyResult.Message = AppResource.AzureFaceVerifyHttpRequestException;

                // FaceVerifyData is null on both exception paths, so it is non-null only for a 200
                // reply that has a body.
                verifyResult.FaceVerifyData = null;

                return verifyResult;
            }
            catch (Exception ex)
            {
                verifyResult.Success = false;
                verifyResult.VerifyStatus = "EXC";
                verifyResult.ErrorContent = ex.Message;
                verifyResult.Message = AppResource.AzureFaceVerifyException;

                verifyResult.FaceVerifyData = null;

                return verifyResult;
            }
        }

        /// <summary>
        /// Uses the Face REST API to asynchronously verify face
        /// </summary>
        /// <param name="faceId">Face Id</param>
        /// <param name="personGroupId">person group Id</param>
        /// <returns> faceVerifyResult </returns>
        public async Task<FaceVerifyResponse> GetFaceVerifyGroupResultAsync(string faceId, string personGroupId, string personId)
        {
            FaceVerifyResponse verifyResult = new FaceVerifyResponse();
            try
            {
                // Posts faceId, personGroupId and personId to the same verify endpoint as the
                // two-face method; only the body differs. Everything after the request matches
                // that method, including judging the match against AcceptedConfidence.
                var verifyGroupFaceModel = new
                {
                    faceId,
                    personGroupId,
                    personId
                };
                // Build Json Content
                var httpContent = new StringContent(JsonConvert.SerializeObject(verifyGroupFaceModel), Encoding.UTF8, "application/json");

                // Assemble the URI for the REST API Call.
                string uri = $"{UriBase}/verify";

                // Execute the REST API call.
                HttpResponseMessage response = await client.PostAsync(uri, httpContent);
                verifyResult.VerifyStatus = response.StatusCode.GetHashCode().ToString();
                if (response.StatusCode == HttpStatusCode.OK)
                {
                    verifyResult.Success = true;
                    var result = JsonConvert.DeserializeObject<FaceVerifyResult>(await response.Content.ReadAsStringAsync());
                    if (result != null)
                    {
                        verifyResult.Message = result.IsIdentical() ? AppResource.AzureVerifySuccess : AppResource.AzureFaceVerifyNotIdentical;
                        verifyResult.FaceVerifyData = result;
                    }
                    else
                    {
                        verifyResult.Message = AppResource.AzureFaceVerifyNoResult;
                        verifyResult.FaceVerifyData = null;
                    }
                }
                else
                {
                    verifyResult.Success = false;
                    verifyResult.ErrorContent = await response.Content.ReadAsStringAsync();
                    var errModel = !string.IsNullOrEmpty(verifyResult.ErrorContent) ? JsonConvert.DeserializeObject<ErrorFaceApiModel>(verifyResult.ErrorContent) : null;

                    if (errModel != null)
                    {
                        verifyResult.Message = GetVerifyErrorMessage(response.StatusCode.GetHashCode(), errModel.error?.code);
                    }
                    else
                    {
                        verifyResult.Message = response.ReasonPhrase;
                    }
                }

                return verifyResult;
            }
            catch (HttpRequestException e)
            {
                verifyResult.Success = false;
                verifyResult.VerifyStatus = "HTTPEXC";
                verifyResult.ErrorContent = e.Message;
                verifyResult.Message = AppResource.AzureFaceVerifyHttpRequestException;

                verifyResult.FaceVerifyData = null;

                return verifyResult;
            }
            catch (Exception ex)
            {
                verifyResult.Success = false;
                verifyResult.VerifyStatus = "EXC";
                verifyResult.ErrorContent = ex.Message;
                verifyResult.Message = AppResource.AzureFaceVerifyException;

                verifyResult.FaceVerifyData = null;

                return verifyResult;
            }
        }

        /// <summary>
        /// GetDetetcErrorMessage from http response code and error code
        /// https://southeastasia.dev.cognitive.microsoft.com/docs/services/563879b61984550e40cbbe8d/operations/563879b61984550f30395236/console
        /// </summary>
        /// <param name="httpStatusCode">See at https://southeastasia.dev.cognitive.microsoft.com/docs/services/563879b61984550e40cbbe8d/operations/563879b61984550f30395236/console </param>
        private string GetDetetcErrorMessage(int httpStatusCode, string errorCode = null, bool detectFromProfile = false)
        {
            // Each status maps to a fixed message, and only 400 looks further at the service's
            // error code.
            switch (httpStatusCode)
            {
                case (int)HttpStatusCode.OK:
                    return string.Empty;
                case (int)HttpStatusCode.BadRequest:
                    // A 400 with no error code, or with a code not listed below, gets the default
                    // 400 message.
                    if (string.IsNullOrEmpty(errorCode))
                    {
                        return AppResource.AzureFaceDetect400Default;
                    }
                    else if (errorCode.Equals("BadArgument", StringComparison.CurrentCultureIgnoreCase))
                    {
                        // Codes are compared case-insensitively under the current culture, so
                        // "badargument" also matches; BadArgument has one message for both image
                        // sources.
                        return AppResource.AzureFaceDetect400BadArgument;
                    }
                    else if (errorCode.Equals("InvalidURL", StringComparison.CurrentCultureIgnoreCase))
                    {
                        // InvalidURL, InvalidImage and InvalidImageSize each have separate profile
                        // and clocking wording, chosen by detectFromProfile.
                        if (!detectFromProfile) return AppResource.AzureFaceDetect400InvalidURLClocking;
                        else return AppResource.AzureFaceDetect400InvalidURLProfile;
                    }
                    else if (errorCode.Equals("InvalidImage", StringComparison.CurrentCultureIgnoreCase))
                    {
                        if (!detectFromProfile) return AppResource.AzureFaceDetect400InvalidImageClocking;
                        else return AppResource.AzureFaceDetect400InvalidImageProfile;
                    }
                    else if (errorCode.Equals("InvalidImageSize", StringComparison.CurrentCultureIgnoreCase))
                    {
                        if (!detectFromProfile) return AppResource.AzureFaceDetect400InvalidImageSizeClocking;
                        else return AppResource.AzureFaceDetect400InvalidImageSizeProfile;
                    }
                    else
                    {
                        return AppResource.AzureFaceDetect400Default;
                    }
                case (int)HttpStatusCode.Unauthorized:
                    return AppResource.AzureFaceDetect401;
                case (int)HttpStatusCode.Forbidden:
                    return AppResource.AzureFaceDetect403;
                case (int)HttpStatusCode.NotFound:
                    return AppResource.AzureFaceDetect404;
                case (int)HttpStatusCode.RequestTimeout:
                    return AppResource.AzureFaceDetect408;
                case (int)HttpStatusCode.UnsupportedMediaType:
                    return AppResource.AzureFaceDetect415;
                // 429 is matched by its number; any status not listed, such as 500, gets the
                // unknown-code message.
                case 429:
                    return AppResource.AzureFaceDetect429;
                default:
                    return AppResource.AzureFaceDetectUnknownCode;
            }
        }


        /// <summary>
        /// Maps verify failures to messages. Unlike detection it has no 408 case, so a 408 here
        /// gets the unknown-code message, and a 400 gives one message whatever its error code.
        /// </summary>
        private string GetVerifyErrorMessage(int httpStatusCode, string errorCode = null)
        {
            switch (httpStatusCode)
            {
                case (int)HttpStatusCode.OK:
                    return string.Empty;
                case (int)HttpStatusCode.BadRequest:
                    return AppResource.AzureFaceVerify400;
                case (int)HttpStatusCode.Unauthorized:
                    return AppResource.AzureFaceVerify401;
                case (int)HttpStatusCode.Forbidden:
                    return AppResource.AzureFaceVerify403;
                case (int)HttpStatusCode.NotFound:
                    // Only 404 branches on the error code: FaceNotFound, PersonNotFound,
                    // PersonGroupNotFound and LargePersonGroupNotFound each have their own
                    // message, compared case-insensitively, and a missing or other code gets the
                    // 404 default.
                    if (string.IsNullOrEmpty(errorCode))
                    {
                        return AppResource.AzureFaceVerify404Default;
                    }
                    else if (errorCode.Equals("FaceNotFound", StringComparison.CurrentCultureIgnoreCase))
                    {
                        return AppResource.AzureFaceVerify404FaceNotFound;
                    }
                    else if (errorCode.Equals("PersonNotFound", StringComparison.CurrentCultureIgnoreCase))
                    {
                        return AppResource.AzureFaceVerify404PersonNotFound;
                    }
                    else if (errorCode.Equals("PersonGroupNotFound", StringComparison.CurrentCultureIgnoreCase))
                    {
                        return AppResource.AzureFaceVerify404PersonGroupNotFound;
                    }
                    else if (errorCode.Equals("LargePersonGroupNotFound", StringComparison.CurrentCultureIgnoreCase))
                    {
                        return AppResource.AzureFaceVerify404LargePersonGroupNotFound;
                    }
                    else
                    {
                        return AppResource.AzureFaceVerify404Default;
                    }
                case (int)HttpStatusCode.UnsupportedMediaType:
                    return AppResource.AzureFaceVerify415;
                case 429:
                    return AppResource.AzureFaceVerify429;
                default:
                    return AppResource.AzureFaceVerifyUnknownCode;
            }
        }
    }


    /// <summary>
    /// When the two faces are from the same person, the isIdentical field is true and confidence indicates the level of confidence. If they’re not from the same person, isIdentical is false and confidence is a very small value.
    /// ref: https://docs.microsoft.com/en-us/azure/cognitive-services/face/face-api-how-to-topics/face-recognition
    /// </summary>
    public class FaceVerifyResult
    {
        /// <summary>
        /// Is this indicated they're the same person
        /// </summary>
        bool isIdentical { get; set; }

        /// <summary>
        /// How much they're similar between from 0 - 1
        /// if >= AcceptedConfidence >>> เสมือนเป็นคนเดียวกัน
        /// </summary>
        public double confidence { get; set; }

        /// <summary>
        /// >= AcceptedConfidence >>> เสมือนเป็นคนเดียวกัน
        /// </summary>
        public bool IsIdentical()
        {
            // Rests on confidence alone against the static threshold. With AcceptedConfidence at
            // 0.7, confidence 0.72 gives true, 0.7 exactly gives true and 0.69 gives false.
            // Creating another FaceDetectorService with a different threshold changes this answer
            // for results already held.
            if (confidence >= FaceDetectorService.AcceptedConfidence)
            {
                return true;
            }

            return false;
        }

    }



}
