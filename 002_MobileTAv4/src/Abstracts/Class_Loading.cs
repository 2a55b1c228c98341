/*
 * Notifying base type that carries only a settable page-manager reference.
 */
using MobileTAv4.Services;
using MobileTAv4.Views;

namespace MobileTAv4.Abstracts
{
    public class Class_Loading : Class_NotifyPropertyChanged
    {        
        public IPageManager context { get; set; }
    }
}
