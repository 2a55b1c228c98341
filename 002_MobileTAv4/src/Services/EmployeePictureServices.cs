/*
 * Keeps a per-employee picture cache in the app's local properties up to date with the server.
 * Both fetch methods read the cached record and send its stored update time for the requested kind
 * ("thumb" or "profile") to APIv4.GetEmployeePictureAsync. When the server returns a first or
 * newer picture, they write it into the record and save it. The thumbnail and the full picture
 * have separate timestamps in one record per employee id, so a NotFound answer with data to either
 * call removes the whole record.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Xamarin.Forms;
using System.Net;
using CloudTAAPIv4.Models;
using CloudTAAPIv4;
using MobileTAv4.Models;

namespace MobileTAv4.Services
{
    public static class EmployeePictureServices
    {
        /// <summary>
        /// Outcome of a fetch. IsSuccess is false only when the server call fails without a
        /// NotFound answer that carries data; ErrorMessage then holds the server's message. Only
        /// GetLastUpdatedFullPictureAsync fills Cropped, and UpdateTime stays at its default on
        /// failure.
        /// </summary>
        public class LastUpdatedResult
        {
            public bool IsSuccess { get; set; }
            public byte[] Picture { get; set; }
            public byte[] Cropped { get; set; }
            public DateTimeOffset UpdateTime { get; set; }
            public string ErrorMessage { get; set; }
        }

        /// <summary>
        /// รับภาพพนักงานจากแคชในเครื่อง
        /// </summary>
        /// <param name="employeeId"></param>
        /// <returns>EmployeePictureCacheDTO</returns>
        public static async Task<EmployeePictureCacheDTO> GetEmployeePictureCacheAsync(string employeeId)
        {
            // Loads the record stored under the CacheEmployeePicture type for this employee id.
            // The fetch methods treat a null result as an empty cache.
            return await App.GetPropertierDataAsync<EmployeePictureCacheDTO>(AppLocalDataType.CacheEmployeePicture, employeeId);
        }

        /// <summary>
        /// รับภาพถ่ายขนาดย่อล่าสุดจาก Server
        /// </summary>
        /// <param name="employeeId"></param>
        /// <returns>LastUpdatedResult</returns>
        public static async Task<LastUpdatedResult> GetLastUpdatedThumbnailAsync(string employeeId)
        {
            // employee cache + receive from server + update to cache
            var employee = await GetEmployeePictureCacheAsync(employeeId);

            // check with updatedtime
            var oldThumbnailDate = employee?.UpdateTimeThumbnail;

            // Sends the cached thumbnail time, or null when nothing is cached, together with the
            // "thumb" kind.
            var employeePictureResult = await APIv4.GetEmployeePictureAsync(employeeId, "thumb", oldThumbnailDate);
            if (employeePictureResult.IsSuccess)
            {
                if (employeePictureResult.ResultData != null)
                {
                    // The cache is overwritten when nothing was cached or the server time is
                    // later. An equal or earlier server time keeps the cached bytes, and the next
                    // return reports them.
                    if (!oldThumbnailDate.HasValue || employeePictureResult.ResultData.UpdatedTime > oldThumbnailDate.Value)
                    {
                        // save new thumbnail to local
                        if (employee == null)
                        {
                            // Only the thumbnail fields change, so a full picture already stored
                            // in the same record is kept.
                            employee = new EmployeePictureCacheDTO();
                        }
                        employee.Thumbnail = employeePictureResult.ResultData.thumbnail;
                        employee.UpdateTimeThumbnail = employeePictureResult.ResultData.UpdatedTime;
                        await App.SavePropertierDataAsync(AppLocalDataType.CacheEmployeePicture, employee, employeeId);

                        return new LastUpdatedResult()
                        {
                            IsSuccess = true,
                            Picture = employee.Thumbnail,
                            UpdateTime = employeePictureResult.ResultData.UpdatedTime
                        };
                    }

                    // not update
                    return new LastUpdatedResult()
                    {
                        IsSuccess = true,
                        Picture = employee?.Thumbnail,
                        UpdateTime = employeePictureResult.ResultData.UpdatedTime
                    };
                }

                // Success without data returns whatever is cached, with the cached time, or the
                // default DateTimeOffset when nothing is cached.
                return new LastUpdatedResult()
                {
                    IsSuccess = true,
                    Picture = employee?.Thumbnail,
                    UpdateTime = oldThumbnailDate ?? default(DateTimeOffset)
                };
            }
            else if (employeePictureResult.HttpStatusCode == HttpStatusCode.NotFound && employeePictureResult.ResultData!=null)
            {
                // A NotFound answer that carries data deletes this employee's whole cached record,
                // thumbnail and full picture alike, using the key "{type}_{employeeId}". It then
                // reports success with no picture.
                Application.Current.Properties.Remove(String.Format("{0}_{1}", AppLocalDataType.CacheEmployeePicture, employeeId));

                return new LastUpdatedResult()
                {
                    IsSuccess = true,
                    Picture = null,
                    UpdateTime = employeePictureResult.ResultData.UpdatedTime,
                };
            }

            // Any other failure leaves the cache as it is and returns the server's ResultMessage.
            return new LastUpdatedResult()
            {
                IsSuccess = false,
                Picture = null,
                ErrorMessage = employeePictureResult.ResultMessage
            };
        }

        /// <summary>
        /// รับภาพถ่ายฉบับเต็มล่าสุดและภาพหน้าตรงที่ปรับปรุงใหม่จาก Server
        /// </summary>
        /// <param name="employeeId"></param>
        /// <returns></returns>
        public static async Task<LastUpdatedResult> GetLastUpdatedFullPictureAsync(string employeeId)
        {
            // employee cache + receive from server + update to cache
            var employee = await GetEmployeePictureCacheAsync(employeeId);

            // check with updatedtime
            var oldPictureDate = employee?.UpdateTimeFullpicture;

            // Same flow as the thumbnail method, but with the "profile" kind and the full
            // picture's own timestamp, so a newer thumbnail does not mark the full picture as
            // current.
            var employeePictureResult = await APIv4.GetEmployeePictureAsync(employeeId, "profile", oldPictureDate);
            if (employeePictureResult.IsSuccess)
            {
                if (employeePictureResult.ResultData != null)
                {
                    if (!oldPictureDate.HasValue || employeePictureResult.ResultData.UpdatedTime > oldPictureDate.Value)
                    {
                        // save new picture to local
                        if (employee == null)
                        {
                            employee = new EmployeePictureCacheDTO();
                        }

                        // The full picture and the cropped picture are stored under one update
                        // time, so this method replaces them as a pair.
                        var updatedTime = employeePictureResult.ResultData.UpdatedTime;
                        employee.FullPicture = employeePictureResult.ResultData.picture;
                        employee.UpdateTimeFullpicture = updatedTime;
                        employee.CroppedPicture = employeePictureResult.ResultData.croppedPicture;
                        await App.SavePropertierDataAsync(AppLocalDataType.CacheEmployeePicture, employee, employeeId);

                        return new LastUpdatedResult()
                        {
                            IsSuccess = true,
                            Picture = employee.FullPicture,
                            Cropped = employee.CroppedPicture,
                            UpdateTime = updatedTime
                        };

                    }
                    // not update
                    return new LastUpdatedResult()
                    {
                        IsSuccess = true,
                        Picture = employee?.FullPicture,
                        Cropped = employee?.CroppedPicture,
                        UpdateTime = employeePictureResult.ResultData.UpdatedTime
                    };
                }

                return new LastUpdatedResult()
                {
                    IsSuccess = true,
                    Picture = employee?.FullPicture,
                    Cropped = employee?.CroppedPicture,
                    UpdateTime = oldPictureDate ?? default(DateTimeOffset)
                };
            }
            else if (employeePictureResult.HttpStatusCode == HttpStatusCode.NotFound && employeePictureResult.ResultData != null)
            {
                // Removes the whole record, including the thumbnail, the same way the thumbnail
                // method does.
                Application.Current.Properties.Remove(String.Format("{0}_{1}", AppLocalDataType.CacheEmployeePicture, employeeId));

                return new LastUpdatedResult()
                {
                    IsSuccess = true,
                    Picture = null,
                    Cropped = null,
                    UpdateTime = employeePictureResult.ResultData.UpdatedTime,
                };
            }

            return new LastUpdatedResult()
            {
                IsSuccess = false,
                Picture = null,
                Cropped = null,
                ErrorMessage = employeePictureResult.ResultMessage
            };
        }

    }
}
