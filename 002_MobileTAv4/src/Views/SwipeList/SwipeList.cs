using System;
using System.Collections.Generic;

using Xamarin.Forms;

namespace MobileTAv4.Views.SwipeList
{
    public enum MotionDirection
    {
        None,
        Horizontal,
        Vertical
    }

    /// <summary>
    /// The touch state that a swipe list's rows and the list share while a finger is down: the
    /// row being touched, when it was touched and where the touch started.
    /// </summary>
    public static class TouchDispatcher
    {
        public static SwipeItemView TouchingView { get; set; }
        public static DateTime InitialTouch { get; set; }
        public static float StartingBiasX { get; set; }
        public static float StartingBiasY { get; set; }
    }

    /// <summary>
    /// A list whose rows (SwipeItemView) slide sideways under the finger. A row left open is
    /// closed when another row is swiped.
    /// </summary>
    public class SwipeListView : ListView
    {
        readonly List<SwipeItemView> _touchedElements = new List<SwipeItemView>();

        public SwipeListView() : base(ListViewCachingStrategy.RetainElement)
        {
        }

        public void AppendTouchedElement(SwipeItemView element)
        {
            foreach (var touched in _touchedElements)
            {
                if (touched != element)
                {
                    touched.ResetTranslation();
                }
            }

            _touchedElements.Clear();
            _touchedElements.Add(element);
        }
    }

    /// <summary>
    /// A row that follows a sideways swipe. The swipe is given as a share of the list width; a row
    /// let go past CompleteRatio stays open, otherwise it slides back.
    /// </summary>
    public class SwipeItemView : ContentView
    {
        const double CompleteRatio = 0.3d;

        public bool SwipeCompleted { get; private set; }

        public void PerformTranslation(float ratio)
        {
            if (Content != null)
            {
                Content.TranslationX = ratio * Width;
            }
        }

        public void CompleteTranslation(float ratio)
        {
            if (Math.Abs(ratio) >= CompleteRatio)
            {
                SwipeCompleted = true;
                Content?.TranslateTo(Math.Sign(ratio) * CompleteRatio * Width, 0, 150);
            }
            else
            {
                ResetTranslation();
            }
        }

        public void ResetTranslation()
        {
            SwipeCompleted = false;
            Content?.TranslateTo(0, 0, 150);
        }
    }
}
