/*
 * Declares a single MenuPropertyChange event using the plain EventHandler signature.
 */
using System;

namespace MobileTAv4.Views
{
    public interface IMenu
    {
        event EventHandler MenuPropertyChange;
    }
}
