/*
 * Numbers shift modes implicitly: Time is 0 and the default, Span is 1.
 */
using System;

namespace CloudTAAPIv4.Constant
{
    public enum ShiftMode
    {
        Time,
        Span
    }
}
