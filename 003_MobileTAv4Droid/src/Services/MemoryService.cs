using MobileTAv4.Services;

[assembly: Xamarin.Forms.Dependency(typeof(MobileTAv4.Droid.Services.MemoryService))]
namespace MobileTAv4.Droid.Services
{
    public class MemoryService : IMemoryService
    {
        /// <summary>
        /// The runtime heap's figures; in use is what is taken less what is free in it.
        /// </summary>
        public MemoryInfo GetInfo()
        {
            var runtime = Java.Lang.Runtime.GetRuntime();
            var total = runtime.TotalMemory();
            var free = runtime.FreeMemory();
            return new MemoryInfo
            {
                TotalMemory = total,
                FreeMemory = free,
                UsedMemory = total - free,
                MaxMemory = runtime.MaxMemory(),
            };
        }
    }
}
