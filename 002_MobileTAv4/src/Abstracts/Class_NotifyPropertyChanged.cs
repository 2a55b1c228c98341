/*
 * Base for bindable objects: OnPropertyChanged raises PropertyChanged, and the name defaults to
 * the calling member, so property setters can call it without arguments.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace MobileTAv4.Abstracts
{
    public class Class_NotifyPropertyChanged : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
