/*
 * Builds a bottom sheet over a main content area: a rounded frame holding a header, a divider line
 * and a body slides up and down inside an absolute layout, with an optional footer in a grid row
 * beneath it. The sheet's position is the frame's vertical translation ty. After each move, the
 * frame's layout height is set to 1 - ty/height so its bottom meets the layout's bottom, and the
 * main content can shrink with it. A touch strip follows the sheet's top edge: panning moves the
 * frame live, and on release DetermindTranslation snaps it to Full, Half or Hide according to
 * DragRatio. _yOffset and _currentPosition hold the settled state read by the snap, tap and layout
 * handlers, and every size change of the layout re-places the sheet without animation.
 */
using System;
using Xamarin.Forms;

namespace MobileTAv4.Views
{
    public class DraggableView : ContentView
    {
        /// <summary>
        /// Translation where the sheet last settled; pan deltas are added to _yOffset, and the snap
        /// and resize logic read it.
        /// </summary>
        double _xOffset = 0;
        double _yOffset = 0;
        /// <summary>
        /// Raw pan delta of the current gesture, passed through in the drag event args; _totalX is
        /// kept at zero because movement is vertical only.
        /// </summary>
        double _totalX;
        double _totalY;
        bool _contentResizeWhenSwiping;

        /// <summary>
        /// Caller-supplied views, set through MainContent, DragHeader, DragContent and DragFooter;
        /// each setter copies its view into the matching host ContentView below.
        /// </summary>
        public Xamarin.Forms.View _content;
        public Xamarin.Forms.View _header;
        public Xamarin.Forms.View _body;
        public Xamarin.Forms.View _footer;

        AbsoluteLayout _viewLayout;
        AbsoluteLayout _headerLayout;
        ContentView _headerContent;
        ContentView _viewContent;
        ContentView _bodyContent;
        ContentView _footerContent;
        Frame _headerIcon;
        Frame _dragContainer;
        Grid _contentGrid;
        Grid _dragContent;
        StackLayout _liner;
        ContentView _gestureArea;

        /// <summary>
        /// Set once UpdateLayout has placed the sheet; before that InitialPosition chooses the
        /// position, afterwards _currentPosition does.
        /// </summary>
        bool _initialed;
        DragPosition _currentPosition;
        /// <summary>
        /// Height of the touch strip reaching above the sheet's top edge; _headerSize is the header
        /// row height and also the part of the sheet still visible when hidden.
        /// </summary>
        double _extenderTopGestureAreaHeight = 30;
        double _headerSize = 50;
        IconImage _gestureIcon;
        /// <summary>
        /// Previous pan delta, compared with the next sample to decide which way the chevron
        /// points.
        /// </summary>
        double _lastRunningY = 0;

        /// <summary>
        /// Builds the visual tree once; in _viewLayout the z-order from bottom to top ends as main
        /// content, sheet frame, touch strip, chevron. The divider line takes the "gridLine" style
        /// from the application resources.
        /// </summary>
        public DraggableView()
        {
            _liner = new StackLayout();
            _liner.Style = (Style)Application.Current.Resources["gridLine"];

            _extenderTopGestureAreaHeight = 30;
            _headerSize = 50;

            // Row 0 (star) holds the sliding area and row 1 (auto) the footer. Input transparency
            // with cascading off means the grid itself takes no touches while its children still
            // can.
            _contentGrid = new Grid
            {
                Padding = 0,
                RowSpacing = 0,
                InputTransparent = true,
                CascadeInputTransparent = false,

                ColumnDefinitions = new ColumnDefinitionCollection
                {
                    new ColumnDefinition{Width = GridLength.Star},
                },
                RowDefinitions = new RowDefinitionCollection
                {
                    new RowDefinition{Height = GridLength.Star},
                    new RowDefinition{Height = GridLength.Auto},
                }
            };
            this.Content = _contentGrid;

            _viewLayout = new AbsoluteLayout
            {
                Padding = 0,
                Margin = 0,
                CascadeInputTransparent = false
            };
            // All positions are computed from _viewLayout.Height, so every size change re-places
            // the sheet.
            _viewLayout.SizeChanged += _viewLayout_SizeChanged;
            _contentGrid.Children.Add(_viewLayout, 0, 0);

            CascadeInputTransparent = false;
            // The negative bottom margin paired with equal bottom padding lets the frame reach 15
            // units below its layout bounds while its content stays inside them; _viewContent uses
            // the same pairing.
            _dragContainer = new CustomFrame
            {
                Padding = new Thickness(0, 0, 0, 15),
                Margin = new Thickness(0, 0, 0, -15),
                HasShadow = true,
                BackgroundColor = Color.White,
                CornerRadius = 10,
                InputTransparent = true,
                CascadeInputTransparent = false,
            };

            _viewContent = new ContentView
            {
                Padding = new Thickness(0, 0, 0, 15),
                Margin = new Thickness(0, 0, 0, -15),
                InputTransparent = true,
                CascadeInputTransparent = false
            };
            // The main content starts with zero width; UpdateViewContentBound gives it full width
            // on the first placement.
            _viewLayout.Children.Add(_viewContent, new Rectangle(0, 0, 0, 1), AbsoluteLayoutFlags.All);
            _viewLayout.Children.Add(_dragContainer, new Rectangle(0, 0, 1, 1), AbsoluteLayoutFlags.All);
            _viewLayout.RaiseChild(_viewContent);
            _viewLayout.RaiseChild(_dragContainer);

            // Three rows: a fixed header of _headerSize, the divider line, and the body taking the
            // rest.
            _dragContent = new Grid
            {
                Padding = 0,
                RowSpacing = 0,
                InputTransparent = true,
                CascadeInputTransparent = false,

                ColumnDefinitions = new ColumnDefinitionCollection
                {
                    new ColumnDefinition{Width = GridLength.Star},
                },
                RowDefinitions = new RowDefinitionCollection
                {
                    new RowDefinition{Height = _headerSize},
                    new RowDefinition{Height = GridLength.Auto},
                    new RowDefinition{Height = GridLength.Star},
                }
            };
            _dragContainer.Content = _dragContent;
            _headerLayout = new AbsoluteLayout
            {
                Padding = 0,
                Margin = 0,
                InputTransparent = false
            };
            _headerIcon = new Frame
            {
                Padding = 0,
                Margin = new Thickness(0, 5, 0, 0),
                HasShadow = false,
                CornerRadius = 2.5f,
                HeightRequest = 5,
                WidthRequest = 25,
                BackgroundColor = Color.Gray
            };
            // Small grey grab pill centred at the top of the header, raised above the caller's
            // header content.
            _headerLayout.Children.Add(_headerIcon, new Rectangle(0.5, 0, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize), AbsoluteLayoutFlags.PositionProportional);
            _headerContent = new ContentView
            {
                Padding = 0,
                Margin = 0,
            };
            _headerLayout.Children.Add(_headerContent, new Rectangle(0, 0, 1, 1), AbsoluteLayoutFlags.All);
            _headerLayout.RaiseChild(_headerIcon);
            _dragContent.Children.Add(_headerLayout, 0, 0);
            _dragContent.Children.Add(_liner, 0, 1);
            _bodyContent = new ContentView
            {
                Padding = 0,
                Margin = 0,
            };
            _dragContent.Children.Add(_bodyContent, 0, 2);

            //footer

            _footerContent = new ContentView
            {
                Padding = 0,
                Margin = 0,
            };
            _contentGrid.Children.Add(_footerContent, 0, 1);

            //add content events
            var panGesture = new PanGestureRecognizer();
            panGesture.PanUpdated += OnPanUpdated;
            var tapGestureRecognizer = new TapGestureRecognizer();
            tapGestureRecognizer.Tapped += OnTapped;

            // The negative top margin lifts the touch strip 30 units above the sheet's top edge.
            // With height GestureAreaSize (30 + 50 = 80), it covers that strip plus the header. It
            // follows the sheet only when a move settles, through its translation.
            _gestureArea = new ContentView
            {
                Padding = 0,
                Margin = new Thickness(0, -1 * _extenderTopGestureAreaHeight, 0, 0),
                BackgroundColor = Color.Transparent,
            };
            _gestureArea.GestureRecognizers.Add(panGesture);
            _gestureArea.GestureRecognizers.Add(tapGestureRecognizer);
            _viewLayout.Children.Add(_gestureArea, new Rectangle(0, 0, 1, GestureAreaSize), AbsoluteLayoutFlags.PositionProportional | AbsoluteLayoutFlags.WidthProportional);
            _viewLayout.RaiseChild(_gestureArea);


            // The chevron shares the tap recognizer; its top margin of -30 + 10 = -20 places it
            // inside the strip above the sheet, and its X rotation shows the direction.
            _gestureIcon = new IconImage
            {
                Icon = "fas-chevron-up",
                IconColor = Color.Gray,
                IconSize = 18,
                Margin = new Thickness(0, -1 * _extenderTopGestureAreaHeight + 10, 0, 0),
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.Center,
            };
            _gestureIcon.GestureRecognizers.Add(tapGestureRecognizer);
            _viewLayout.Children.Add(_gestureIcon, new Rectangle(0, 0, 1, GestureAreaSize), AbsoluteLayoutFlags.WidthProportional);
            _viewLayout.RaiseChild(_gestureIcon);
        }

        //init view

        void _viewLayout_SizeChanged(object sender, EventArgs e)
        {
            // Re-places the sheet for the new height and reapplies footer visibility.
            UpdateLayout();
            SetFooterVisible(ShowFooter);
        }

        /// <summary>
        /// ShowFull, ShowHalf and Hide share one sequence. Each marks dragging and resets the frame
        /// to full bounds, then starts the chevron move. It animates the frame to ty over 250 ms,
        /// or instantly when animations are off app-wide. It then shrinks the frame, moves the
        /// touch strip, stores the offset and position, and raises PositionChanged. IsDragging
        /// stays true until the animation ends, so taps are ignored meanwhile. Full uses ty = 0.
        /// </summary>
        async void ShowFull(bool animation = true)
        {
            IsDragging = true;
            if (!App.IsAnimationEnable)
                animation = false;
            var delay = animation ? 250u : 0;
            var tx = 0;
            var ty = MinTranslationY;

            // The frame spans the whole layout while it slides; otherwise, rising from Hide, it
            // would keep its 50-unit height and leave a gap beneath it.
            ResetContentBound();
            MovePullUpIconAsync(tx, ty, delay);

            // Moving down (target below the current offset), the main content is resized before
            // the slide so it fills the area being uncovered. Moving up, it is resized after the
            // slide, staying under the sheet until covered. Without animation it is done at once.
            // Example on an 800-unit layout: going from Half (400) to Hide (750), 750 > 400, so
            // the resize happens first.
            var updateViewContentBeforeAnimation = !animation || ty > _yOffset;
            if (updateViewContentBeforeAnimation)
            {
                UpdateViewContentBound(ty);
            }

            await _dragContainer?.TranslateTo(tx, ty, delay);

            if (!updateViewContentBeforeAnimation)
            {
                UpdateViewContentBound(ty);
            }

            // Frame height becomes 1 - ty/height of the layout; at ty = 0 that is the whole
            // layout.
            UpdateContentBound(ty);


            _gestureArea.TranslationX = tx;
            _gestureArea.TranslationY = ty;

            _xOffset = tx;
            _yOffset = ty;
            _currentPosition = DragPosition.Full;
            PositionChanged?.Invoke(this, _currentPosition);
            // Puts the touch strip last in the child order, above the frame and the chevron.
            _viewLayout.RaiseChild(_gestureArea);
            IsDragging = false;
        }

        /// <summary>
        /// Half position is half the layout height, e.g. 800 gives ty 400 and a frame ratio of 0.5.
        /// </summary>
        async void ShowHalf(bool animation = true)
        {
            IsDragging = true;

            if (!App.IsAnimationEnable)
                animation = false;

            var height = _viewLayout.Height;
            var delay = animation ? 250u : 0;
            var tx = 0;
            var ty = height / 2;

            ResetContentBound();

            MovePullUpIconAsync(tx, ty, delay);

            var updateViewContentBeforeAnimation = !animation || ty > _yOffset;
            if (updateViewContentBeforeAnimation)
            {
                UpdateViewContentBound(ty);
            }

            await _dragContainer?.TranslateTo(tx, ty, delay);

            if (!updateViewContentBeforeAnimation)
            {
                UpdateViewContentBound(ty);
            }

            UpdateContentBound(ty);

            _gestureArea.TranslationX = tx;
            _gestureArea.TranslationY = ty;

            _xOffset = tx;
            _yOffset = ty;
            _currentPosition = DragPosition.Half;
            PositionChanged?.Invoke(this, _currentPosition);
            _viewLayout.RaiseChild(_gestureArea);
            IsDragging = false;
        }

        /// <summary>
        /// Hide moves to MaxTranslationY so only the header shows; on an 800-unit layout, ty is 750
        /// and the ratio 0.0625 gives a 50-unit frame.
        /// </summary>
        async void Hide(bool animation = true)
        {
            IsDragging = true;
            if (!App.IsAnimationEnable)
                animation = false;
            var delay = animation ? 250u : 0;
            var tx = 0;
            var ty = MaxTranslationY;

            ResetContentBound();
            MovePullUpIconAsync(tx, ty, delay);

            var updateViewContentBeforeAnimation = !animation || ty > _yOffset;
            if (updateViewContentBeforeAnimation)
            {
                UpdateViewContentBound(ty);
            }

            await _dragContainer?.TranslateTo(tx, ty, delay);

            if (!updateViewContentBeforeAnimation)
            {
                UpdateViewContentBound(ty);
            }

            UpdateContentBound(ty);

            _gestureArea.TranslationX = tx;
            _gestureArea.TranslationY = ty;

            _xOffset = tx;
            _yOffset = ty;
            _currentPosition = DragPosition.Hide;
            PositionChanged?.Invoke(this, _currentPosition);
            _viewLayout.RaiseChild(_gestureArea);
            IsDragging = false;
        }

        /// <summary>
        /// The rotation is started without awaiting, so it runs alongside the translation over the
        /// same length.
        /// </summary>
        async void MovePullUpIconAsync(double tx, double ty, uint length)
        {
            RotateXPullUpIconAsync(ty, length);
            await _gestureIcon.TranslateTo(tx, ty, length);
        }

        /// <summary>
        /// Restores the frame's layout bounds to the full layout before a move.
        /// </summary>
        void ResetContentBound()
        {
            if (_dragContainer != null)
            {
                Xamarin.Forms.AbsoluteLayout.SetLayoutFlags(_dragContent, AbsoluteLayoutFlags.All);
                Xamarin.Forms.AbsoluteLayout.SetLayoutBounds(_dragContainer, new Rectangle(0, 0, 1, 1));
            }
        }

        /// <summary>
        /// With resizing on, the main content height is 1 - min(ratio, 0.5) of the layout. On 800
        /// units, Hide (ratio 0.0625) gives 0.9375, while Half and Full both give 0.5, so it never
        /// drops below half. With resizing off it fills the whole layout behind the sheet.
        /// </summary>
        void UpdateViewContentBound(double ty)
        {
            if (_dragContainer != null)
            {
                if (ViewContentResizeWhenSwiping)
                {
                    var ratio = CalculateRatio(ty);
                    if (ratio > .5)
                        ratio = .5;
                    Xamarin.Forms.AbsoluteLayout.SetLayoutFlags(_viewContent, AbsoluteLayoutFlags.All);
                    Xamarin.Forms.AbsoluteLayout.SetLayoutBounds(_viewContent, new Rectangle(0, 0, 1, 1 - ratio));
                }
                else
                {
                    Xamarin.Forms.AbsoluteLayout.SetLayoutFlags(_viewContent, AbsoluteLayoutFlags.All);
                    Xamarin.Forms.AbsoluteLayout.SetLayoutBounds(_viewContent, new Rectangle(0, 0, 1, 1));
                }
            }
        }

        /// <summary>
        /// Sets the frame height to the visible fraction, so a frame translated by ty ends exactly
        /// at the layout's bottom.
        /// </summary>
        void UpdateContentBound(double ty)
        {
            if (_dragContainer != null)
            {
                var ratio = CalculateRatio(ty);
                Xamarin.Forms.AbsoluteLayout.SetLayoutFlags(_dragContainer, AbsoluteLayoutFlags.All);
                Xamarin.Forms.AbsoluteLayout.SetLayoutBounds(_dragContainer, new Rectangle(0, 0, 1, ratio));
            }
        }

        /// <summary>
        /// Maps position to chevron angle: ty 0 gives 180, half height gives 90, and 750 of 800
        /// gives 11.25.
        /// </summary>
        double CalculateRotationX(double ty)
        {
            return 180 - (ty / _viewLayout.Height * 180);
        }

        /// <summary>
        /// Fraction of the layout height below ty, i.e. the visible sheet: ty 0 gives 1, and 600 of
        /// 800 gives 0.25.
        /// </summary>
        double CalculateRatio(double ty)
        {
            return 1 - (ty / _viewLayout.Height);
        }

        async void RotateXPullUpIconAsync(double ty, uint length)
        {
            var rotationX = CalculateRotationX(ty);
            await _gestureIcon.RotateXTo(rotationX, length);
        }

        /// <summary>
        /// Assigns only when different; a change makes the sheet snap again through the property's
        /// change handler.
        /// </summary>
        public void ChangeDragRatio(DragRatio dragRatio)
        {
            if (dragRatio != DragRatio)
                DragRatio = dragRatio;
        }
        /// <summary>
        /// Snaps on the settled offset. With Full, the upper half goes to Full and the rest to Hide
        /// (on 800 units, 399 gives Full and 400 gives Hide). With Half, thirds apply: on 900
        /// units, below 300 gives Full, below 600 gives Half, and the rest gives Hide. Other values
        /// do nothing.
        /// </summary>
        void DetermindTranslation()
        {
            var windowHeight = _viewLayout.Height;
            switch (DragRatio)
            {
                case DragRatio.Full:
                    if ((_yOffset < windowHeight / 2))
                    {
                        ShowFull();
                    }
                    else
                    {
                        Hide();
                    }
                    break;
                case DragRatio.Half:
                    if (_yOffset < (windowHeight / 3))
                    {
                        ShowFull();
                    }
                    else if (_yOffset < (windowHeight * 2 / 3))
                    {
                        ShowHalf();
                    }
                    else
                    {
                        Hide();
                    }
                    break;
            }
        }

        void UpdateLayout()
        {
            // Before the first placement, InitialPosition decides; a Half request under
            // DragRatio.Full falls back to Full, since that ratio has no half stop.
            switch (_initialed ? _currentPosition : InitialPosition)
            {
                case DragPosition.Full:
                    ShowFull(false);
                    _initialed = true;
                    break;
                case DragPosition.Half:
                    if (DragRatio == DragRatio.Half)
                        ShowHalf(false);
                    else
                        ShowFull(false);
                    _initialed = true;
                    break;
                case DragPosition.Hide:
                    Hide(false);
                    _initialed = true;
                    break;
                default:
                    break;
            }
        }

        void UpdateViewContent()
        {
            if (_viewContent != null)
            {
                _viewContent.Content = (_content != null) ? _content : null;
                // The host is input transparent without cascading, so the supplied view is made to
                // receive touches itself.
                if (_viewContent.Content != null)
                    _viewContent.Content.InputTransparent = (_content == null) ? true : false;
            }
        }

        /// <summary>
        /// Replaces the host's content with the current header, clearing it when the header is
        /// null; the body and footer updates work the same way.
        /// </summary>
        void UpdateHeader()
        {
            if (_headerContent != null)
            {
                _headerContent.Content = (_header != null) ? _header : null;
            }
        }
        void UpdateBody()
        {
            if (_bodyContent != null)
            {
                _bodyContent.Content = (_body != null) ? _body : null;
            }
        }
        void UpdateFooter()
        {
            if (_footerContent != null)
            {
                _footerContent.Content = (_footer != null) ? _footer : null;
            }
        }
        /// <summary>
        /// The footer row is auto-sized, so toggling the footer changes the sliding area's height
        /// and, through SizeChanged, re-places the sheet.
        /// </summary>
        void SetFooterVisible(bool visible)
        {
            if (_footerContent != null)
            {
                _footerContent.IsVisible = visible;
            }
        }

        //drag event
        public static readonly BindableProperty InitialPositionProperty = BindableProperty.Create(nameof(InitialPosition), typeof(DragPosition), typeof(DraggableView), DragPosition.Hide, propertyChanged: null);

        /// <summary>
        /// Initialised with empty delegates so subscribers are optional; PositionChanged fires
        /// after each show or hide settles, carrying the new position.
        /// </summary>
        public event EventHandler DragStart = delegate { };
        public event EventHandler<DragEventArgs> Dragging = delegate { };
        public event EventHandler<DragEventArgs> DragEnd = delegate { };
        public event EventHandler<DragPosition> PositionChanged = delegate { };

        public DragPosition InitialPosition
        {
            get { return (DragPosition)GetValue(InitialPositionProperty); }
            set { SetValue(InitialPositionProperty, value); }
        }

        /// <summary>
        /// Toggles the footer on change; the value is also reapplied on every size change.
        /// </summary>
        public static readonly BindableProperty ShowFooterProperty = BindableProperty.Create(nameof(ShowFooter), typeof(bool), typeof(DraggableView), false, propertyChanged: (bindable, oldvalue, newvalue) =>
        {
            if (newvalue is bool)
            {
                (bindable as DraggableView)?.SetFooterVisible((bool)newvalue);
            }
        });

        public bool ShowFooter
        {
            get { return (bool)GetValue(ShowFooterProperty); }
            set { SetValue(ShowFooterProperty, value); }
        }

        /// <summary>
        /// Any change immediately snaps the sheet, with animation, using the current settled
        /// offset.
        /// </summary>
        public static readonly BindableProperty DragRatioProperty = BindableProperty.Create(nameof(DragRatio), typeof(DragRatio), typeof(DraggableView), DragRatio.Full, propertyChanged: (bindable, oldvalue, newvalue) =>
        {
            (bindable as DraggableView)?.DetermindTranslation();
        });

        public DragRatio DragRatio
        {
            get { return (DragRatio)GetValue(DragRatioProperty); }
            set { SetValue(DragRatioProperty, value); }
        }

        /// <summary>
        /// True while a pan or a show or hide animation runs; OnTapped ignores taps while it is
        /// set.
        /// </summary>
        public static readonly BindableProperty IsDraggingProperty = BindableProperty.Create(nameof(IsDragging), typeof(bool), typeof(DraggableView), false);
        public bool IsDragging
        {
            get { return (bool)GetValue(IsDraggingProperty); }
            set { SetValue(IsDraggingProperty, value); }
        }

        /// <summary>
        /// The setter reapplies the main content bounds at the current settled offset.
        /// </summary>
        public bool ViewContentResizeWhenSwiping
        {
            get => _contentResizeWhenSwiping;
            set
            {
                _contentResizeWhenSwiping = value;
                UpdateViewContentBound(_yOffset);
            }
        }

        public Xamarin.Forms.View MainContent
        {
            get { return _content; }
            set
            {
                _content = value;
                UpdateViewContent();

            }
        }

        public Xamarin.Forms.View DragHeader
        {
            get { return _header; }
            set
            {
                _header = value;
                UpdateHeader();
            }
        }

        public Xamarin.Forms.View DragContent
        {
            get { return _body; }
            set
            {
                _body = value;
                UpdateBody();
            }
        }

        public Xamarin.Forms.View DragFooter
        {
            get { return _footer; }
            set
            {
                _footer = value;
                UpdateFooter();
            }
        }

        /// <summary>
        /// Translation limits: 0 puts the sheet's top at the layout's top, and Max is height - (80
        /// - 30) = height - 50, leaving the header visible; Max is 0 when there is no layout.
        /// </summary>
        private double MinTranslationY => 0;
        private double GestureAreaSize => _extenderTopGestureAreaHeight + _headerSize;
        private double MaxTranslationY => (_viewLayout == null) ? 0 : _viewLayout.Height - (GestureAreaSize - _extenderTopGestureAreaHeight);

        public void OnPanUpdated(object sender, PanUpdatedEventArgs e)
        {
            switch (e.StatusType)
            {
                // A new gesture clears the per-gesture totals and gives the frame full bounds
                // before it moves.
                case GestureStatus.Started:
                    IsDragging = true;
                    _totalX = 0;
                    _totalY = 0;
                    _lastRunningY = 0;
                    ResetContentBound();
                    DragStart?.Invoke(sender, EventArgs.Empty);
                    break;
                // Position is the settled offset plus the pan delta, clamped to
                // 0..MaxTranslationY. On 800 units, from 400 a delta of -500 gives 0 and a delta
                // of 400 gives 750. X is forced to 0.
                case GestureStatus.Running:
                    IsDragging = true;
                    var totalX = e.TotalX;
                    var totalY = e.TotalY;

                    //nên đặt như thế này vì chỉ drag theo dục y
                    _totalX = e.TotalX;
                    _totalX = 0;
                    _totalY = e.TotalY;

                    totalX = 0;
                    totalY = _totalY + _yOffset;
                    if (totalY < 0)
                        totalY = 0;
                    else if (totalY > MaxTranslationY)
                        totalY = MaxTranslationY;

                    string.Format("Running : totalX:{0} , totalY:{1}", totalX, totalY);

                    // The frame and chevron follow the finger directly; the touch strip is moved
                    // only on release.
                    _dragContainer.TranslationX = totalX;
                    _dragContainer.TranslationY = totalY;
                    _gestureIcon.TranslationX = totalX;
                    _gestureIcon.TranslationY = totalY;
                    UpdateViewContentBound(totalY);
                    UpdateContentBound(totalY);
                    // The chevron turns to 180 when the latest sample is lower than the previous
                    // one (dragging down), and to 0 otherwise.
                    _gestureIcon.RotationX = e.TotalY > _lastRunningY ? 180 : 0;
                    _lastRunningY = e.TotalY;
                    // Args carry the clamped position, the raw delta and the visible ratio.
                    Dragging?.Invoke(sender, new DragEventArgs(totalX, totalY, _totalX, _totalY, CalculateRatio(totalY)));
                    break;
                // Settles the offset from the frame's actual translation, moves the touch strip
                // and snaps. The snap animation runs asynchronously, so DragEnd reports the
                // release position and its ratio rather than the snapped ones, and IsDragging
                // becomes true again until the snap finishes.
                case GestureStatus.Completed:
                case GestureStatus.Canceled:
                    IsDragging = false;
                    _xOffset = _dragContainer.TranslationX;
                    _yOffset = _dragContainer.TranslationY;

                    _gestureArea.TranslationX = _dragContainer.TranslationX;
                    _gestureArea.TranslationY = _dragContainer.TranslationY;

                    DetermindTranslation();
                    DragEnd?.Invoke(sender, new DragEventArgs(_dragContainer.TranslationX, _dragContainer.TranslationY, _totalX, _totalY, CalculateRatio(_yOffset)));
                    break;
            }
        }

        /// <summary>
        /// Taps only open a hidden sheet while nothing moves: to Half under DragRatio.Half,
        /// otherwise to Full; taps on an open sheet do nothing.
        /// </summary>
        void OnTapped(object sender, EventArgs e)
        {
            if (!IsDragging && _currentPosition == DragPosition.Hide)
            {
                if (DragRatio == DragRatio.Half)
                {
                    ShowHalf();
                }
                else
                {
                    ShowFull();
                }
            }
        }
    }
}
