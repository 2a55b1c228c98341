namespace MobileTAv4.Services
{
    /// <summary>
    /// A page that frees what it holds when it leaves the navigation stack.
    /// </summary>
    public interface IMemoryCleaner
    {
        void CleanupPage();
    }
}
