// Stand-in for Plugin.Badge (package Xam.Plugin.Badge, not served here): the launcher badge is a number
// the device stand-in can show.
using System;

namespace Plugin.Badge.Abstractions
{
    public interface IBadge
    {
        void SetBadge(int badgeNumber, string title = null);
        void ClearBadge();
    }
}

namespace Plugin.Badge
{
    public static class CrossBadge
    {
        static readonly Lazy<BadgeImplementation> implementation = new Lazy<BadgeImplementation>(() => new BadgeImplementation());

        public static Abstractions.IBadge Current => implementation.Value;
    }

    public class BadgeImplementation : Abstractions.IBadge
    {
        /// <summary>The number on the launcher icon; 0 when cleared.</summary>
        public int Count { get; private set; }

        public void SetBadge(int badgeNumber, string title = null) => Count = badgeNumber;

        public void ClearBadge() => Count = 0;
    }
}
