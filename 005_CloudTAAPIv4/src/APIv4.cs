/*
 * Wraps a JSON web API in static helpers that share one cached authentication record, a locale, an
 * alternate base URL and other per-process settings kept as static fields. Public setters fill
 * that shared state. Endpoint methods such as CheckAppVersionAsync serialize a body and pass it to
 * one of three core methods, which send it through CoreHttpClientRequest and map the reply
 * envelope into a single-item, list or per-item array result. When a reply is HTTP 401 and the
 * envelope marks the token invalid, the core methods call LogInAsync with the cached credentials,
 * store the new token and repeat the request once, or flag that the user must sign in again.
 * Transport and JSON failures come back as results with status ExpectationFailed instead of
 * exceptions.
 */
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Security;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using CloudTAAPIv4.Models;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CloudTAAPIv4
{
    public partial class APIv4
    {
        /// <summary>
        /// Read once from the CLOUDTA_API_BASE_URI environment variable, with a built-in fallback
        /// when the variable is unset. CoreHttpClientRequest uses it only when neither a per-call
        /// baseUri nor the alternate URL is set.
        /// </summary>
        static readonly string BASE_URI = Environment.GetEnvironmentVariable("CLOUDTA_API_BASE_URI") ?? "https://api.service.example/ta/api/";

        /// <summary>
        /// Used both as the Accept header and as the content type of every request body built from
        /// a string.
        /// </summary>
        const string MEDIA_TYPE = "application/json";

        public static event EventHandler<CacheAuthenData> AuthenticateChanged;

        /// <summary>
        /// Raised with a null sender and empty args by the core methods, but only when the
        /// automatic token renewal login itself answers 401 with result code 107.
        /// </summary>
        public static event EventHandler NeedReAuthenticated;

        /// <summary>
        /// ใช้เซ็ต Auth Data หลัง Login เพื่อให้ Request ใน Assembly นี้ใช้ค่าเหล่านี้ในการ Request.
        /// </summary>
        /// <param name="authenData">Auth Data ที่ได้จากการ Login</param>
        public static void SetAuthenData(CacheAuthenData authenData)
        {
            // Replaces any earlier record as a whole. Every later request reads its token and
            // company code from this record, and the core methods read its credentials when they
            // renew an expired token.
            APIv4._CacheAuthenData = authenData;
        }

        /// <summary>
        /// Request Locale for JP or EN
        /// </summary>
        /// <param name="lc">lc</param>
        public static void SetLocale(string lc)
        {
            // Becomes the Accept-Language header of every request built afterwards by
            // CoreHttpClientRequest.
            APIv4._Locale = lc;
        }

        /// <summary>
        /// Set Alter url for service testing
        /// </summary>
        /// <param name="url">Alter Url</param>
        public static void SetAlterUrl(string url)
        {
            // Takes priority over BASE_URI but yields to a baseUrl passed to a single call; an
            // empty string counts as unset.
            APIv4._AlterUrl = url;
        }

        /// <summary>
        /// Use For Testing
        /// </summary>
        public static void SetExipireToken()
        {
            // Only the token is overwritten. An existing record keeps its user name, password and
            // company code, so the renewal path in the core methods still has the credentials it
            // needs.
            var expire_token =
                "EXPIRED_TOKEN_PLACEHOLDER";
            // Creates an empty record when none is cached, so the token assignment below cannot
            // hit a null reference.
            if (APIv4._CacheAuthenData == null)
            {
                APIv4._CacheAuthenData = new CacheAuthenData();
            }
            APIv4._CacheAuthenData.Token = expire_token;
        }

        /// <summary>
        /// Sends one request and turns the reply into a SingleResultDTO&lt;T&gt;. isSecondeRequest
        /// marks the retry after a token renewal, fixToken sends that exact bearer token and turns
        /// renewal off, and exceptToken leaves out the cached token only.
        /// </summary>
        private static async Task<SingleResultDTO<T>> CoreSingleResultHttpRequestAsync<T>(HttpRequestMethod requestMethod, string endpointUrl, string JSONbody = null, bool isSecondeRequest = false, List<HeaderDTO> headers = null, string baseUrl = null, bool exceptToken = false, string fixToken = null, bool bypassSSL = false)
        {
            string responseString = "";
            try
            {
                RequestResult requestRes;
                requestRes = await CoreHttpClientRequest(requestMethod, endpointUrl, JSONbody, headers, baseUrl, exceptToken, fixToken, bypassSSL);
                responseString = requestRes.ContentString;

                // A reply with no body returns only the status, and the message is the enum name;
                // for example a 204 reply yields ResultMessage "NoContent".
                if (string.IsNullOrEmpty(responseString))
                    return new SingleResultDTO<T>()
                    {
                        HttpStatusCode = requestRes.StatusCode,
                        ResultMessage = requestRes.StatusCode.ToString()
                    };

                var httpCode = requestRes.StatusCode;
                ReturnResultDTO returnResultDTO = null;
                // The parse is chosen by the first character, so a body with leading whitespace
                // falls to the else branch. For an array body only the first envelope is kept, and
                // "[]" leaves returnResultDTO null.
                if (responseString.StartsWith("["))
                {
                    // JsonArray
                    var returnResultDTOs = JsonConvert.DeserializeObject<ReturnResultDTO[]>(responseString,
                        new JsonSerializerSettings()
                        {
                            DateParseHandling = DateParseHandling.None
                        });
                    returnResultDTO = returnResultDTOs?.FirstOrDefault();
                }
                else if (responseString.StartsWith("{"))
                {
                    // JsonObject
                    returnResultDTO = JsonConvert.DeserializeObject<ReturnResultDTO>(responseString,
                        new JsonSerializerSettings()
                        {
                            DateParseHandling = DateParseHandling.None
                        });
                }
                else
                {
                    // Plain-text replies, including an exception message passed up from
                    // CoreHttpClientRequest, are wrapped as an envelope with code -1 and the raw
                    // text as the message, so the caller still sees it.
                    returnResultDTO = new ReturnResultDTO()
                    {
                        data = null,
                        paging = null,
                        returnCode = -1,
                        returnError = null,
                        returnItem = null,
                        returnMessage = (!string.IsNullOrEmpty(responseString)) ? responseString : "Empty"
                    };
                }

                var resultOutput = new SingleResultDTO<T>();
                resultOutput.HttpStatusCode = requestRes.StatusCode;
                if (returnResultDTO != null)
                {
                    resultOutput.Paging = returnResultDTO.paging;
                    resultOutput.ResultCode = returnResultDTO.returnCode;
                    resultOutput.ResultMessage = returnResultDTO.returnMessage;
                    resultOutput.ResultItem = returnResultDTO.returnItem;
                    resultOutput.ResultError = returnResultDTO.returnError;
                    // T is filled from data first, then returnItem, then the whole body. For an
                    // array only the first element is used: data [{"id":1},{"id":2}] yields the T
                    // for id 1.
                    if (returnResultDTO.data != null)
                    {
                        // Data
                        var dtype = returnResultDTO.data.GetType();
                        // A value that is already a T, such as a plain JSON string when T is
                        // string, is used as it is. Date parsing is off, so date text stays a
                        // string.
                        if (returnResultDTO.data is T)
                        {
                            resultOutput.ResultData = (T)returnResultDTO.data;
                        }
                        else if (returnResultDTO.data is JObject)
                        {
                            var jObject = returnResultDTO.data as JObject;
                            resultOutput.ResultData = jObject.ToObject<T>();
                        }
                        else if (returnResultDTO.data is JArray)
                        {
                            var jArray = returnResultDTO.data as JArray;
                            var resultList = jArray?.ToObject<List<T>>();
                            resultOutput.ResultData = resultList != null ? resultList.FirstOrDefault() : default(T);
                        }
                    }
                    else if (returnResultDTO.returnItem != null)
                    {
                        // ReturnItem
                        if (returnResultDTO.returnItem is JObject)
                        {
                            var jObject = returnResultDTO.returnItem as JObject;
                            resultOutput.ResultData = jObject.ToObject<T>();
                        }
                        else if (returnResultDTO.returnItem is JArray)
                        {
                            var jArray = returnResultDTO.returnItem as JArray;
                            var resultList = jArray?.ToObject<List<T>>();
                            resultOutput.ResultData = resultList != null ? resultList.FirstOrDefault() : default(T);
                        }
                    }
                    else
                    {
                        // Root
                        try
                        {
                            // Reached when the envelope carries neither data nor returnItem. The
                            // whole body is read as T, and a body that does not fit T leaves
                            // ResultData at its default instead of failing the call.
                            var result = JsonConvert.DeserializeObject<T>(responseString,
                                new JsonSerializerSettings()
                                {
                                    DateParseHandling = DateParseHandling.None
                                });
                            resultOutput.ResultData = result;
                        }
                        catch
                        {
                            resultOutput.ResultData = default(T);
                        }
                    }

                    // 111 = Invalid Input
                    if (returnResultDTO.returnCode == 111 && returnResultDTO.returnError !=
                        null && returnResultDTO.returnError is JObject)
                    {
                        // Flattens the per-field messages from returnError. ResultMessage is
                        // replaced only when that produced text, so an empty error object keeps
                        // the server message.
                        var result = APIv4.JObjectToInvalidInputMsg
                            (returnResultDTO.returnError as JObject);
                        if (!string.IsNullOrEmpty(result))
                        {
                            resultOutput.ResultMessage = result;
                        }
                    }
                }
                else
                {
                    // Reached when the body was an empty JSON array, because no envelope could be
                    // taken from it.
                    resultOutput.ResultCode = -1;
                    resultOutput.ResultMessage = "Connect to server failed.";
                }

                // Renewal runs only on the first attempt, only without a fixed token, and only on
                // HTTP 401 with an envelope that marks the token invalid. The retry below passes
                // true, so a second 401 is returned and never loops.
                if (!isSecondeRequest && string.IsNullOrEmpty(fixToken)
                    && requestRes.StatusCode == System.Net.HttpStatusCode.Unauthorized
                    && returnResultDTO != null && returnResultDTO.IsTokenInvalid)
                {
                    // This variant needs a cached user name, password and company code before it
                    // tries to log in. Without them it flags NeedReAuthenticated and returns
                    // without raising the event.
                    if (APIv4._CacheAuthenData == null || string.IsNullOrWhiteSpace
                        (APIv4._CacheAuthenData.UserName) || string.IsNullOrWhiteSpace(APIv4._CacheAuthenData.Password)
                        || string.IsNullOrWhiteSpace(APIv4._CacheAuthenData._CompanyCode))
                    {
                        // Renew Token but cache data not found.
                        resultOutput.NeedReAuthenticated = true;
                        return resultOutput;
                    }
                    else
                    {
                        // The login is made with the cached credentials and AppId. Its result
                        // decides whether the original request is repeated.
                        var re_login_result = await LogInAsync(new AuthenData()
                        {
                            UserName = APIv4._CacheAuthenData.UserName,
                            Password = APIv4._CacheAuthenData.Password,
                            _CompanyCode = APIv4._CacheAuthenData._CompanyCode,
                            AppId = APIv4._CacheAuthenData.AppId
                        }, null, null, null, null, null, true);

                        // The new token is written into the shared record, so every later call
                        // uses it too. fixToken is passed as null on the retry so that
                        // CoreHttpClientRequest picks up the cached token.
                        if (re_login_result.HttpStatusCode == System.Net.HttpStatusCode.OK)
                        {
                            // Renew Token success.
                            APIv4._CacheAuthenData.Token = re_login_result.ResultData.accessToken;
                            // The retry keeps the caller's headers, baseUrl, exceptToken and
                            // bypassSSL, so it is the same request with the new token.
                            return await CoreSingleResultHttpRequestAsync<T>(requestMethod, endpointUrl, JSONbody,
                                true, headers, baseUrl, exceptToken, null, bypassSSL);
                        }
                        else
                        {
                            // Renew Token fail.
                            resultOutput.NeedReAuthenticated = (re_login_result.HttpStatusCode == System.Net.HttpStatusCode.Unauthorized
                                && re_login_result.ResultCode == 107);
                            // The flag and event are set only for a 401 with code 107 from the
                            // login. Other failures, such as an ExpectationFailed from a timeout,
                            // return the original 401 result with the flag false.
                            if (resultOutput.NeedReAuthenticated)
                                APIv4.NeedReAuthenticated?.Invoke(null, EventArgs.Empty);
                            return resultOutput;
                        }
                    }
                }

                return resultOutput;
            }
            catch (JsonReaderException)
            {
                // Response not json format
                return new SingleResultDTO<T>()
                {
                    HttpStatusCode = System.Net.HttpStatusCode.ExpectationFailed
                        ,
                    ResultMessage = responseString
                };
            }
            catch (Exception ex)
            {
                // Malformed JSON returns the raw body as the message. Any other exception, such as
                // a ToObject conversion failure, returns the exception message. Both use status
                // ExpectationFailed.
                return new SingleResultDTO<T>()
                {
                    HttpStatusCode = System.Net.HttpStatusCode.ExpectationFailed
                        ,
                    ResultMessage = ex.Message
                };
            }
        }

        /// <summary>
        /// The list variant of the single-result method. It parses and renews the token the same
        /// way, but it fills ResultDatas only from an array under data; returnItem and the root
        /// body are never read as the list.
        /// </summary>
        private static async Task<SingleResultListDTO<T>> CoreSingleResultListHttpRequestAsync<T>(HttpRequestMethod requestMethod, string endpointUrl, string content = null, bool isSecondeRequest = false, List<HeaderDTO> headers = null, string baseUrl = null, bool exceptToken = false, string fixToken = null, bool bypassSSL = false)
        {
            string responseString = "";
            try
            {
                RequestResult requestRes = await APIv4.CoreHttpClientRequest(requestMethod, endpointUrl,
                    content, headers, baseUrl, exceptToken, fixToken, bypassSSL);
                responseString = requestRes.ContentString;

                if (string.IsNullOrEmpty(responseString))
                    return new SingleResultListDTO<T>()
                    {
                        HttpStatusCode = requestRes.StatusCode,
                        ResultMessage = requestRes.StatusCode.ToString()
                    };

                var httpCode = requestRes.StatusCode;
                ReturnResultDTO returnResultDTO = null;
                if (responseString.StartsWith("["))
                {
                    // JsonArray
                    var returnResultDTOs =
                        JsonConvert.DeserializeObject<ReturnResultDTO[]>(responseString, new JsonSerializerSettings()
                        {
                            DateParseHandling = DateParseHandling.None
                        });
                    returnResultDTO = returnResultDTOs?.FirstOrDefault();
                }
                else if (responseString.StartsWith("{"))
                {
                    // JsonObject
                    returnResultDTO =
                        JsonConvert.DeserializeObject<ReturnResultDTO>(responseString, new JsonSerializerSettings()
                        {
                            DateParseHandling = DateParseHandling.None
                        });
                }
                else
                {
                    returnResultDTO = new ReturnResultDTO()
                    {
                        data = null,
                        paging = null,
                        returnCode = -1,
                        returnError = null,
                        returnItem = null,
                        returnMessage = (!string.IsNullOrEmpty(responseString)) ? responseString : "Empty"
                    };
                }

                var resultOutput = new SingleResultListDTO<T>();
                resultOutput.HttpStatusCode = requestRes.StatusCode;
                if (returnResultDTO != null)
                {
                    resultOutput.Paging = returnResultDTO.paging;
                    resultOutput.ResultCode = returnResultDTO.returnCode;
                    resultOutput.ResultMessage = returnResultDTO.returnMessage;
                    resultOutput.ResultItem = returnResultDTO.returnItem;
                    resultOutput.ResultError = returnResultDTO.returnError;
                    // An object under data, for example {"id":1}, is not wrapped into a one-item
                    // list; ResultDatas stays null.
                    if (returnResultDTO.data != null && returnResultDTO.data is JArray)
                    {
                        var data = returnResultDTO.data as JArray;
                        resultOutput.ResultDatas = data.ToObject<List<T>>();
                    }
                    else
                    {
                        resultOutput.ResultDatas = null;
                    }

                    // 111 = Invalid Input
                    if (returnResultDTO.returnCode == 111 && returnResultDTO.returnError != null && returnResultDTO
                        .returnError is JObject)
                    {
                        var result = APIv4.JObjectToInvalidInputMsg
                            (returnResultDTO.returnError as JObject);
                        if (!string.IsNullOrEmpty(result))
                        {
                            resultOutput.ResultMessage = result;
                        }
                    }
                }
                else
                {
                    // Reached for an empty JSON array body. The status assignment repeats the
                    // value already set above.
                    resultOutput.HttpStatusCode = httpCode;
                    resultOutput.ResultDatas = null;
                    resultOutput.ResultCode = -1;
                    resultOutput.ResultMessage = "Connect to server failed.";
                }

                if (!isSecondeRequest && string.IsNullOrEmpty(fixToken)
                    && requestRes.StatusCode == System.Net.HttpStatusCode.Unauthorized
                    && returnResultDTO != null && returnResultDTO.IsTokenInvalid)
                {
                    // Only a missing record stops the renewal here. A record without credentials
                    // still goes to LogInAsync, whose failure then decides the flag.
                    if (APIv4._CacheAuthenData == null)
                    {
                        // Renew Token but cache data not found.
                        resultOutput.NeedReAuthenticated = true;
                        return resultOutput;
                    }
                    else
                    {
                        var re_login_result = await APIv4.LogInAsync(new AuthenData()
                        {
                            UserName = APIv4._CacheAuthenData.UserName,
                            Password = APIv4._CacheAuthenData.Password,
                            _CompanyCode = APIv4._CacheAuthenData._CompanyCode,
                            AppId = APIv4._CacheAuthenData.AppId
                        }, null, null, null, null, null, true);

                        if (re_login_result.HttpStatusCode == System.Net.HttpStatusCode.OK)
                        {
                            // Renew Token success.
                            APIv4._CacheAuthenData.Token = re_login_result.ResultData.accessToken;
                            // Repeats the same request once with the renewed token, passing true
                            // so a second 401 is returned instead of renewed again.
                            return await CoreSingleResultListHttpRequestAsync<T>(requestMethod, endpointUrl, content,
                                true, headers, baseUrl, exceptToken, null, bypassSSL);
                        }
                        else
                        {
                            // Renew Token fail.
                            resultOutput.NeedReAuthenticated = (re_login_result.HttpStatusCode == System.Net.HttpStatusCode.Unauthorized
                                    && re_login_result.ResultCode == 107);
                            if (resultOutput.NeedReAuthenticated)
                                APIv4.NeedReAuthenticated?.Invoke(null, EventArgs.Empty);
                            return resultOutput;
                        }
                    }
                }

                return resultOutput;
            }
            catch (JsonReaderException)
            {
                // Response not json format
                return new SingleResultListDTO<T>()
                {
                    HttpStatusCode = System.Net.HttpStatusCode.ExpectationFailed
                        ,
                    ResultMessage = responseString
                };
            }
            catch (Exception ex)
            {
                return new SingleResultListDTO<T>()
                {
                    HttpStatusCode = System.Net.HttpStatusCode.ExpectationFailed
                        ,
                    ResultMessage = ex.Message
                };
            }
        }

        /// <summary>
        /// Expects the body to be a JSON array of envelopes and gives one ArrayResultItem per
        /// envelope. An object body fails to deserialize into an array and ends in the generic
        /// catch. Plain text ends in the JsonReaderException catch with the raw body as the
        /// message.
        /// </summary>
        private static async Task<ArrayResultDTO<T>> CoreArrayResultHttpRequestAsync<T>(HttpRequestMethod requestMethod, string extendedUri, string content = null, bool isSecondeRequest = false, List<HeaderDTO> headers = null, string baseUrl = null, bool exceptToken = false, string fixToken = null, bool bypassSSL = false)
        {
            string responseString = "";
            try
            {
                RequestResult requestRes = await APIv4.CoreHttpClientRequest(requestMethod, extendedUri, content, headers, baseUrl, exceptToken, fixToken, bypassSSL);
                responseString = requestRes.ContentString;

                if (string.IsNullOrEmpty(responseString))
                    return new ArrayResultDTO<T>()
                    {
                        HttpStatusCode = requestRes.StatusCode,
                        OuterMessage = requestRes.StatusCode.ToString()
                    };

                var httpCode = requestRes.StatusCode;
                ReturnResultDTO[] returnResultDTOs;
                returnResultDTOs = JsonConvert.DeserializeObject<ReturnResultDTO[]>(responseString,
                    new JsonSerializerSettings()
                    {
                        DateParseHandling = DateParseHandling.None
                    });

                var resultOutput = new ArrayResultDTO<T>();
                var arrayResultItems = new List<ArrayResultItem<T>>();
                resultOutput.HttpStatusCode = httpCode;
                if (returnResultDTOs != null && returnResultDTOs.Length > 0)
                {
                    // 111 = Invalid Input
                    foreach (var returnResultDTO in returnResultDTOs)
                    {
                        var arrayResultItem = new ArrayResultItem<T>();
                        arrayResultItem.ResultCode = returnResultDTO.returnCode;
                        arrayResultItem.ResultMessage = returnResultDTO.returnMessage;
                        arrayResultItem.ResultItem = returnResultDTO.returnItem;
                        arrayResultItem.ResultError = returnResultDTO.returnError;
                        // Only object data is converted. Array or scalar data leaves that item's
                        // ResultData at its default.
                        if (returnResultDTO.data != null && returnResultDTO.data is
                            JObject)
                        {
                            var data = returnResultDTO.data as JObject;
                            arrayResultItem.ResultData = (data).ToObject<T>();
                        }

                        // Each item gets its own flattened invalid-input message, which the
                        // summary below then collects.
                        if (returnResultDTO.returnCode == 111 && returnResultDTO
                            .returnError != null && returnResultDTO.returnError is JObject)
                        {
                            var result = APIv4.JObjectToInvalidInputMsg
                                (returnResultDTO.returnError as JObject);
                            if (!string.IsNullOrEmpty(result))
                            {
                                arrayResultItem.ResultMessage = result;
                            }
                        }

                        arrayResultItems.Add(arrayResultItem);
                    }

                    resultOutput.ResultList = arrayResultItems;
                    // Builds a summary. If every item has code 0, it is the first item's message;
                    // otherwise each failed item with a message becomes a "- message" line. For
                    // example, codes 0, 111 and 5 with messages "saved", "bad" and empty give "-
                    // bad". With no such item the summary is empty.
                    resultOutput.OuterMessage =
                        arrayResultItems != null && arrayResultItems.Count() > 0 ? arrayResultItems
                            .All(x => x.ResultCode == 0)
                            ? arrayResultItems.First().ResultMessage :
                            arrayResultItems.Any(x => x.ResultCode != 0 &&
                                                      !string.IsNullOrEmpty
                                                          (x.ResultMessage))
                                ? string.Join(Environment
                                    .NewLine, arrayResultItems.Where(x =>
                                        x.ResultCode != 0 &&
                                        !string.IsNullOrEmpty
                                        (x.ResultMessage)).Select(x =>
                                        string.Format("- {0}", x.ResultMessage)))
                                : string.Empty : string.Empty;
                }
                else
                {
                    // Reached for an empty array or a "null" body, which leave no item to report.
                    resultOutput.HttpStatusCode = httpCode;
                    resultOutput.ResultList = null;
                    resultOutput.OuterMessage = "Connect to server failed.";
                }

                if (!isSecondeRequest && string.IsNullOrEmpty(fixToken)
                    && requestRes.StatusCode == System.Net.HttpStatusCode.Unauthorized
                    && returnResultDTOs != null)
                {
                    // A single envelope that marks the token invalid is enough to renew and repeat
                    // the whole batch request.
                    if (returnResultDTOs.Any(r => r.IsTokenInvalid))
                    {
                        // Token Invalid
                        if (APIv4._CacheAuthenData == null)
                        {
                            // Renew Token but cache data not found.
                            resultOutput.NeedReAuthenticated = true;
                            return resultOutput;
                        }
                        else
                        {
                            var re_login_result = await APIv4.LogInAsync(new AuthenData()
                            {
                                UserName = APIv4._CacheAuthenData.UserName,
                                Password = APIv4._CacheAuthenData.Password,
                                _CompanyCode = APIv4._CacheAuthenData._CompanyCode,
                                AppId = APIv4._CacheAuthenData.AppId
                            }, null, null, null, null, null, true);

                            if (re_login_result.HttpStatusCode == System.Net.HttpStatusCode.OK)
                            {
                                // Renew Token success.
                                APIv4._CacheAuthenData.Token = re_login_result.ResultData.accessToken;
                                // The retry sends the same batch with the new cached token, and
                                // true stops a further renewal.
                                return await CoreArrayResultHttpRequestAsync<T>(requestMethod, extendedUri,
                                    content,
                                    true, headers, baseUrl, exceptToken, null, bypassSSL);
                            }
                            else
                            {
                                // Renew Token fail.
                                resultOutput.NeedReAuthenticated = (re_login_result.HttpStatusCode == System.Net.HttpStatusCode.Unauthorized
                                    && re_login_result.ResultCode == 107);
                                if (resultOutput.NeedReAuthenticated)
                                    APIv4.NeedReAuthenticated?.Invoke(null, EventArgs.Empty);
                                return resultOutput;
                            }
                        }
                    }
                }

                return resultOutput;
            }
            catch (JsonReaderException)
            {
                // Response not json format
                return new ArrayResultDTO<T>()
                {
                    HttpStatusCode = System.Net.HttpStatusCode.ExpectationFailed
                        ,
                    OuterMessage = responseString
                };
            }
            catch (Exception ex)
            {
                return new ArrayResultDTO<T>()
                {
                    HttpStatusCode = System.Net.HttpStatusCode.ExpectationFailed
                        ,
                    OuterMessage = ex.Message
                };
            }
        }

        /// <summary>
        /// Builds a new HttpClient for each call, sets the base address, Accept, Accept-Language,
        /// bearer and company headers, and sends the request. It never throws: any exception
        /// becomes an ExpectationFailed result whose ContentString is the exception message, which
        /// the callers then treat as a plain-text reply.
        /// </summary>
        private static async Task<RequestResult> CoreHttpClientRequest(HttpRequestMethod httpRequestMethod, string extendedUri, string content = null, List<HeaderDTO> headerDTOs = null, string baseUri = null, bool exceptToken = false, string fixToken = null, bool bypassSSL = false)
        {
            try
            {
                HttpClient httpClient;
                if (APIv4._AlwayByPassSSL | bypassSSL)
                {
                    httpClient = new HttpClient(new HttpClientHandler()
                    {
                        ServerCertificateCustomValidationCallback = (httpRequestMessage,
                            cert, cetChain, policyErrors) =>
                        {
                            return policyErrors == SslPolicyErrors.None;
                        }
                    });
                }
                else
                {
                    httpClient = new HttpClient();
                }
                // The client, its handler and connections are released when the call returns.
                using var ownClient = httpClient;

                // Priority is the per-call baseUri, then the alternate URL, then BASE_URI.
                // Relative paths resolve against BaseAddress, and a base without a trailing slash
                // loses its last path segment in that resolution.
                var baseUrl =
                    (!string.IsNullOrEmpty(baseUri)) ? baseUri : (!string.IsNullOrEmpty(APIv4._AlterUrl))
                        ? APIv4._AlterUrl : APIv4.BASE_URI;

                httpClient.BaseAddress = new Uri(baseUrl);
                httpClient.Timeout = APIv4._timeOut;
                httpClient.DefaultRequestHeaders.Clear();
                httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue(APIv4.MEDIA_TYPE));
                httpClient.DefaultRequestHeaders.AcceptLanguage.Add(new
                    StringWithQualityHeaderValue(APIv4._Locale));

                // A fixed token wins over the cached one and ignores exceptToken. exceptToken only
                // suppresses the cached token, and an empty cached token sends no Authorization
                // header at all.
                if (!string.IsNullOrEmpty(fixToken))
                {
                    httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", fixToken);
                }
                else
                {
                    var currentToken = APIv4.GetCurrentToken();
                    if (!exceptToken && !string.IsNullOrEmpty(currentToken))
                    {
                        httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", currentToken);
                    }
                }

                var companyCode = GetCurrentCompanyCode();
                if (!string.IsNullOrEmpty(companyCode))
                {
                    // The cached company code is sent as a header unless the caller supplies a
                    // "_companyCode" header (the key match is case-sensitive) or the URI query
                    // already carries "_companyCode=", so the value is never sent twice.
                    if ((headerDTOs == null || !headerDTOs.Any(x => x.Key == "_companyCode"))
                        && !extendedUri.Contains("_companyCode="))
                    {
                        var companyCodeSaveForHeader = GetSaveCharForHeader(companyCode);
                        httpClient.DefaultRequestHeaders.Add("_companyCode", companyCodeSaveForHeader);
                    }
                }

                if (headerDTOs != null && headerDTOs.Count > 0)
                {
                    foreach (var headerDTO in headerDTOs)
                    {
                        // Caller headers are added after the defaults. A name that .NET does not
                        // allow on request headers throws here, and the outer catch turns that
                        // into an ExpectationFailed result.
                        httpClient.DefaultRequestHeaders.Add(headerDTO.Key, headerDTO.Value);
                    }
                }

                HttpContent httpContent = null;
                // An empty or null body sends no content, so POST and PUT go out without a body.
                if (!string.IsNullOrEmpty(content))
                {
                    httpContent = new StringContent(content, Encoding.UTF8, APIv4.MEDIA_TYPE);
                }

                var httpResponseMessage = new HttpResponseMessage();

                switch (httpRequestMethod)
                {
                    case HttpRequestMethod.Get:
                        httpResponseMessage = await httpClient.GetAsync(extendedUri);
                        break;
                    case HttpRequestMethod.Post:
                        httpResponseMessage = await httpClient.PostAsync(extendedUri, httpContent);
                        break;
                    case HttpRequestMethod.Put:
                        httpResponseMessage = await httpClient.PutAsync(extendedUri, httpContent);
                        break;
                    case HttpRequestMethod.Delete:
                        // DeleteAsync takes no content, so a message is built by hand to allow a
                        // DELETE with a body. Its absolute URI comes from plain string
                        // concatenation of baseUrl and extendedUri, not from BaseAddress
                        // resolution.
                        var uri = new Uri(baseUrl + extendedUri);
                        var request = new HttpRequestMessage(){
                          Method = HttpMethod.Delete,
                          RequestUri = uri,
                          Content = httpContent
                        };
                        httpResponseMessage = await httpClient.SendAsync(request);
                        break;
                    default:
                        // An unknown method sends nothing. ContentString stays null, so the
                        // callers take their empty-body path and report "BadRequest".
                        return new RequestResult()
                        {
                            StatusCode = System.Net.HttpStatusCode.BadRequest
                        };
                }

                // The body is read into a string before the response is disposed, because it
                // cannot be read after disposal.
                var requestResult = new RequestResult()
                {
                    StatusCode = httpResponseMessage.StatusCode,
                    ContentString = await httpResponseMessage.Content.ReadAsStringAsync()
                };
                httpResponseMessage.Dispose();

                return requestResult;
            }
            catch (Exception ex)
            {
                // This covers connection errors and the request timeout, which HttpClient reports
                // as a cancellation exception. The callers then see status ExpectationFailed with
                // the exception text as the message and result code -1.
                return new RequestResult()
                {
                    StatusCode = System.Net.HttpStatusCode.ExpectationFailed,
                    ContentString = ex.Message
                };
            }
        }

        /// <summary>
        /// Turns an error object that maps field names to message arrays into lines. For example
        /// {"name":["required","too long"],"age":[]} gives "[name]", "- required" and "- too long"
        /// joined by new lines; fields with an empty or null list are skipped. It returns null when
        /// no line was produced.
        /// </summary>
        private static string JObjectToInvalidInputMsg(JObject jObject)
        {
            if (jObject != null)
            {
                var invalidInputMsg = new List<string>();
                foreach (var property in jObject.Properties())
                {
                    var msgPerProp = property.Value.ToObject<List<string>>();
                    if (msgPerProp != null && msgPerProp.Count > 0)
                    {
                        invalidInputMsg.Add(string.Format("[{0}]", property.Name));
                        foreach (var msg in msgPerProp)
                        {
                            invalidInputMsg.Add(string.Format("- {0}", msg));
                        }
                    }
                }

                if (invalidInputMsg.Count > 0)
                {
                    return string.Join(Environment.NewLine, invalidInputMsg);
                }
                else
                {
                    return null;
                }
            }
            else
            {
                return null;
            }
        }


        /// <summary>
        /// Returns an empty string when no record or token is cached, which CoreHttpClientRequest
        /// treats as no Authorization header.
        /// </summary>
        private static string GetCurrentToken()
        {
            if (APIv4._CacheAuthenData == null || string.IsNullOrEmpty(APIv4._CacheAuthenData.Token))
                return string.Empty;
            else
                return APIv4._CacheAuthenData.Token;
        }

        /// <summary>
        /// Returns an empty string when nothing is cached, so CoreHttpClientRequest skips the
        /// company code header.
        /// </summary>
        private static string GetCurrentCompanyCode()
        {
            if (APIv4._CacheAuthenData == null || string.IsNullOrEmpty(APIv4._CacheAuthenData._CompanyCode))
                return string.Empty;
            else
                return _CacheAuthenData._CompanyCode;
        }

        public static void ClearCacheAuthenData()
        {
            // Afterwards requests go out without a cached token or company header, and a
            // token-invalid 401 only sets NeedReAuthenticated because no credentials remain for
            // renewal.
            APIv4._CacheAuthenData = null;
        }

        /// <summary>
        /// Appversion Check API
        /// </summary>
        /// <param name="appVersionCheckDTO">App Version Check Dto</param>
        /// <returns>App Version Alert</returns>
        public static async Task<SingleResultDTO<AppVersionAlertDTO>> CheckAppVersionAsync(AppVersionCheckDTO appVersionCheckDTO)
        {
            // The DTO is sent as the JSON body of a POST to the relative path below, using the
            // single-result path, so an expired token is renewed and the check repeated once.
            var requestContent = JsonConvert.SerializeObject(appVersionCheckDTO);
            var extendedUri = $"AppVersion";

            return await APIv4.CoreSingleResultHttpRequestAsync<AppVersionAlertDTO>(HttpRequestMethod.Post, extendedUri, requestContent);
        }
    }
}
