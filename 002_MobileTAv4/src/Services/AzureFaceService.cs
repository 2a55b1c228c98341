/*
 * Sends images and face IDs to a REST face-recognition endpoint and turns each HTTP outcome into a
 * response object with a success flag, a status string, the raw error body and a localized user
 * message. GetFaceIdAsync posts decoded image bytes to /detect and keeps the largest detected
 * face. The two verify methods post JSON to /verify: one compares two face IDs, the other compares
 * a face against a person in a group. Each public method turns every exception into its response
 * instead of throwing, and its finally block sends a device log entry. The static flags choose
 * between detailed per-code messages and grouped generic ones with optional status suffixes, and
 * the static acceptance threshold is shared by all instances.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using MobileTAv4.API;
using MobileTAv4.Models;
using MobileTAv4.Resources.Language;
using Newtonsoft.Json;

namespace MobileTAv4.Services {
    public class AzureFaceService {
        /// <summary>
        /// Sent in the subscription header on every request; the constructor replaces it only when
        /// both uri and key are non-empty.
        /// </summary>
        private string SubscriptionKey = "<AZURE_FACE_SUBSCRIPTION_KEY>";

        /// <summary>
        /// Evaluated once per instance from the AZURE_FACE_BASE_URI environment variable, with a
        /// built-in fallback. Path segments are appended with no separator check, so a trailing
        /// slash here would put a double slash in the request URIs.
        /// </summary>
        private string UriBase = Environment.GetEnvironmentVariable("AZURE_FACE_BASE_URI") ?? "https://southeastasia.api.cognitive.microsoft.com/face/v1.0";

        /// <summary>
        /// Static, so each new instance overwrites it for all others. In this class it is only
        /// written into the verify log lines as the reference value beside the score.
        /// </summary>
        internal static double AcceptedConfidence = 0.7;

        /// <summary>
        /// When true, error responses go through the grouped message builders, which collapse most
        /// status codes into one generic message.
        /// </summary>
        internal static bool groupingErrorMessage = false;
        /// <summary>
        /// Takes effect only when grouping is on. Success, no-face, no-result and exception
        /// messages then get the numeric status, HTTPEXC or EXC in parentheses, and grouped error
        /// messages get the status with an optional sub-code.
        /// </summary>
        internal static bool showStatusCodeForGroupingErrorMessage = false;

        /// <summary>
        /// Converts a percentage threshold to a fraction: 85 gives 0.85, and 0 or any negative
        /// value falls back to 70, giving 0.7. Values above 100 are not clamped, so 150 gives 1.5.
        /// The uri and key replace the defaults only as a pair; if either is null or empty, both
        /// defaults stay.
        /// </summary>
        public AzureFaceService(string uri, string key, int acceptThreshold = 70) {
            acceptThreshold = acceptThreshold <= 0 ? 70 : acceptThreshold;
            AcceptedConfidence = acceptThreshold / 100d;
            if (!string.IsNullOrEmpty(uri) && !string.IsNullOrEmpty(key)) {
                UriBase = uri;
                SubscriptionKey = key;
            }
        }

        /// <summary>
        /// Detects faces in a base64 image and returns the largest one. Success is true for any 200
        /// response, even when no face with an ID was found, so callers must check FaceData for
        /// null. isProfilePic selects the profile or clocking wording and the log category.
        /// </summary>
        public async Task<FaceDetectResponse> GetFaceIdAsync(string imgBase64, bool isProfilePic = false) {
            // status and logContent feed the log in the finally block, which runs on every exit
            // path, including the returns inside the catch blocks.
            string logContent = "";
            string status = "";
            FaceDetectResponse faceDataResponse = new FaceDetectResponse();
            try {
                // Invalid base64 throws FormatException and a null string throws
                // ArgumentNullException; both land in the general Exception branch with status
                // EXC.
                byte[] bytes = Convert.FromBase64String(imgBase64);
                using (var content = new ByteArrayContent(bytes)) {
                    content.Headers.ContentType = new MediaTypeHeaderValue("application/octet-stream");

                    // Requests face IDs plus the head pose, glasses, exposure and noise
                    // attributes; landmarks are not requested.
                    string requestParameters = "returnFaceId=true&returnFaceLandmarks=false&returnFaceAttributes=headPose,glasses,exposure,noise";

                    string fullUri = UriBase + "/detect?" + requestParameters;
                    // A timeout surfaces as a TaskCanceledException, which is not an
                    // HttpRequestException, so it is reported as EXC rather than HTTPEXC.
                    using (HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(60) }) {
                        client.DefaultRequestHeaders.Add("Ocp-Apim-Subscription-Key", SubscriptionKey);
                        var response = await client.PostAsync(fullUri, content);
                        // The hash code of the status enum is its numeric value, so a Not Found
                        // response is stored as "404".
                        faceDataResponse.DetectStatus = response.StatusCode.GetHashCode().ToString();
                        status = faceDataResponse.DetectStatus;
                        if (response.StatusCode == HttpStatusCode.OK) {
                            faceDataResponse.Success = true;
                            var contentString = await response.Content.ReadAsStringAsync();
                            List<FaceData> faceData = JsonConvert.DeserializeObject<List<FaceData>>(contentString);
                            if (faceData != null && faceData.Count > 0) {
                                FaceData selectedFace = null;
                                // Keeps the face with the largest rectangle area. Ties keep the
                                // earlier face, and a face with zero area is never selected
                                // because the comparison is strictly greater than the starting
                                // value of 0. Example: faces of 100x120 (12000) and 80x80 (6400)
                                // select the first.
                                int maxFaceArea = 0;
                                int currentFaceArea = 0;
                                foreach (FaceData item in faceData) {
                                    currentFaceArea = item.faceRectangle.width * item.faceRectangle.height;
                                    if (currentFaceArea > maxFaceArea) {
                                        selectedFace = item;
                                        maxFaceArea = currentFaceArea;
                                    }
                                }
                                faceDataResponse.FaceData = selectedFace;
                            }
                            // A selected face with an empty faceId is handled the same way as no
                            // face.
                            if (faceDataResponse.FaceData != null && !string.IsNullOrEmpty(faceDataResponse.FaceData.faceId)) {
                                logContent = "Success";
                                faceDataResponse.Message = groupingErrorMessage && showStatusCodeForGroupingErrorMessage ? LocaleResource.AzureDetectSuccess + " (" + response.StatusCode.GetHashCode() + ")" : LocaleResource.AzureDetectSuccess;
                            } else {
                                logContent = "No Face";
                                string stringResource = isProfilePic ? LocaleResource.AzureFaceDetectNoFaceProfile : LocaleResource.AzureFaceDetectNoFaceClocking;
                                faceDataResponse.Message = groupingErrorMessage && showStatusCodeForGroupingErrorMessage ? stringResource + " (" + response.StatusCode.GetHashCode() + ")" : stringResource;
                                faceDataResponse.FaceData = null;
                            }
                        } else {
                            faceDataResponse.Success = false;
                            faceDataResponse.ErrorContent = await response.Content.ReadAsStringAsync();
                            logContent = faceDataResponse.ErrorContent;
                            // An empty error body skips parsing, so the message builders get a
                            // null error code and fall back to default wording. A body that is not
                            // valid JSON throws here and ends in the EXC branch, which overwrites
                            // the status already recorded.
                            ErrorFaceApiModel errorFaceApi = !string.IsNullOrEmpty(faceDataResponse.ErrorContent) ? JsonConvert.DeserializeObject<ErrorFaceApiModel>(faceDataResponse.ErrorContent) : null;
                            // Note the inverted test: the detailed per-code messages are used when
                            // grouping is off.
                            faceDataResponse.Message = !groupingErrorMessage ? GetDetetcErrorMessage(response.StatusCode.GetHashCode(), errorFaceApi?.error?.code, isProfilePic) : GetGroupingDetetcErrorMessage(response.StatusCode.GetHashCode(), errorFaceApi?.error?.code, isProfilePic);
                        }
                    }
                }
                // Reached for every HTTP status; non-200 responses return normally with Success
                // false.
                return faceDataResponse;
            } catch (HttpRequestException httpEx) {
                logContent = httpEx.Message;
                status = "EXC";
                faceDataResponse.Success = false;
                faceDataResponse.DetectStatus = "HTTPEXC";
                faceDataResponse.ErrorContent = httpEx.Message;
                faceDataResponse.Message = groupingErrorMessage && showStatusCodeForGroupingErrorMessage ? LocaleResource.AzureFaceDetectHttpRequestException + " (HTTPEXC)" : LocaleResource.AzureFaceDetectHttpRequestException;
                faceDataResponse.FaceData = null;
                return faceDataResponse;
            } catch (Exception ex) {
                logContent = ex.Message;
                status = "EXC";
                faceDataResponse.Success = false;
                faceDataResponse.DetectStatus = "EXC";
                faceDataResponse.ErrorContent = ex.Message;
                faceDataResponse.Message = groupingErrorMessage && showStatusCodeForGroupingErrorMessage ? LocaleResource.AzureFaceDetectException + " (EXC)" : LocaleResource.AzureFaceDetectException;
                faceDataResponse.FaceData = null;
                return faceDataResponse;
            } finally {
                // Category azr_dt2 for profile pictures, azr_dt1 otherwise.
                string azureCat = string.Format("azr_dt{0}", isProfilePic ? "2" : "1");
                // Only an endpoint label and a key prefix are logged, produced by the two helpers
                // below.
                string azureMessage = string.Format("Status : {0} , NP : {1} , Key : {2} , Content : {3}", status, GetEndPointForLog(), GetSubsciptionKeyForLog(), logContent);
                // Not awaited: logging runs in the background, and its failures are swallowed
                // inside AddDeviceLogAsync.
                AddDeviceLogAsync(azureCat, azureMessage);
            }
        }

        /// <summary>
        /// Compares two face IDs. Unlike the group variant, Success is true only when the parsed
        /// result reports identical faces. A 200 response with a non-identical result, or with no
        /// result, leaves Success false.
        /// </summary>
        public async Task<FaceVerifyResponse> GetFaceVerifyResultAsync(string faceId1, string faceId2) {
            string logContent = "";
            string status = "";
            FaceVerifyResponse verifyResult = new FaceVerifyResponse();
            try {
                // The anonymous type serializes to JSON properties named faceId1 and faceId2,
                // taken from the parameter names.
                var content = new StringContent(JsonConvert.SerializeObject(new { faceId1, faceId2 }), Encoding.UTF8, "application/json");
                string fullUri = UriBase + "/verify";
                using (HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(60) }) {
                    client.DefaultRequestHeaders.Add("Ocp-Apim-Subscription-Key", SubscriptionKey);
                    var response = await client.PostAsync(fullUri, content);
                    verifyResult.VerifyStatus = response.StatusCode.GetHashCode().ToString();
                    status = verifyResult.VerifyStatus;
                    if (response.StatusCode == HttpStatusCode.OK) {
                        // A body of the JSON literal null deserializes to null and takes the No
                        // Result branch below.
                        FaceVerifyResult verifyApiResult = JsonConvert.DeserializeObject<FaceVerifyResult>(await response.Content.ReadAsStringAsync());
                        if (verifyApiResult != null) {
                            verifyResult.FaceVerifyData = verifyApiResult;
                            if (verifyResult.FaceVerifyData.IsIdentical()) {
                                verifyResult.Success = true;
                                verifyResult.Message = groupingErrorMessage && showStatusCodeForGroupingErrorMessage ? LocaleResource.AzureVerifySuccess + " (" + response.StatusCode.GetHashCode() + ")" : LocaleResource.AzureVerifySuccess;
                            } else {
                                verifyResult.Success = false;
                                verifyResult.Message = groupingErrorMessage && showStatusCodeForGroupingErrorMessage ? LocaleResource.AzureFaceVerifyNotIdentical + " (" + response.StatusCode.GetHashCode() + ")" : LocaleResource.AzureFaceVerifyNotIdentical;
                            }
                            // Writes text such as "Score : 0.62 / 0.7", with the returned
                            // confidence before the configured threshold.
                            logContent = string.Format("Score : {0} / {1}", verifyApiResult.confidence, AcceptedConfidence);
                        } else {
                            verifyResult.Message = groupingErrorMessage && showStatusCodeForGroupingErrorMessage ? LocaleResource.AzureFaceVerifyNoResult + " (" + response.StatusCode.GetHashCode() + ")" : LocaleResource.AzureFaceVerifyNoResult;
                            verifyResult.FaceVerifyData = null;
                            logContent = "No Result";
                        }
                    } else {
                        verifyResult.Success = false;
                        verifyResult.ErrorContent = await response.Content.ReadAsStringAsync();
                        logContent = verifyResult.ErrorContent;
                        ErrorFaceApiModel errorFaceApi = !string.IsNullOrEmpty(verifyResult.ErrorContent) ? JsonConvert.DeserializeObject<ErrorFaceApiModel>(verifyResult.ErrorContent) : null;
                        // Verify error messages have no profile or clocking variant, unlike
                        // detect.
                        verifyResult.Message = !groupingErrorMessage ? GetVerifyErrorMessage(response.StatusCode.GetHashCode(), errorFaceApi?.error?.code) : GetGroupingVerifyErrorMessage(response.StatusCode.GetHashCode(), errorFaceApi?.error?.code);
                    }
                }
                return verifyResult;
            } catch (HttpRequestException httpEx) {
                logContent = httpEx.Message;
                status = "EXC";
                verifyResult.Success = false;
                verifyResult.VerifyStatus = "HTTPEXC";
                verifyResult.ErrorContent = httpEx.Message;
                verifyResult.Message = groupingErrorMessage && showStatusCodeForGroupingErrorMessage ? LocaleResource.AzureFaceVerifyHttpRequestException + " (HTTPEXC)" : LocaleResource.AzureFaceVerifyHttpRequestException;
                verifyResult.FaceVerifyData = null;
                return verifyResult;
            } catch (Exception ex) {
                logContent = ex.Message;
                status = "EXC";
                verifyResult.Success = false;
                verifyResult.VerifyStatus = "EXC";
                verifyResult.ErrorContent = ex.Message;
                verifyResult.Message = groupingErrorMessage && showStatusCodeForGroupingErrorMessage ? LocaleResource.AzureFaceVerifyException + " (EXC)" : LocaleResource.AzureFaceVerifyException;
                verifyResult.FaceVerifyData = null;
                return verifyResult;
            } finally {
                string azureCat = "azr_vrf";
                string azureMessage = string.Format("Status : {0} , NP : {1} , Key : {2} , Content : {3}", status, GetEndPointForLog(), GetSubsciptionKeyForLog(), logContent);
                AddDeviceLogAsync(azureCat, azureMessage);
            }
        }

        /// <summary>
        /// Verifies a face against a person in a person group. Success is set true on any 200
        /// response before parsing, so it means the call worked, not that the faces match; the
        /// match outcome is only in Message and FaceVerifyData. There is no separate status
        /// variable: the log reads VerifyStatus, so HTTPEXC appears in these log lines.
        /// </summary>
        public async Task<FaceVerifyResponse> GetFaceVerifyGroupResultAsync(string faceId, string personGroupId, string personId) {
            string logContent = "";
            FaceVerifyResponse verifyResult = new FaceVerifyResponse();
            try {
                // Serializes to JSON properties faceId, personGroupId and personId.
                var content = new StringContent(JsonConvert.SerializeObject(new { faceId, personGroupId, personId }), Encoding.UTF8, "application/json");
                string fullUri = UriBase + "/verify";
                using (HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(60) }) {
                    client.DefaultRequestHeaders.Add("Ocp-Apim-Subscription-Key", SubscriptionKey);
                    var response = await client.PostAsync(fullUri, content);
                    verifyResult.VerifyStatus = response.StatusCode.GetHashCode().ToString();
                    if (response.StatusCode == HttpStatusCode.OK) {
                        verifyResult.Success = true;
                        FaceVerifyResult verifyApiResult = JsonConvert.DeserializeObject<FaceVerifyResult>(await response.Content.ReadAsStringAsync());
                        if (verifyApiResult != null) {
                            verifyResult.FaceVerifyData = verifyApiResult;
                            if (verifyResult.FaceVerifyData.IsIdentical()) {
                                verifyResult.Message = groupingErrorMessage && showStatusCodeForGroupingErrorMessage ? LocaleResource.AzureVerifySuccess + " (" + response.StatusCode.GetHashCode() + ")" : LocaleResource.AzureVerifySuccess;
                            } else {
                                verifyResult.Message = groupingErrorMessage && showStatusCodeForGroupingErrorMessage ? LocaleResource.AzureFaceVerifyNotIdentical + " (" + response.StatusCode.GetHashCode() + ")" : LocaleResource.AzureFaceVerifyNotIdentical;
                            }
                            logContent = string.Format("Score : {0} / {1}", verifyApiResult.confidence, AcceptedConfidence);
                        } else {
                            verifyResult.Message = groupingErrorMessage && showStatusCodeForGroupingErrorMessage ? LocaleResource.AzureFaceVerifyNoResult + " (" + response.StatusCode.GetHashCode() + ")" : LocaleResource.AzureFaceVerifyNoResult;
                            verifyResult.FaceVerifyData = null;
                            logContent = "No Result";
                        }
                    } else {
                        verifyResult.Success = false;
                        verifyResult.ErrorContent = await response.Content.ReadAsStringAsync();
                        logContent = verifyResult.ErrorContent;
                        ErrorFaceApiModel errorFaceApi = !string.IsNullOrEmpty(verifyResult.ErrorContent) ? JsonConvert.DeserializeObject<ErrorFaceApiModel>(verifyResult.ErrorContent) : null;
                        verifyResult.Message = !groupingErrorMessage ? GetVerifyErrorMessage(response.StatusCode.GetHashCode(), errorFaceApi?.error?.code) : GetGroupingVerifyErrorMessage(response.StatusCode.GetHashCode(), errorFaceApi?.error?.code);
                    }
                }
                return verifyResult;
            } catch (HttpRequestException httpEx) {
                logContent = httpEx.Message;
                verifyResult.Success = false;
                verifyResult.VerifyStatus = "HTTPEXC";
                verifyResult.ErrorContent = httpEx.Message;
                verifyResult.Message = groupingErrorMessage && showStatusCodeForGroupingErrorMessage ? LocaleResource.AzureFaceVerifyHttpRequestException + " (HTTPEXC)" : LocaleResource.AzureFaceVerifyHttpRequestException;
                verifyResult.FaceVerifyData = null;
                return verifyResult;
            } catch (Exception ex) {
                logContent = ex.Message;
                verifyResult.Success = false;
                verifyResult.VerifyStatus = "EXC";
                verifyResult.ErrorContent = ex.Message;
                verifyResult.Message = groupingErrorMessage && showStatusCodeForGroupingErrorMessage ? LocaleResource.AzureFaceVerifyException + " (EXC)" : LocaleResource.AzureFaceVerifyException;
                verifyResult.FaceVerifyData = null;
                return verifyResult;
            } finally {
                // Category azr_vrg, separate from azr_vrf used by the two-face verify.
                string azureCat = "azr_vrg";
                string azureMessage = string.Format("Status : {0} , NP : {1} , Key : {2} , Content : {3}", verifyResult.VerifyStatus, GetEndPointForLog(), GetSubsciptionKeyForLog(), logContent);
                AddDeviceLogAsync(azureCat, azureMessage);
            }
        }

        /// <summary>
        /// Declared async void, so callers cannot await it or see its outcome, and every exception
        /// inside is swallowed. The device fields become empty strings when App.DeviceInfo is null.
        /// </summary>
        private async void AddDeviceLogAsync(string pCategory, string pMessage) {
            try {
                await MobileTA_API_Service.AddDeviceLog(new DeviceLog {
                    category = pCategory,
                    device = App.DeviceInfo != null ? App.DeviceInfo.DeviceId : string.Empty,
                    os = App.DeviceInfo != null ? App.DeviceInfo.OSVersion : string.Empty,
                    platform = App.DeviceInfo != null ? App.DeviceInfo.Platform : string.Empty,
                    specs = App.DeviceInfo != null ? App.DeviceInfo.Model : string.Empty,
                    message = pMessage,
                });
            } catch (Exception) {
            }
        }

        private string GetEndPointForLog() {
            try {
                if (!string.IsNullOrEmpty(UriBase)) {
                    if (UriBase.Contains("//") && UriBase.Contains(".")) {
                        int startIndex = UriBase.IndexOf("//");
                        int endIndex = UriBase.IndexOf(".");
                        return UriBase.Substring(startIndex + 2, endIndex - startIndex - 2);
                    } else if (UriBase.Length >= 13) {
                        return UriBase.Substring(8, 5);
                    } else {
                        return UriBase;
                    }
                } else {
                    return string.Empty;
                }
            } catch {
                return UriBase;
            }
        }

        /// <summary>
        /// Keeps only the first four characters; a key shorter than four makes Substring throw and
        /// yields an empty string.
        /// </summary>
        private string GetSubsciptionKeyForLog() {
            try {
                if (!string.IsNullOrEmpty(SubscriptionKey)) {
                    return SubscriptionKey.Substring(0, 4);
                } else {
                    return string.Empty;
                }
            } catch {
                return string.Empty;
            }
        }

        /// <summary>
        /// Maps a status and error code to detailed localized detect messages, and 200 yields an
        /// empty string. Error codes compare case-insensitively under the current culture, so
        /// "invalidimage" matches InvalidImage. An unknown 400 code and a missing code share the
        /// default text, and unlisted statuses such as 500 get the unknown-code text.
        /// </summary>
        private string GetDetetcErrorMessage(int httpStatusCode, string errorCode = null, bool detectFromProfile = false) {
            switch (httpStatusCode) {
                case 200: {
                    return string.Empty;
                }
                case 400: {
                    if (string.IsNullOrEmpty(errorCode)) {
                        return LocaleResource.AzureFaceDetect400Default;
                    } else if (errorCode.Equals("BadArgument", StringComparison.CurrentCultureIgnoreCase)) {
                        return LocaleResource.AzureFaceDetect400BadArgument;
                    } else if (errorCode.Equals("InvalidURL", StringComparison.CurrentCultureIgnoreCase)) {
                        return detectFromProfile ? LocaleResource.AzureFaceDetect400InvalidURLProfile : LocaleResource.AzureFaceDetect400InvalidURLClocking;
                    } else if (errorCode.Equals("InvalidImage", StringComparison.CurrentCultureIgnoreCase)) {
                        return detectFromProfile ? LocaleResource.AzureFaceDetect400InvalidImageProfile : LocaleResource.AzureFaceDetect400InvalidImageClocking;
                    } else if (errorCode.Equals("InvalidImageSize", StringComparison.CurrentCultureIgnoreCase)) {
                        return detectFromProfile ? LocaleResource.AzureFaceDetect400InvalidImageSizeProfile : LocaleResource.AzureFaceDetect400InvalidImageSizeClocking;
                    } else {
                        return LocaleResource.AzureFaceDetect400Default;
                    }
                }
                case 401: {
                    return LocaleResource.AzureFaceDetect401;
                }
                case 403: {
                    return LocaleResource.AzureFaceDetect403;
                }
                case 404: {
                    return LocaleResource.AzureFaceDetect404;
                }
                case 408: {
                    return LocaleResource.AzureFaceDetect408;
                }
                case 415: {
                    return LocaleResource.AzureFaceDetect415;
                }
                case 429: {
                    return LocaleResource.AzureFaceDetect429;
                }
                default: {
                    return LocaleResource.AzureFaceDetectUnknownCode;
                }
            }
        }

        /// <summary>
        /// Verify counterpart: only 404 distinguishes error codes (face, person, person group and
        /// large person group), and the other listed statuses map one-to-one.
        /// </summary>
        private string GetVerifyErrorMessage(int httpStatusCode, string errorCode = null) {
            switch (httpStatusCode) {
                case 200: {
                    return string.Empty;
                }
                case 400: {
                    return LocaleResource.AzureFaceVerify400;
                }
                case 401: {
                    return LocaleResource.AzureFaceVerify401;
                }
                case 403: {
                    return LocaleResource.AzureFaceVerify403;
                }
                case 404: {
                    if (string.IsNullOrEmpty(errorCode)) {
                        return LocaleResource.AzureFaceVerify404Default;
                    } else if (errorCode.Equals("FaceNotFound", StringComparison.CurrentCultureIgnoreCase)) {
                        return LocaleResource.AzureFaceVerify404FaceNotFound;
                    } else if (errorCode.Equals("PersonNotFound", StringComparison.CurrentCultureIgnoreCase)) {
                        return LocaleResource.AzureFaceVerify404PersonNotFound;
                    } else if (errorCode.Equals("PersonGroupNotFound", StringComparison.CurrentCultureIgnoreCase)) {
                        return LocaleResource.AzureFaceVerify404PersonGroupNotFound;
                    } else if (errorCode.Equals("LargePersonGroupNotFound", StringComparison.CurrentCultureIgnoreCase)) {
                        return LocaleResource.AzureFaceVerify404LargePersonGroupNotFound;
                    } else {
                        return LocaleResource.AzureFaceVerify404Default;
                    }
                }
                case 415: {
                    return LocaleResource.AzureFaceVerify415;
                }
                case 429: {
                    return LocaleResource.AzureFaceVerify429;
                }
                default: {
                    return LocaleResource.AzureFaceVerifyUnknownCode;
                }
            }
        }

        /// <summary>
        /// Grouped detect messages: most failures collapse into the generic detect exception text,
        /// while the image-related 400 codes keep their specific wording. With status display on,
        /// the suffix carries the status plus a sub-code, e.g. InvalidImage gives "(400-3)".
        /// BadArgument gives "(400-1)", but an unknown code gets just "(400)".
        /// </summary>
        private string GetGroupingDetetcErrorMessage(int httpStatusCode, string errorCode = null, bool isProfilePic = false) {
            switch (httpStatusCode) {
                case 200: {
                    return string.Empty;
                }
                case 400: {
                    string stringErr;
                    string httpStatus = httpStatusCode.ToString();
                    if (!string.IsNullOrEmpty(errorCode)) {
                        if (errorCode.Equals("BadArgument", StringComparison.CurrentCultureIgnoreCase)) {
                            stringErr = LocaleResource.AzureFaceDetectException;
                            httpStatus += "-1";
                        } else if (errorCode.Equals("InvalidURL", StringComparison.CurrentCultureIgnoreCase)) {
                            stringErr = isProfilePic ? LocaleResource.AzureFaceDetect400InvalidURLProfile : LocaleResource.AzureFaceDetect400InvalidURLClocking;
                            httpStatus += "-2";
                        } else if (errorCode.Equals("InvalidImage", StringComparison.CurrentCultureIgnoreCase)) {
                            stringErr = isProfilePic ? LocaleResource.AzureFaceDetect400InvalidImageProfile : LocaleResource.AzureFaceDetect400InvalidImageClocking;
                            httpStatus += "-3";
                        } else if (errorCode.Equals("InvalidImageSize", StringComparison.CurrentCultureIgnoreCase)) {
                            stringErr = isProfilePic ? LocaleResource.AzureFaceDetect400InvalidImageSizeProfile : LocaleResource.AzureFaceDetect400InvalidImageSizeClocking;
                            httpStatus += "-4";
                        } else {
                            stringErr = LocaleResource.AzureFaceDetectException;
                        }
                    } else {
                        stringErr = LocaleResource.AzureFaceDetectException;
                    }
                    // The suffix depends only on showStatusCodeForGroupingErrorMessage, because
                    // this method is only called when grouping is on.
                    return showStatusCodeForGroupingErrorMessage ? string.Format("{0} ({1})", stringErr, httpStatus) : stringErr;
                }
                case 401:
                case 403:
                case 404:
                case 408:
                case 415: {
                    if (!showStatusCodeForGroupingErrorMessage) {
                        return LocaleResource.AzureFaceDetectException;
                    }
                    var httpStatus = httpStatusCode.ToString();
                    return string.Format("{0} ({1})", LocaleResource.AzureFaceDetectException, httpStatus);
                }
                // 429 and the default branch never get a status suffix, even with status display
                // on.
                case 429: {
                    return LocaleResource.AzureFaceDetect429;
                }
                default: {
                    return LocaleResource.AzureFaceDetectUnknownCode;
                }
            }
        }

        /// <summary>
        /// Grouped verify messages: 400, 401, 403, 404 and 415 all return the generic verify
        /// exception text. Sub-codes -1 to -4 are added only for 404 and only when status display
        /// is on. Example: 404 with PersonNotFound gives "(404-2)", and a 404 with an unmatched
        /// code gives "(404)".
        /// </summary>
        private string GetGroupingVerifyErrorMessage(int httpStatusCode, string errorCode = null) {
            switch (httpStatusCode) {
                case 200: {
                    return string.Empty;
                }
                case 400:
                case 401:
                case 403:
                case 404:
                case 415: {
                    if (!showStatusCodeForGroupingErrorMessage) {
                        return LocaleResource.AzureFaceVerifyException;
                    }
                    var httpStatus = httpStatusCode.ToString();
                    if (httpStatusCode == 404 && !string.IsNullOrEmpty(errorCode)) {
                        if (errorCode.Equals("FaceNotFound", StringComparison.CurrentCultureIgnoreCase)) {
                            httpStatus += "-1";
                        } else if (errorCode.Equals("PersonNotFound", StringComparison.CurrentCultureIgnoreCase)) {
                            httpStatus += "-2";
                        } else if (errorCode.Equals("PersonGroupNotFound", StringComparison.CurrentCultureIgnoreCase)) {
                            httpStatus += "-3";
                        } else if (errorCode.Equals("LargePersonGroupNotFound", StringComparison.CurrentCultureIgnoreCase)) {
                            httpStatus += "-4";
                        }
                    }
                    return string.Format("{0} ({1})", LocaleResource.AzureFaceVerifyException, httpStatus);
                }
                case 429: {
                    return LocaleResource.AzureFaceVerify429;
                }
                default: {
                    return LocaleResource.AzureFaceVerifyUnknownCode;
                }
            }
        }
    }
}
