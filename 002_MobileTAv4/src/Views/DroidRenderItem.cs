namespace MobileTAv4.Views
{
    /// <summary>
    /// One Android rendering mode listed by SettingsPage.DroidMode; the list is kept but nothing
    /// reads its items yet.
    /// </summary>
    public class DroidRenderItem
    {
    }
}
