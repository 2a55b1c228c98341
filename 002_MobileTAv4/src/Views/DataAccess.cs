using System.Collections.Generic;
using System.Linq;

namespace MobileTAv4.Views
{
    /// <summary>
    /// The device's store of time entries as TimeEntryPage uses it, held in memory for the app's
    /// run; each added entry gets the next ID.
    /// </summary>
    public class DataAccess
    {
        static readonly List<TimeEntry> timeEntries = new List<TimeEntry>();
        static int lastId;

        public List<T> GetAllItems<T>() where T : TimeEntry
        {
            lock (timeEntries)
                return timeEntries.OfType<T>().ToList();
        }

        public void AddTimeEntry(TimeEntry entry)
        {
            lock (timeEntries)
            {
                entry.ID = ++lastId;
                timeEntries.Add(entry);
            }
        }

        public void DeleteTimeEntry(int id)
        {
            lock (timeEntries)
                timeEntries.RemoveAll(x => x.ID == id);
        }
    }
}
