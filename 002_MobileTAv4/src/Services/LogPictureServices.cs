/*
 * Returns a log's picture from the local cache, falling back to the API and caching any non-null
 * result under the log id.
 */
using CloudTAAPIv4;
using CloudTAAPIv4.Models;
using MobileTAv4.Models;
using System.Threading.Tasks;

namespace MobileTAv4.Services
{
    public static class LogPictureServices
    {
        /// <summary>
        /// With fromCacheOnly, the cached result is returned even when it is null. A failed API
        /// call also yields null, and a successful call with no data is not cached.
        /// </summary>
        public async static Task<LogDataPictureViewDTO> GetLogPictureCacheAsync(int logId, bool fromCacheOnly = false)
        {
            var logPic = await App.GetPropertierDataAsync<LogDataPictureViewDTO>(AppLocalDataType.LogPictureCache, logId.ToString());
            if (fromCacheOnly || logPic != null)
            {
                return logPic;
            }

            var logPicResp = await APIv4.GetLogDataPicture(logId);
            if (logPicResp.IsSuccess)
            {
                var LogPic = logPicResp.ResultData;
                if (LogPic != null)
                {
                    //Save to cache
                    await App.SavePropertierDataAsync(AppLocalDataType.LogPictureCache, LogPic, logId.ToString());
                }

                return LogPic;
            }
            return null;

        }
    }
}
