/*
 * Builds a list of rows that can each be swiped left to show a strip of icon buttons, and scrolls
 * the list vertically by changing top padding rather than through a scroll view. Callers set
 * ListButton and the handlers, call CreateList once per row in the same order as the items in
 * Datasource, then call DataBind to put the rows on screen. Each row keeps its position in a
 * hidden label, which getDataOnTap reads back to find the tapped item. One pan handler serves
 * every row and decides for each gesture whether it scrolls or swipes.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
namespace MobileTAv4.Views
{
    public class SwipeListView : ContentView
    {
        private EventHandler _tapEvent;
        private List<SwipeButton> _ListButton;
        private EventHandler _deleteEvent;
        private object _datasource;
        /// <summary>
        /// Full width of an opened button strip: the sum of all button widths plus 60 for the arrow
        /// icon. Only the ListButton setter sets it.
        /// </summary>
        private int sumButton = 0;
        /// <summary>
        /// True once a pan has become a horizontal swipe; it blocks vertical scrolling until the
        /// gesture completes.
        /// </summary>
        private bool isScrollX = false;
        /// <summary>
        /// Position the next created row gets, which is also that row's item index in Datasource.
        /// </summary>
        private int index = 0;
        /// <summary>
        /// Top padding of Screen when the current pan started, so each drag continues from the
        /// earlier scroll offset.
        /// </summary>
        private double panStartTop = 0;
        /// <summary>
        /// Holds rows and 1-unit separators in alternating order; the HeightRequest values of its
        /// children also give the total content height.
        /// </summary>
        private StackLayout ListLayout = new StackLayout();
        /// <summary>
        /// Outer content of the view; its negative top padding is the scroll offset.
        /// </summary>
        private StackLayout Screen = new StackLayout();
        /// <summary>
        /// CreateList reads this once per row, so changing it later does not affect rows already
        /// created.
        /// </summary>
        public EventHandler tapEvent
        {
            get { return _tapEvent; }
            set { _tapEvent = value; }
        }
        public List<SwipeButton> ListButton
        {
            get { return _ListButton; }
            set
            {
                // Recomputed from scratch on each assignment; a null list throws in the loop.
                sumButton = 0;
                _ListButton = value;
                foreach(SwipeButton b in value)
                {
                    sumButton += b.width;
                }
                // The extra 60 is the arrow icon that stays visible while the strip is closed. For
                // button widths 70 and 80 the result is 70 + 80 + 60 = 210.
                sumButton += 60;
            }
        }
        public EventHandler DeleteEvent
        {
            get { return _deleteEvent; }
            set { _deleteEvent = value; }
        }
        /// <summary>
        /// Cast to IList when a row is tapped, so it must be a list whose order matches the order
        /// of the CreateList calls.
        /// </summary>
        public object Datasource
        {
            get { return _datasource; }
            set { _datasource = value; }
        }
        public SwipeListView()
        {
            // Application.Current.MainPage must exist and have its width when the view is
            // constructed.
            Screen.WidthRequest = Application.Current.MainPage.Width;
            Screen.Orientation = StackOrientation.Vertical;
            // -1 leaves the height unset, so the stack sizes itself to its rows.
            Screen.HeightRequest = -1;
            Content = Screen;
        }

        /// <summary>
        /// Appends one row built around the caller's DataLayout, which gets both the tap handler
        /// and the pan handler. ListButton must be set first, or the loop below throws.
        /// MainLayout's children go in this order: DataLayout, hidden label, button strip. The pan
        /// handler and the tap lookups index into that order.
        /// </summary>
        public void CreateList(StackLayout DataLayout)
        {
            Screen.Orientation = StackOrientation.Vertical;
            Screen.HeightRequest = -1;
            ListLayout.Spacing = 0;
            ListLayout.Margin = 0;
            ListLayout.Padding = 0;

            StackLayout MainLayout = new StackLayout();
            MainLayout.Orientation = StackOrientation.Horizontal;
            MainLayout.HeightRequest = 60;
            MainLayout.Spacing = 0;
            MainLayout.Margin = 0;
            MainLayout.Padding = 0;
            MainLayout.HorizontalOptions = new LayoutOptions(LayoutAlignment.Fill,true);
            MainLayout.VerticalOptions = new LayoutOptions(LayoutAlignment.Center, true);
            TapGestureRecognizer TapEdit = new TapGestureRecognizer();
            TapEdit.Tapped += tapEvent;
            DataLayout.GestureRecognizers.Add(TapEdit);
            MainLayout.Children.Add(DataLayout);
            PanGestureRecognizer GestureRecognizer = new PanGestureRecognizer();
            GestureRecognizer.PanUpdated += PanGestureRecognizer_PanUpdated;
            DataLayout.GestureRecognizers.Add(GestureRecognizer);
            
            
            
            // The strip starts 60 wide, so only the arrow icon shows; widening it to sumButton
            // reveals the buttons.
            StackLayout ButtonLayout = new StackLayout();
            ButtonLayout.WidthRequest = 60;
            ButtonLayout.HeightRequest = 60;
            ButtonLayout.Spacing = 0;
            ButtonLayout.Margin = 0;
            ButtonLayout.Padding = 0;
            ButtonLayout.BackgroundColor = Color.AntiqueWhite;
            ButtonLayout.VerticalOptions = new LayoutOptions(LayoutAlignment.Start, false);
            ButtonLayout.HorizontalOptions = new LayoutOptions(LayoutAlignment.End, false);
            ButtonLayout.Orientation = StackOrientation.Horizontal;
            // Always the strip's first child. The pan handler reads and switches its icon to track
            // whether the strip is open, and it has no tap handler of its own.
            IconImage Expand = new IconImage();
            Expand.Icon = "fas-angle-left";
            Expand.IconColor = Color.White;
            Expand.IconSize = 20;
            Expand.HeightRequest = 60;
            Expand.WidthRequest = 60;
            ButtonLayout.Children.Add(Expand);
            foreach(SwipeButton b in ListButton)
            {
                IconImage Button = new IconImage();
                Button.Icon = b.icon;
                Button.IconSize = b.IconSize;
                Button.HeightRequest = 60;
                Button.WidthRequest = b.width;
                Button.IconColor = Color.White;
                Button.VerticalOptions = new LayoutOptions(LayoutAlignment.Center, false);
                Button.HorizontalOptions = new LayoutOptions(LayoutAlignment.Center, false);
                Button.BackgroundColor = b.color;
                Button.Margin = 0;
                TapGestureRecognizer tap = new TapGestureRecognizer();
                // Each button's handler is attached directly; the handler can find its item by
                // passing the tapped IconImage to getDataOnTap.
                tap.Tapped += b.eventHandler;
                Button.GestureRecognizers.Add(tap);
                ButtonLayout.Children.Add(Button);
            }
            // Stores the row's position so a tapped view can be mapped back to Datasource[index].
            Label id = new Label();
            id.Text = index.ToString();
            id.IsVisible = false;
            MainLayout.Children.Add(id);
            MainLayout.Children.Add(ButtonLayout);

            
            ListLayout.Children.Add(MainLayout);
            // Separator with HeightRequest 1; the pan handler tells separators from rows by that
            // value.
            StackLayout gray = new StackLayout();
            gray.HeightRequest = 1;
            gray.Style = (Style)Application.Current.Resources["gridLine"];
            ListLayout.Children.Add(gray);
            index++;
        }

        /// <summary>
        /// Puts the rows on screen. ListLayout is one shared instance, so rows created later appear
        /// without calling this again.
        /// </summary>
        public void DataBind()
        {
            Screen.Children.Add(ListLayout);
        }
        public void ClearList()
        {
            // Restarts positions at zero and empties the rows, while ListLayout itself stays
            // inside Screen.
            index = 0;
            ListLayout.Children.Clear();
        }
        /// <summary>
        /// Dispatches on exact runtime types: an IconImage counts as a strip button and a
        /// StackLayout as a row's data area. Any other sender, subclasses included, and null give
        /// null.
        /// </summary>
        public object getDataOnTap(object sender)
        {
            if (sender != null)
            {
                if (sender.GetType() == typeof(IconImage))
                {
                    return getDataOnDeleteTap(sender);
                }
                else if (sender.GetType() == typeof(StackLayout))
                {
                    return getDataOnEditTap(sender);
                }
            }
            return null;
        }
        /// <summary>
        /// Walks up from the tapped data area to its row and returns the item whose index is stored
        /// in the row's label. Returns null when there is no datasource, the list is empty or the
        /// label text is not a number. The stored index must be within the list's count.
        /// </summary>
        private object getDataOnEditTap(object sender)
        {
            if (Datasource == null)
                return null;
            System.Collections.IList data = (System.Collections.IList)Datasource;
            var parent = (StackLayout)((StackLayout)sender).Parent;
            if (parent != null)
            {
                foreach (var item in parent.Children)
                {
                    if (item.GetType() == typeof(Label))
                    {
                        Label id = (Label)item;
                        if (data != null && data.Count > 0)
                        {
                            int index = 0;
                            if(int.TryParse(id.Text.ToString(),out index))
                                return data[index];
                        }
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// Same lookup as the edit path, but it starts from a strip button and climbs two levels:
        /// from the button to the strip, then from the strip to the row.
        /// </summary>
        private object getDataOnDeleteTap(object sender)
        {
            if (Datasource == null)
                return null;
            System.Collections.IList data = (System.Collections.IList)Datasource;
            var icon = (IconImage)sender;
            if (icon != null)
            {
                var parent = (StackLayout)icon.Parent;
                if (parent != null)
                {
                    var MainParent = (StackLayout)parent.Parent;
                    if (MainParent != null)
                    {
                        foreach (var item in MainParent.Children)
                        {
                            if (item.GetType() == typeof(Label))
                            {
                                Label id = (Label)item;
                                if (data != null && data.Count > 0)
                                {
                                    int index = 0;
                                    if (int.TryParse(id.Text.ToString(), out index))
                                        return data[index];
                                }
                            }
                        }
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// Animates the strip width to 60 for "hide" or to sumButton for "show"; any other mode
        /// string does nothing. The width change runs over the first half of a 100 ms animation in
        /// 16 ms steps, and the finished callback sets the exact end width.
        /// </summary>
        private async void SetAnimmation(StackLayout buttonLayout,string mode)
        {
            if (mode == "hide")
            {
                var animation = new Animation();
                animation.Add(0, 0.5, new Animation(v => buttonLayout.WidthRequest = v, buttonLayout.WidthRequest, 60));
                animation.Commit(this, "ChildAnimations", 16, 100, null, (v, c) => buttonLayout.WidthRequest = 60);
            }
            else if(mode == "show")
            {
                var animation = new Animation();
                animation.Add(0, 0.5, new Animation(v => buttonLayout.WidthRequest = v, buttonLayout.WidthRequest, sumButton));
                animation.Commit(this, "ChildAnimations", 16, 100, null, (v, c) => buttonLayout.WidthRequest = sumButton);
            }
        }
        /// <summary>
        /// Handles the pan on every row. A drag that stays within 30 units horizontally scrolls the
        /// list, and one that stays within 30 units vertically swipes the dragged row's strip.
        /// While running, a drag outside both bands does nothing.
        /// </summary>
        void PanGestureRecognizer_PanUpdated(object sender, PanUpdatedEventArgs e)
        {
            // Negated so that a leftward drag, which opens the strip, is positive.
            double TotalX = e.TotalX *-1 ;
            double TotalY = e.TotalY;
            // The sender is the row's data area; the third child of its parent row is the button
            // strip.
            StackLayout parent = (StackLayout)((StackLayout)((StackLayout)sender).Parent).Children[2];
            IconImage expand =(IconImage)parent.Children[0];
            double h = Application.Current.MainPage.Height;
            double max = 0;
            // Total content height is 60 per row plus 1 per separator, so 10 rows give 610.
            foreach(View layout in ListLayout.Children)
            {
                max += layout.HeightRequest;
            }
            switch (e.StatusType)
            {
                case GestureStatus.Running:
                    if (TotalX > -30 && TotalX < 30)
                    {
                        // Scrolls only when no swipe is under way and the content is taller than
                        // the page height minus 60.
                        if (!isScrollX && (h - 60) < max)
                        {
                            if (TotalY < 0)
                            {
                                // Lowest allowed offset. With page height 700 and content height
                                // 810, min is -(810 - 640) = -170.
                                var min = (max - (h - 60)) * -1 ;
                                Screen.Padding = new Thickness(0, panStartTop + TotalY, 0, 0);

                                if (Screen.Padding.Top < min)
                                {
                                    Screen.Padding = new Thickness(0, min, 0, 0);
                                }
                            }
                            else
                            {
                                // Dragging down raises the offset from its start value, clamped at
                                // 0 so the first row cannot move below the top.
                                Screen.Padding = new Thickness(0, panStartTop + TotalY, 0, 0);
                                if (Screen.Padding.Top > 0)
                                {
                                    Screen.Padding = new Thickness(0, 0, 0, 0);
                                }
                            }
                        }
                    }
                    else if (TotalY > -30 && TotalY < 30)
                    {
                        // Sets every strip except the dragged one back to closed width at once and
                        // resets its arrow, so only one row stays open. Separators are skipped by
                        // their height of 1.
                        foreach (var v in ListLayout.Children)
                        {
                            if(v.HeightRequest != 1)
                            {
                                StackLayout s = (StackLayout)v;
                                if (s != null)
                                {
                                    StackLayout parentButton = (StackLayout)((StackLayout)v).Children[2];
                                    if (parent!=parentButton && parentButton != null)
                                    {
                                        parentButton.WidthRequest = 60;
                                        ((IconImage)parentButton.Children[0]).Icon= "fas-angle-left";
                                        
                                    }
                                }
                            }
                        }
                        // Blocks vertical scrolling until Completed clears the flag.
                        isScrollX = true;
                        if (TotalX > 0)
                        {
                            if (parent.WidthRequest < sumButton)
                            {
                                // Opening grows from the closed width. With sumButton 210, a
                                // 100-unit left drag gives 160, and a 200-unit drag clamps at 210.
                                parent.WidthRequest = 60 + TotalX;
                                if(parent.WidthRequest > sumButton)
                                {
                                    parent.WidthRequest = sumButton;
                                }
                            }
                        }
                        if (TotalX < 0)
                        {
                            if (parent.WidthRequest > 60)
                            {
                                // Closing shrinks from the open width. A 50-unit right drag gives
                                // 210 - 50 = 160, and the result is clamped at 60.
                                parent.WidthRequest = sumButton + TotalX;
                                if(parent.WidthRequest < 60)
                                {
                                    parent.WidthRequest = 60;
                                }
                            }
                        }
                    }
                    break;
                case GestureStatus.Completed:
                    // On release the strip snaps open or closed by the same threshold, whatever
                    // its earlier state. sumButton/2 is integer division, so 210 gives 105 + 30 =
                    // 135.
                    if (expand.Icon == "fas-angle-left")
                    {
                        if(parent.WidthRequest >= (sumButton/2) + 30)
                        {
                            expand.Icon = "fas-angle-right";
                            SetAnimmation(parent,"show");
                        }
                        else
                        {
                            expand.Icon = "fas-angle-left";
                            SetAnimmation(parent, "hide");
                        }
                    }
                    else if (expand.Icon == "fas-angle-right")
                    {
                        if (parent.WidthRequest < (sumButton / 2) + 30)
                        {
                            expand.Icon = "fas-angle-left";
                            SetAnimmation(parent, "hide");
                        }
                        else
                        {
                            expand.Icon = "fas-angle-right";
                            SetAnimmation(parent, "show");
                        }
                    }
                    isScrollX = false;
                    break;
                case GestureStatus.Started:
                    // Saved so vertical drags add to the current offset instead of jumping back to
                    // zero.
                    panStartTop = Screen.Padding.Top;
                    break;
                case GestureStatus.Canceled:
                    break;
            }
        }
    }
}
