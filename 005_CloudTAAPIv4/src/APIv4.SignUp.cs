/*
 * Drives tenant sign-up from the client side. It covers registering or changing the email by
 * sending a one-element JSON array, checking a company code, verifying, polling database creation
 * progress, starting the trial, reading tenant data, fetching a start-up token string for a tenant
 * id, and resending verification. Most calls go through the core single-result helper with a
 * method, a path and an optional body. The trial start and the tenant read also pass a start-up
 * token as the helper's last argument. Path segments such as tenant id and company code are
 * inserted as given.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CloudTAAPIv4.Models;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CloudTAAPIv4
{
    public partial class APIv4
    {


        public static async Task<SingleResultDTO<VerificationTargetDTO>> SignUp(SignUpAddModel signUpAddModel)
        {
            // Wrapping the single model in a list makes the body a JSON array of one element, as
            // with the email change.
            var body = JsonConvert.SerializeObject(new List<SignUpAddModel>
            {
                signUpAddModel
            });
            var path = "SignUp";

            return await CoreSingleResultHttpRequestAsync<VerificationTargetDTO>(HttpRequestMethod.Post, path, body);
        }


        public static async Task<SingleResultDTO<VerificationTargetDTO>> SignUpChangeEmail(SignUpPutDTO signUpPut)
        {
            var body = JsonConvert.SerializeObject(new List<SignUpPutDTO>
            {
                signUpPut
            });
            var path = "SignUp";

            return await CoreSingleResultHttpRequestAsync<VerificationTargetDTO>(HttpRequestMethod.Put, path, body);
        }


        public static async Task<SingleResultListDTO<EnumViewDTO>> GetSignUpBussinessTypes(bool allItems = true)
        {
            var querystringParams = new List<string> { };
            // The default yields SignUp/BusinessTypes?allItems=True.
            querystringParams.Add(string.Format("allItems={0}", allItems));
            var querystring = string.Join("&", querystringParams);

            var path = string.Format("SignUp/BusinessTypes?{0}", querystring);
            return await CoreSingleResultListHttpRequestAsync<EnumViewDTO>(HttpRequestMethod.Get, path, null);
        }

        public static async Task<SingleResultDTO<object>> CheckSignUpCompanyCode(string companyCode)
        {
            var path = string.Format("SignUp/CheckCompanyCode/{0}", companyCode);
            return await CoreSingleResultHttpRequestAsync<object>(HttpRequestMethod.Get, path, null);
        }

        public static async Task<SingleResultDTO<TenantStatusViewDTO>> SignUpVerification(SignUpVerificationDTO signUpVerificationDTO)
        {
            // Unlike the register and change-email calls, this body is the bare object, not a
            // list.
            var body = JsonConvert.SerializeObject(signUpVerificationDTO);
            var path = "SignUp/Verification";

            return await CoreSingleResultHttpRequestAsync<TenantStatusViewDTO>(HttpRequestMethod.Put, path, body);
        }

        public static async Task<SingleResultDTO<TenantDBCreateStatusDTO>> SignUpGetCreateProgress(string tenantId)
        {
            var path = string.Format("SignUp/GetCreateProgress/{0}", tenantId);
            return await CoreSingleResultHttpRequestAsync<TenantDBCreateStatusDTO>(HttpRequestMethod.Get, path, null);
        }

        public static async Task<SingleResultDTO<TenantStatusViewDTO>> SignUpStartTrail(StartTrialDTO startTrialDTO, string startUpToken, string lang = null)
        {
            var querystringParams = new List<string> { };
            // lang is added only when non-empty; without it the path is SignUp/StartTrial? with an
            // empty query.
            if (!string.IsNullOrEmpty(lang))
            {
                querystringParams.Add(string.Format("lang={0}", lang));
            }
            var querystring = string.Join("&", querystringParams);
            var body = JsonConvert.SerializeObject(startTrialDTO);
            var path = string.Format("SignUp/StartTrial?{0}", querystring);

            // The positional values false, null, null, false fill the helper's parameters between
            // the body and the token, so startUpToken lands in the last position; this order must
            // be kept whenever the call changes.
            return await CoreSingleResultHttpRequestAsync<TenantStatusViewDTO>(HttpRequestMethod.Put, path, body, false, null, null, false, startUpToken);
        }

        public static async Task<SingleResultDTO<TenantViewDTO>> SignUpGetTenantData(string tenantId, string startUpToken)
        {
            var path = string.Format("SignUp/Tenants/{0}", tenantId);
            // Same trailing arguments as the trial start, with a null body because this is a GET.
            return await CoreSingleResultHttpRequestAsync<TenantViewDTO>(HttpRequestMethod.Get, path, null, false, null, null, false, startUpToken);
        }

        public static async Task<SingleResultDTO<string>> GetSignUpToken(string tenantId)
        {
            var path = string.Format("SignUp/StartToken/{0}", tenantId);
            return await CoreSingleResultHttpRequestAsync<string>(HttpRequestMethod.Get, path, null);
        }

        public static async Task<SingleResultDTO<VerificationTargetDTO>> SignUpResendVerification(string tenantId)
        {
            var path = string.Format("SignUp/Verification/{0}", tenantId);
            // This is a POST with no body; the tenant id in the path selects the target.
            return await CoreSingleResultHttpRequestAsync<VerificationTargetDTO>(HttpRequestMethod.Post, path, null);
        }
    }
}
