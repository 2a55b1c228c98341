/*
 * Data classes for the projects endpoint: ResponseProjectData carries a list of ProjectData
 * records. Each record holds a code and name, a newProjectCode and newProjectName beside them, and
 * an active value kept as a string.
 */
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using Newtonsoft.Json;

/*
 * projects (Read)
 * Get project codes for current user.
 * parameter: employeeId (required)
 * parameter : @projectCode (optional)
 */

namespace MobileTAv4.API
{
    public class ResponseProjectData : ResponseBody
    {
        public List<ProjectData> projects { get; set; }
    }

    public class ProjectData : ResponseBody
    {
        [JsonProperty("projectCode")] public string projectCode { get; set; }
        [JsonProperty("projectName")] public string projectName { get; set; }
        [JsonProperty("newProjectCode")] public string newProjectCode { get; set; }
        [JsonProperty("newProjectName")] public string newProjectName { get; set; }
        [JsonProperty("active")] public string active { get; set; }
    }
}
