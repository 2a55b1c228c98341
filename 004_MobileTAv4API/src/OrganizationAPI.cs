/*
 * Json.NET data classes for the organizations endpoint: a response wrapping a list of organization
 * records, a post response wrapping per-item results, and the organization record with its code,
 * new code, name and parent code.
 */
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using Newtonsoft.Json;

/*
 * organizations
 * Read(GET) Organizations
 * ?employeeId=0003
 */

namespace MobileTAv4.API
{
    public class ResponseOrganizationData : ResponseBody
    {
        [JsonProperty("organizations")] public List<OrganizationData> organizations;
    }

    public class ResponsePostOrganizationData : ResponseBody
    {
        /// <summary>
        /// Post results are read from the JSON key "org", not "responses", and each item is kept
        /// only as a plain ResponseBody.
        /// </summary>
        [JsonProperty("org")] public List<ResponseBody> responses;
    }

    public class OrganizationData : ResponseBody
    {
        [JsonProperty("organizationCode")] public string organizationCode { get; set; }
        [JsonProperty("newOrganizationCode")] public string newOrganizationCode { get; set; }
        [JsonProperty("organizationName")] public string organizationName { get; set; }
        [JsonProperty("parentCode")] public string parentCode { get; set; }
    }
}
