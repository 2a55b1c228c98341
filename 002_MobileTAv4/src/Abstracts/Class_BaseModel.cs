/*
 * Generic notifying base with a sequence of items and one current item, where only setting Base
 * raises PropertyChanged, named "Base" by the caller-name default.
 */
using MobileTAv4.Services;
using MobileTAv4.Views;
using System.Collections.Generic;
using CarouselView.FormsPlugin.Abstractions;

namespace MobileTAv4.Abstracts
{
    public class Class_BaseModel<T> : Class_NotifyPropertyChanged
    {
        public IPageManager context { get; set; }

        public IEnumerable<T> Bases { get; set; }
        private T basev;

        public T Base
        {
            get { return basev; }
            set 
            {
                basev = value; 
                OnPropertyChanged(); 
            }
        }
    }
}
