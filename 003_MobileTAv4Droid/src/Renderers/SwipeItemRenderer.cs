/*
 * Records a swipe row as the one being touched when a finger goes down on it, so the list renderer
 * can later move that row during a horizontal swipe.
 */
using System;
using Android.Content;
using Android.Views;
using MobileTAv4.Views.SwipeList;
using Xamarin.Forms.Platform.Android;

[assembly: Xamarin.Forms.ExportRenderer(typeof(MobileTAv4.Views.SwipeList.SwipeItemView), typeof(MobileTAv4.Droid.Renderers.SwipeItemRenderer))]
namespace MobileTAv4.Droid.Renderers
{
    internal class SwipeItemRenderer : ViewRenderer
    {
        Context _context;

        public SwipeItemRenderer(Context context) : base(context)
        {
            _context = context;
        }

        public override bool DispatchTouchEvent(MotionEvent touch)
        {
            // Only a Down with no row already claimed takes the row, and a row whose swipe has
            // completed is never claimed. The event is passed on in every case.
            if (TouchDispatcher.TouchingView == null &&
                touch.ActionMasked == MotionEventActions.Down &&
                (this.Element as SwipeItemView).SwipeCompleted == false)
            {
                TouchDispatcher.TouchingView = this.Element as SwipeItemView;
                TouchDispatcher.InitialTouch = DateTime.Now;
            }

            return base.DispatchTouchEvent(touch);
        }
    }
}
