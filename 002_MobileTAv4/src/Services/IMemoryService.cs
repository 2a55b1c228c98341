namespace MobileTAv4.Services
{
    public interface IMemoryService
    {
        MemoryInfo GetInfo();
    }

    /// <summary>
    /// Memory figures in bytes: the runtime heap (TotalMemory, FreeMemory, MaxMemory) and what is
    /// in use.
    /// </summary>
    public class MemoryInfo
    {
        public long UsedMemory { get; set; }
        public long FreeMemory { get; set; }
        public long TotalMemory { get; set; }
        public long MaxMemory { get; set; }

        /// <summary>
        /// Share of the largest possible heap that is allocated.
        /// </summary>
        public double HeapUsage()
        {
            return MaxMemory <= 0 ? 0 : (double)TotalMemory / MaxMemory;
        }

        /// <summary>
        /// Share of the largest possible heap that is in use.
        /// </summary>
        public double Usage()
        {
            return MaxMemory <= 0 ? 0 : (double)UsedMemory / MaxMemory;
        }
    }
}
