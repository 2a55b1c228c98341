/*
 * Lets a list give horizontal swipes to a single row while keeping vertical scrolling. Touch state
 * is shared through TouchDispatcher. The row renderer records the touched row on Down, and this
 * renderer stores the starting point and decides the gesture's direction on its first Move. Once
 * it has taken a horizontal gesture, it moves the row by the fraction of the list's width the
 * finger has travelled. On Up or Cancel it finishes the swipe and clears the shared state.
 */
using System;
using Android.Content;
using Android.Views;
using MobileTAv4.Views.SwipeList;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: Xamarin.Forms.ExportRenderer(typeof(MobileTAv4.Views.SwipeList.SwipeListView), typeof(MobileTAv4.Droid.Renderers.SwipeListRenderer))]
namespace MobileTAv4.Droid.Renderers
{
    internal class SwipeListRenderer : ListViewRenderer
    {
        Context _context;
        /// <summary>
        /// Direction of the current gesture. It stays None until the first Move after Down decides
        /// it, and then stays fixed until Up or Cancel.
        /// </summary>
        MotionDirection _motionState;
        int _mTouchSlop;

        public SwipeListRenderer(Context context) : base(context)
        {
            _context = context;
            _mTouchSlop = ViewConfiguration.Get(context).ScaledTouchSlop;
        }

        /// <summary>
        /// Returning true takes a horizontal gesture from the rows, so that OnTouchEvent swipes the
        /// touched row. Returning false leaves a vertical gesture with them.
        /// </summary>
        public override bool OnInterceptTouchEvent(MotionEvent touch)
        {
            switch (touch.ActionMasked)
            {
                case MotionEventActions.Up:
                case MotionEventActions.Cancel:
                    {
                        // Shared touch state is cleared here unless the list took the gesture
                        // (Horizontal), whose Up reaches OnTouchEvent and clears it there. The
                        // direction is always reset for the next gesture.
                        if (_motionState != MotionDirection.Horizontal)
                        {
                            TouchDispatcher.TouchingView = null;
                            TouchDispatcher.StartingBiasX = 0;
                            TouchDispatcher.StartingBiasY = 0;
                        }

                        _motionState = MotionDirection.None;

                        break;
                    }
                case MotionEventActions.Move:
                    {
                        // Once decided, the direction holds for the rest of the gesture, so a
                        // horizontal swipe that drifts vertically stays with the list.
                        if (_motionState == MotionDirection.Vertical)
                            return false;
                        else if (_motionState == MotionDirection.Horizontal)
                            return true;
                        else
                        {
                            _motionState = CalculateMotionDirection(touch);

                            if (_motionState == MotionDirection.Horizontal)
                                return true;
                            else
                                return false;
                        }
                    }
                case MotionEventActions.Down:
                    {
                        // This starting point feeds both the direction check and the swipe
                        // fraction.
                        TouchDispatcher.StartingBiasX = touch.GetX();
                        TouchDispatcher.StartingBiasY = touch.GetY();
                        break;
                    }
            }

            return false;
        }

        public override bool OnTouchEvent(MotionEvent touch)
        {
            // Without a touched row, only the base list handling at the end runs.
            if (TouchDispatcher.TouchingView != null)
            {
                // Fraction of the list width travelled since Down. A 150-pixel drag right on a
                // 600-pixel list gives 0.25, and a drag left gives a negative value.
                var width = (touch.GetX() - TouchDispatcher.StartingBiasX) / this.Width;

                var posX = touch.GetX();
                var posY = touch.GetY();

                var touchElement = TouchDispatcher.TouchingView;

                switch (touch.ActionMasked)
                {
                    case MotionEventActions.Up:
                    case MotionEventActions.Cancel:
                        {
                            // The swipe is finished and the row is registered with the list before
                            // the shared state is cleared.
                            touchElement.CompleteTranslation(width);
                            (this.Element as SwipeListView).AppendTouchedElement(touchElement);

                            TouchDispatcher.TouchingView = null;
                            TouchDispatcher.StartingBiasX = 0;
                            TouchDispatcher.StartingBiasY = 0;

                            _motionState = MotionDirection.None;

                            break;
                        }
                    case MotionEventActions.Move:
                        {
                            // A row whose swipe has already completed is not moved further.
                            if (!touchElement.SwipeCompleted)
                            {
                                TouchDispatcher.TouchingView.PerformTranslation(width);
                            }

                            break;
                        }
                }
            }

            return base.OnTouchEvent(touch);
        }

        int CalculateDistanceX(MotionEvent touch)
        {
            return (int)Math.Abs(touch.GetX() - (int)TouchDispatcher.StartingBiasX);
        }

        MotionDirection CalculateMotionDirection(MotionEvent touch)
        {
            // Start coordinates are cut to whole pixels before subtracting. Ties count as
            // vertical, so a Move 10 pixels right and 10 down keeps the list scrolling.
            var horizontalDist = (int)Math.Abs(touch.GetX() - (int)TouchDispatcher.StartingBiasX);
            var verticalDist = (int)Math.Abs(touch.GetY() - (int)TouchDispatcher.StartingBiasY);

            if (horizontalDist > verticalDist)
                return MotionDirection.Horizontal;
            else
                return MotionDirection.Vertical;
        }
    }
}
