// Part of the device stand-in: draws the page on screen as text. It walks the shown page (navigation
// bar, tabs, flyout, the page's views, list rows, the dialog on top) and gives each element the user
// can act on a number; the numbers of the last screen are what the commands refer to.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using Xamarin.Forms;

namespace DeviceStandIn
{
    /// <summary>An element of the screen that the user can act on.</summary>
    public sealed class Target
    {
        public int Number { get; internal set; }
        /// <summary>The text the screen shows for it (used to find it by text).</summary>
        public string Text { get; internal set; }
        public object Element { get; internal set; }
        public bool Enabled { get; internal set; } = true;
        internal Action Tap;
        internal Action<string> Type;
        internal Action<string> Pick;
        internal Action<bool> Toggle;
        internal Action<int> Swipe;
    }

    /// <summary>One drawing of the screen.</summary>
    public sealed class Screen
    {
        public string Text { get; internal set; }
        public IReadOnlyList<Target> Targets { get; internal set; }
        public override string ToString() => Text;
    }

    sealed class ScreenWriter
    {
        const int Width = 60;

        readonly Phone _phone;
        readonly StringBuilder _text = new StringBuilder();
        readonly List<Target> _targets = new List<Target>();
        bool _numbering = true;

        public ScreenWriter(Phone phone)
        {
            _phone = phone;
        }

        public Screen Draw(Application app, Dialog dialog, IList<string> notices)
        {
            Rule();
            foreach (var notice in notices)
                Line(0, "(notice) " + notice);
            var root = Phone.VisibleRoot(app);
            if (root == null)
                Line(0, "(nothing on screen)");
            else
            {
                _numbering = dialog == null;
                DrawPage(root, 0, true);
                _numbering = true;
                if (dialog != null)
                    DrawDialog(dialog);
            }
            Rule();
            return new Screen { Text = _text.ToString().TrimEnd('\n'), Targets = _targets.ToList() };
        }

        // ---- the frame of the page ------------------------------------------------------------

        void DrawPage(Page page, int depth, bool top)
        {
            if (page == null)
                return;
            _phone.Attach(page);
            switch (page)
            {
                case NavigationPage nav:
                    DrawNavigationBar(nav, depth);
                    DrawPage(nav.CurrentPage, depth, false);
                    break;
                case TabbedPage tabs:
                    DrawTabs(tabs, depth);
                    DrawPage(tabs.CurrentPage, depth, false);
                    break;
                case FlyoutPage flyout:
                    DrawFlyout(flyout, flyout.Flyout, flyout.Detail, flyout.IsPresented, v => flyout.IsPresented = v, depth);
                    break;
                default:
                    if (top)
                        Line(depth, "== " + (page.Title ?? "") + " ==");
                    if (page.IsBusy)
                        Line(depth, "(busy...)");
                    if (page is ContentPage content)
                        Walk(content.Content, depth);
                    else
                        foreach (var child in page.LogicalChildren)
                            Walk(child, depth);
                    break;
            }
        }

        void DrawNavigationBar(NavigationPage nav, int depth)
        {
            var current = nav.CurrentPage;
            if (current == null)
                return;
            var chain = Phone.CurrentChain(current).ToList();
            var leaf = chain.Last();
            var bar = new StringBuilder();
            if (nav.Navigation.NavigationStack.Count > 1 && NavigationPage.GetHasBackButton(current))
                bar.Append("<- ");
            bar.Append(current.Title ?? leaf.Title ?? "");
            if (!NavigationPage.GetHasNavigationBar(current))
                bar.Append(" (no bar)");
            Line(depth, "== " + bar + " ==");
            var titleView = NavigationPage.GetTitleView(current);
            if (titleView != null)
                Walk(titleView, depth);
            var items = new[] { (Page)nav }.Concat(chain).SelectMany(p => p.ToolbarItems).Where(ToolbarItemVisible).ToList();
            var line = new StringBuilder();
            foreach (var item in items.OrderBy(i => i.Order == ToolbarItemOrder.Secondary ? 1 : 0))
            {
                var text = MenuItemText(item);
                // A secondary toolbar item here is listed on the toolbar line after the primary
                // items and activated by one tap, while Android puts secondary items in an
                // overflow menu that has to be opened first.
                var target = Add(new Target { Element = item, Text = text, Enabled = item.IsEnabled, Tap = () => ((IMenuItemController)item).Activate() });
                line.Append(Tag(target)).Append("<").Append(text).Append(">").Append(item.IsEnabled ? "" : " (disabled)").Append("  ");
            }
            if (line.Length > 0)
                Line(depth, "toolbar: " + line.ToString().TrimEnd());
            foreach (var page in chain)
                if (page.IsBusy)
                    Line(depth, "(busy...)");
            Rule();
        }

        void DrawTabs(TabbedPage tabs, int depth)
        {
            var line = new StringBuilder();
            foreach (var child in tabs.Children)
            {
                var tab = child;
                var target = Add(new Target { Element = tab, Text = tab.Title, Tap = () => tabs.CurrentPage = tab });
                line.Append(Tag(target)).Append(tab == tabs.CurrentPage ? "*" + tab.Title + "*" : tab.Title).Append(" | ");
            }
            Line(depth, "tabs: " + line.ToString().TrimEnd(' ', '|'));
        }

        void DrawFlyout(Page page, Page flyout, Page detail, bool presented, Action<bool> present, int depth)
        {
            var menu = Add(new Target { Element = page, Text = "menu", Tap = () => present(!presented) });
            Line(depth, Tag(menu) + (presented ? "[close menu]" : "[menu]"));
            if (presented)
            {
                Line(depth, "-- menu: " + (flyout?.Title ?? "") + " --");
                DrawPage(flyout, depth + 1, true);
            }
            else
                DrawPage(detail, depth, true);
        }

        void DrawDialog(Dialog dialog)
        {
            Rule();
            Line(0, "+-- " + dialog.Kind + ": " + (dialog.Title ?? ""));
            if (!string.IsNullOrEmpty(dialog.Message))
                foreach (var line in dialog.Message.Replace("\r", "").Split('\n'))
                    Line(0, "| " + line);
            if (dialog.HasInput)
            {
                var input = Add(new Target { Element = dialog, Text = dialog.Placeholder ?? "input", Type = t => dialog.Input = t });
                Line(0, "| " + Tag(input) + "[" + (dialog.Placeholder ?? "") + ": \"" + dialog.Input + "\"]");
            }
            foreach (var button in dialog.Buttons)
            {
                var choose = button.Value;
                var target = Add(new Target { Element = dialog, Text = button.Key, Tap = () => _phone.Answered(dialog, choose) });
                Line(0, "| " + Tag(target) + "< " + button.Key + " >");
            }
            Line(0, "+--");
        }

        // ---- the views -------------------------------------------------------------------------

        void Walk(Element element, int depth)
        {
            if (element == null)
                return;
            try
            {
                WalkElement(element, depth);
            }
            catch (Exception e)
            {
                Line(depth, "(" + element.GetType().Name + " could not be shown: " + e.Message + ")");
            }
        }

        void WalkElement(Element element, int depth)
        {
            if (element is VisualElement visual)
            {
                // As on Android, a hidden view has its renderer too (it only is not drawn).
                _phone.Attach(visual);
                if (!visual.IsVisible)
                    return;
            }
            var view = element as View;
            var swipe = element.GetType().GetMethod("Swipe", new[] { typeof(int) });
            if (swipe != null)
            {
                var target = Add(new Target { Element = element, Text = element.GetType().Name, Swipe = step => swipe.Invoke(element, new object[] { step }) });
                Line(depth, Tag(target) + "<" + element.GetType().Name + ": swipe left/right>");
            }
            var tap = TapTarget(view);
            switch (element)
            {
                case Label label:
                    DrawLabel(label, tap, depth);
                    return;
                case Button button:
                {
                    var target = Add(new Target { Element = button, Text = button.Text, Enabled = button.IsEnabled, Tap = () => ((IButtonController)button).SendClicked() });
                    Line(depth, Tag(target) + "[ " + Clean(button.Text) + " ]" + Disabled(button));
                    return;
                }
                case ImageButton imageButton:
                {
                    var text = ImageText(imageButton.Source);
                    var target = Add(new Target { Element = imageButton, Text = text, Enabled = imageButton.IsEnabled, Tap = () => ((IButtonController)imageButton).SendClicked() });
                    Line(depth, Tag(target) + "[" + text + "]" + Disabled(imageButton));
                    return;
                }
                case Entry entry:
                {
                    var target = Add(new Target
                    {
                        Element = entry, Text = entry.Placeholder ?? entry.Text, Enabled = entry.IsEnabled && !entry.IsReadOnly,
                        Tap = () => Phone.Focus(entry, true),
                        Type = t => { Phone.Focus(entry, true); entry.Text = t; entry.SendCompleted(); Phone.Focus(entry, false); },
                    });
                    var shown = entry.IsPassword ? new string('*', (entry.Text ?? "").Length) : entry.Text;
                    Line(depth, Tag(target) + "[" + (entry.Placeholder ?? "") + ": \"" + Clean(shown) + "\"]" + (entry.IsReadOnly ? " (read-only)" : "") + Disabled(entry) + TapNote(tap));
                    return;
                }
                case Editor editor:
                {
                    var target = Add(new Target
                    {
                        Element = editor, Text = editor.Placeholder ?? editor.Text, Enabled = editor.IsEnabled && !editor.IsReadOnly,
                        Tap = () => Phone.Focus(editor, true),
                        Type = t => { Phone.Focus(editor, true); editor.Text = t.Replace("\\n", "\n"); editor.SendCompleted(); Phone.Focus(editor, false); },
                    });
                    Line(depth, Tag(target) + "[" + (editor.Placeholder ?? "") + ": \"" + Clean(editor.Text) + "\"] (multi-line)" + (editor.IsReadOnly ? " (read-only)" : "") + Disabled(editor));
                    return;
                }
                case SearchBar search:
                {
                    var target = Add(new Target
                    {
                        Element = search, Text = search.Placeholder ?? search.Text, Enabled = search.IsEnabled && !search.IsReadOnly,
                        Type = t => { Phone.Focus(search, true); search.Text = t; search.OnSearchButtonPressed(); Phone.Focus(search, false); },
                    });
                    Line(depth, Tag(target) + "[search " + (search.Placeholder ?? "") + ": \"" + Clean(search.Text) + "\"]" + Disabled(search));
                    return;
                }
                case Picker picker:
                {
                    var items = picker.Items.ToList();
                    var target = Add(new Target
                    {
                        Element = picker, Text = picker.Title, Enabled = picker.IsEnabled,
                        Tap = () => Phone.Focus(picker, true),
                        Pick = v => { var i = Choose(items, v); Phone.Focus(picker, true); picker.SelectedIndex = i; Phone.Focus(picker, false); },
                    });
                    var selected = picker.SelectedIndex >= 0 && picker.SelectedIndex < items.Count ? items[picker.SelectedIndex] : "-";
                    var choices = string.Join(" | ", items.Take(20).Select((t, i) => i + "=" + Clean(t))) + (items.Count > 20 ? " | ...(" + items.Count + ")" : "");
                    Line(depth, Tag(target) + "[pick " + (picker.Title ?? "") + ": " + Clean(selected) + "]" + Disabled(picker) + TapNote(tap));
                    if (items.Count > 0)
                        Line(depth + 2, "(" + choices + ")");
                    return;
                }
                case DatePicker date:
                {
                    var target = Add(new Target
                    {
                        Element = date, Text = "date", Enabled = date.IsEnabled,
                        Tap = () => Phone.Focus(date, true),
                        Pick = v => { var d = ParseDate(v); Phone.Focus(date, true); date.Date = d; Phone.Focus(date, false); },
                    });
                    Line(depth, Tag(target) + "[date: " + date.Date.ToString(string.IsNullOrEmpty(date.Format) ? "d" : date.Format) + "]" + Disabled(date) + TapNote(tap));
                    return;
                }
                case TimePicker time:
                {
                    var target = Add(new Target
                    {
                        Element = time, Text = "time", Enabled = time.IsEnabled,
                        Tap = () => Phone.Focus(time, true),
                        Pick = v => { var t = TimeSpan.Parse(v, CultureInfo.InvariantCulture); Phone.Focus(time, true); time.Time = t; Phone.Focus(time, false); },
                    });
                    Line(depth, Tag(target) + "[time: " + time.Time.ToString(@"hh\:mm") + "]" + Disabled(time) + TapNote(tap));
                    return;
                }
                case Switch toggle:
                {
                    var target = Add(new Target { Element = toggle, Text = "switch", Enabled = toggle.IsEnabled, Toggle = on => toggle.IsToggled = on, Tap = () => toggle.IsToggled = !toggle.IsToggled });
                    Line(depth, Tag(target) + "[switch: " + (toggle.IsToggled ? "on" : "off") + "]" + Disabled(toggle));
                    return;
                }
                case CheckBox check:
                {
                    var target = Add(new Target { Element = check, Text = "check", Enabled = check.IsEnabled, Toggle = on => check.IsChecked = on, Tap = () => check.IsChecked = !check.IsChecked });
                    Line(depth, Tag(target) + (check.IsChecked ? "[x]" : "[ ]") + Disabled(check));
                    return;
                }
                case RadioButton radio:
                {
                    var text = radio.Content is View content ? Summary(content) : Convert.ToString(radio.Content, CultureInfo.CurrentCulture);
                    var target = Add(new Target { Element = radio, Text = text, Enabled = radio.IsEnabled, Tap = () => radio.IsChecked = true, Toggle = on => radio.IsChecked = on });
                    Line(depth, Tag(target) + (radio.IsChecked ? "(o) " : "( ) ") + Clean(text) + Disabled(radio));
                    return;
                }
                case Slider slider:
                {
                    var target = Add(new Target { Element = slider, Text = "slider", Enabled = slider.IsEnabled, Type = t => slider.Value = double.Parse(t, CultureInfo.InvariantCulture) });
                    Line(depth, Tag(target) + "[slider " + slider.Value.ToString(CultureInfo.InvariantCulture) + " (" + slider.Minimum + ".." + slider.Maximum + ")]" + Disabled(slider));
                    return;
                }
                case Stepper stepper:
                {
                    var target = Add(new Target { Element = stepper, Text = "stepper", Enabled = stepper.IsEnabled, Type = t => stepper.Value = double.Parse(t, CultureInfo.InvariantCulture) });
                    Line(depth, Tag(target) + "[stepper " + stepper.Value.ToString(CultureInfo.InvariantCulture) + "]" + Disabled(stepper));
                    return;
                }
                case Image image:
                {
                    var text = ImageText(image.Source, image);
                    Line(depth, Tag(tap) + "[" + text + "]");
                    Named(tap, text);
                    return;
                }
                case ActivityIndicator indicator:
                    if (indicator.IsRunning)
                        Line(depth, "(loading...)");
                    return;
                case ProgressBar progress:
                    Line(depth, "[progress " + (int)Math.Round(progress.Progress * 100) + "%]");
                    return;
                case WebView web:
                    Line(depth, Tag(tap) + "[web page: " + WebText(web.Source) + "]");
                    return;
                case BoxView _:
                    if (tap != null)
                        Line(depth, Tag(tap) + "[box]");
                    return;
                case ListView list:
                    DrawListView(list, depth);
                    return;
                case ItemsView items:
                    DrawItemsView(items, depth);
                    return;
            }

            var children = Children(element).ToList();
            var ownText = OwnText(element);
            if (children.Count == 0)
            {
                if (TryItemsSource(element, depth, tap))
                    return;
                if (ownText == null && typeof(ImageSource).IsAssignableFrom(PropertyOf(element, "Source")?.PropertyType ?? typeof(void)))
                {
                    var text = ImageText(PropertyOf(element, "Source").GetValue(element) as ImageSource, element);
                    Line(depth, Tag(tap) + "[" + text + "]");
                    Named(tap, text);
                    return;
                }
                if (ownText != null || tap != null)
                {
                    Line(depth, Tag(tap) + (ownText != null ? Clean(ownText) : "[" + element.GetType().Name + "]"));
                    Named(tap, ownText);
                }
                return;
            }
            if (tap == null)
            {
                foreach (var child in children)
                    Walk(child, depth);
                return;
            }
            var summary = ownText ?? Summary(element);
            var full = ownText != null ? Clean(ownText) : Summary(element, true);
            Named(tap, summary);
            var off = tap.Enabled ? "" : " (disabled)";
            Nested(depth, Tag(tap) + "> " + Clean(summary) + off, Tag(tap) + "> " + (full.Length > 0 ? full : "(icon)") + off, () =>
            {
                foreach (var child in children)
                    Walk(child, depth + 1);
            });
        }

        /// <summary>
        /// A line with the content under it; when the content has nothing to act on, the one line
        /// with all of the content's text instead.
        /// </summary>
        void Nested(int depth, string line, string compact, Action content)
        {
            var mark = _text.Length;
            var targets = _targets.Count;
            Line(depth, line);
            content();
            if (_targets.Count == targets)
            {
                _text.Length = mark;
                Line(depth, compact);
            }
        }

        void DrawLabel(Label label, Target tap, int depth)
        {
            var text = LabelText(label);
            var spans = new List<string>();
            if (label.FormattedText != null)
                foreach (var span in label.FormattedText.Spans)
                {
                    var spanTaps = span.GestureRecognizers.OfType<TapGestureRecognizer>().ToList();
                    if (spanTaps.Count == 0 || string.IsNullOrEmpty(span.Text))
                        continue;
                    var target = Add(new Target { Element = span, Text = span.Text, Enabled = label.IsEnabled, Tap = () => spanTaps.First().SendTapped(label) });
                    spans.Add(Tag(target) + "<" + Clean(span.Text) + ">");
                }
            if ((string.IsNullOrWhiteSpace(text) || IsIconOnly(text)) && tap == null && spans.Count == 0)
                return;
            Line(depth, Tag(tap) + Clean(text) + (spans.Count > 0 ? "   " + string.Join(" ", spans) : ""));
            Named(tap, text);
        }

        // ---- lists -----------------------------------------------------------------------------

        void DrawListView(ListView list, int depth)
        {
            if (list.HeaderElement != null)
                Walk(list.HeaderElement, depth);
            else if (list.Header is string header)
                Line(depth, Clean(header));
            if (list.IsRefreshing)
                Line(depth, "(refreshing...)");
            var templated = ((ITemplatedItemsView<Cell>)list).TemplatedItems;
            var any = false;
            if (list.IsGroupingEnabled)
            {
                for (var g = 0; g < templated.Count; g++)
                {
                    var headerCell = templated[g];
                    Line(depth, "-- " + Clean(CellText(headerCell) ?? Summary((headerCell as ViewCell)?.View)) + " --");
                    var group = templated.GetGroup(g);
                    for (var r = 0; r < group.Count; r++)
                    {
                        int gi = g, ri = r;
                        var cell = group[r];
                        // Every row gets its cell and CellShown here, while an Android list view
                        // creates cells only for the rows that scroll into view, so code that runs
                        // when a cell appears runs for all rows at once.
                        DrawRow(list, cell, depth, () => list.NotifyRowTapped(gi, ri, cell));
                        any = true;
                    }
                }
            }
            else
            {
                for (var r = 0; r < templated.Count; r++)
                {
                    int ri = r;
                    var cell = templated[r];
                    DrawRow(list, cell, depth, () => list.NotifyRowTapped(ri, cell));
                    any = true;
                }
            }
            if (!any)
                Line(depth, "(no rows)");
            if (list.FooterElement != null)
                Walk(list.FooterElement, depth);
            else if (list.Footer is string footer)
                Line(depth, Clean(footer));
        }

        void DrawRow(ListView list, Cell cell, int depth, Action tapped)
        {
            _phone.CellShown(list, cell);
            var text = CellText(cell) ?? Summary((cell as ViewCell)?.View);
            var selected = list.SelectedItem != null && Equals(list.SelectedItem, cell.BindingContext) ? " (selected)" : "";
            var row = Add(new Target { Element = cell, Text = text, Enabled = list.IsEnabled && cell.IsEnabled, Tap = tapped });
            if (cell is ViewCell viewCell && cell.ContextActions.Count == 0)
            {
                Nested(depth, Tag(row) + "> " + Clean(text) + selected, Tag(row) + "> " + Summary(viewCell.View, true) + selected, () => Walk(viewCell.View, depth + 1));
                return;
            }
            Line(depth, Tag(row) + "> " + Clean(text) + selected);
            switch (cell)
            {
                case SwitchCell switchCell:
                {
                    var target = Add(new Target { Element = switchCell, Text = switchCell.Text, Toggle = on => switchCell.On = on, Tap = () => switchCell.On = !switchCell.On });
                    Line(depth + 1, Tag(target) + "[switch: " + (switchCell.On ? "on" : "off") + "]");
                    break;
                }
                case EntryCell entryCell:
                {
                    var target = Add(new Target { Element = entryCell, Text = entryCell.Label, Type = t => { entryCell.Text = t; entryCell.SendCompleted(); } });
                    Line(depth + 1, Tag(target) + "[" + (entryCell.Placeholder ?? "") + ": \"" + Clean(entryCell.Text) + "\"]");
                    break;
                }
                case ViewCell withActions:
                    Walk(withActions.View, depth + 1);
                    break;
            }
            foreach (var action in cell.ContextActions)
            {
                var item = action;
                var target = Add(new Target { Element = item, Text = MenuItemText(item), Enabled = item.IsEnabled, Tap = () => ((IMenuItemController)item).Activate() });
                Line(depth + 1, Tag(target) + "<" + MenuItemText(item) + ">  (row action)");
            }
        }

        void DrawItemsView(ItemsView items, int depth)
        {
            if (items is StructuredItemsView structured)
                DrawHeaderOrFooter(structured, structured.Header, structured.HeaderTemplate, depth);
            var source = items.ItemsSource?.Cast<object>().ToList() ?? new List<object>();
            var selectable = items as SelectableItemsView;
            if (source.Count == 0)
            {
                if (items.EmptyView is View emptyView)
                    Walk(emptyView, depth);
                else if (items.EmptyView != null)
                {
                    var realized = items.EmptyViewTemplate != null ? _phone.Realize(items, items.EmptyView, items.EmptyViewTemplate) : null;
                    if (realized != null)
                        Walk(realized, depth);
                    else
                        Line(depth, Clean(items.EmptyView.ToString()));
                }
                else
                    Line(depth, "(no items)");
            }
            else if (items is GroupableItemsView groupable && groupable.IsGrouped)
            {
                foreach (var group in source)
                {
                    var header = groupable.GroupHeaderTemplate != null ? _phone.Realize(items, group, groupable.GroupHeaderTemplate) : null;
                    if (header != null)
                        Walk(header, depth);
                    else
                        Line(depth, "-- " + Clean(group?.ToString()) + " --");
                    foreach (var item in (group as IEnumerable)?.Cast<object>() ?? Enumerable.Empty<object>())
                        DrawItem(items, selectable, item, depth);
                }
            }
            else
                foreach (var item in source)
                    DrawItem(items, selectable, item, depth);
            if (items is StructuredItemsView structuredFooter)
                DrawHeaderOrFooter(structuredFooter, structuredFooter.Footer, structuredFooter.FooterTemplate, depth);
        }

        void DrawHeaderOrFooter(ItemsView items, object content, DataTemplate template, int depth)
        {
            if (content is View view)
                Walk(view, depth);
            else if (content != null && template != null)
                Walk(_phone.Realize(items, content, template), depth);
            else if (content != null)
                Line(depth, Clean(content.ToString()));
        }

        void DrawItem(ItemsView items, SelectableItemsView selectable, object item, int depth)
        {
            // Each item's template is realized for all items at every drawing, while a collection
            // view on a device realizes only the items on screen and reuses their views.
            var view = items.ItemTemplate != null ? _phone.Realize(items, item, items.ItemTemplate) : null;
            var text = view != null ? Summary(view) : item?.ToString();
            Target row = null;
            var selected = false;
            if (selectable != null && selectable.SelectionMode != SelectionMode.None)
            {
                selected = selectable.SelectionMode == SelectionMode.Single ? Equals(selectable.SelectedItem, item) : selectable.SelectedItems?.Contains(item) == true;
                row = Add(new Target
                {
                    Element = item, Text = text, Enabled = items.IsEnabled,
                    Tap = () =>
                    {
                        if (selectable.SelectionMode == SelectionMode.Single)
                            selectable.SelectedItem = item;
                        else if (selectable.SelectedItems.Contains(item))
                            selectable.SelectedItems.Remove(item);
                        else
                            selectable.SelectedItems.Add(item);
                    },
                });
            }
            var mark = selected ? " (selected)" : "";
            if (view == null)
            {
                Line(depth, Tag(row) + "> " + Clean(text) + mark);
                return;
            }
            Nested(depth, Tag(row) + "> " + Clean(text) + mark, Tag(row) + "> " + Summary(view, true) + mark, () => Walk(view, depth + 1));
        }

        /// <summary>A view of a package stand-in that shows items through ItemsSource and ItemTemplate.</summary>
        bool TryItemsSource(Element element, int depth, Target tap)
        {
            var type = element.GetType();
            var source = type.GetProperty("ItemsSource")?.GetValue(element) as IEnumerable;
            var template = type.GetProperty("ItemTemplate")?.GetValue(element) as DataTemplate;
            if (source == null || template == null)
                return false;
            if (tap != null)
                Line(depth, Tag(tap) + "> " + type.Name);
            foreach (var item in source)
            {
                var view = _phone.Realize(element, item, template);
                Nested(depth, "> " + Clean(item?.ToString()), "> " + (view != null ? Summary(view, true) : Clean(item?.ToString())), () => Walk(view, depth + 1));
            }
            return true;
        }

        // ---- helpers ---------------------------------------------------------------------------

        static IEnumerable<Element> Children(Element element)
        {
            switch (element)
            {
                case Grid grid:
                    return grid.Children.Select((c, i) => (c, i)).OrderBy(x => Grid.GetRow(x.c)).ThenBy(x => Grid.GetColumn(x.c)).ThenBy(x => x.i).Select(x => (Element)x.c);
                case ScrollView scroll:
                    return new[] { scroll.Content };
                case ContentView content when content.ControlTemplate == null:
                    return new[] { content.Content };
                default:
                    return element.LogicalChildren;
            }
        }

        Target TapTarget(View view)
        {
            if (view == null)
                return null;
            var taps = view.GestureRecognizers.OfType<TapGestureRecognizer>().ToList();
            if (taps.Count == 0)
                return null;
            // A tap recognizer for one tap is preferred; if there are only ones for double taps,
            // the first of them fires on a single tap here, where a device needs the full number
            // of taps.
            var tap = taps.FirstOrDefault(t => t.NumberOfTapsRequired <= 1) ?? taps[0];
            var target = new Target { Element = view, Enabled = view.IsEnabled, Tap = () => tap.SendTapped(view) };
            return Add(target);
        }

        static void Named(Target target, string text)
        {
            if (target != null && target.Text == null)
                target.Text = text;
        }

        Target Add(Target target)
        {
            if (!_numbering)
                return null;
            _targets.Add(target);
            target.Number = _targets.Count;
            return target;
        }

        static string Tag(Target target) => target == null ? "" : "[" + target.Number + "] ";

        static string TapNote(Target tap) => tap == null ? "" : " (tap [" + tap.Number + "])";

        static string Disabled(VisualElement element) => element.IsEnabled ? "" : " (disabled)";

        static bool ToolbarItemVisible(ToolbarItem item)
        {
            var visible = item.GetType().GetProperty("IsVisible", typeof(bool));
            return visible == null || (bool)visible.GetValue(item);
        }

        static string MenuItemText(MenuItem item)
        {
            if (!string.IsNullOrEmpty(item.Text))
                return item.Text;
            var icon = StringProperty(item, "ToolbarIcon") ?? StringProperty(item, "Icon");
            return icon != null ? "icon " + icon : item.IconImageSource != null ? ImageText(item.IconImageSource) : "item";
        }

        static string LabelText(Label label)
            => label.FormattedText != null ? string.Concat(label.FormattedText.Spans.Select(s => s.Text)) : label.Text;

        static string CellText(Cell cell)
        {
            switch (cell)
            {
                case TextCell text:
                    return string.IsNullOrEmpty(text.Detail) ? text.Text : text.Text + " - " + text.Detail;
                case SwitchCell switchCell:
                    return switchCell.Text;
                case EntryCell entryCell:
                    return entryCell.Label;
                default:
                    return null;
            }
        }

        static string OwnText(Element element)
        {
            var text = StringProperty(element, "Text");
            return string.IsNullOrWhiteSpace(text) ? null : text;
        }

        static string StringProperty(object o, string name) => PropertyOf(o, name)?.GetValue(o) as string;

        static PropertyInfo PropertyOf(object o, string name)
        {
            try
            {
                return o.GetType().GetProperty(name, BindingFlags.Public | BindingFlags.Instance);
            }
            catch (AmbiguousMatchException)
            {
                return o.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance).First(p => p.Name == name);
            }
        }

        static string ImageText(ImageSource source, Element owner = null)
        {
            var icon = owner != null ? StringProperty(owner, "Icon") : null;
            if (!string.IsNullOrEmpty(icon))
                return "image " + icon;
            switch (source)
            {
                case FileImageSource file:
                    return "image " + file.File;
                case UriImageSource uri:
                    return "image " + uri.Uri?.Segments.LastOrDefault();
                case FontImageSource font:
                    return "icon";
                case null:
                    return "image";
                default:
                    return "image";
            }
        }

        static string WebText(WebViewSource source)
        {
            switch (source)
            {
                case UrlWebViewSource url:
                    return url.Url;
                case HtmlWebViewSource html:
                    return Clean(System.Text.RegularExpressions.Regex.Replace(html.Html ?? "", "<[^>]*>", " ")).Trim();
                default:
                    return "";
            }
        }

        /// <summary>The texts inside an element, for a row's or a tappable area's one-line summary.</summary>
        internal static string Summary(Element element, bool full = false)
        {
            var parts = new List<string>();
            var icons = new List<string>();
            Collect(element, parts, icons, full ? int.MaxValue : 6);
            var text = string.Join(" | ", parts.Where(p => !string.IsNullOrWhiteSpace(p)).Select(Clean));
            if (text.Length == 0 && icons.Count > 0)
                text = "icon " + string.Join(" ", icons);
            return !full && text.Length > Width ? text.Substring(0, Width - 3) + "..." : text;
        }

        static void Collect(Element element, List<string> parts, List<string> icons, int limit)
        {
            if (element == null || parts.Count > limit)
                return;
            if (element is VisualElement visual && !visual.IsVisible)
                return;
            switch (element)
            {
                case Label label:
                    var labelText = LabelText(label);
                    if (!string.IsNullOrWhiteSpace(labelText) && !IsIconOnly(labelText))
                        parts.Add(labelText);
                    return;
                case Button button:
                    parts.Add(button.Text);
                    return;
                case Entry entry:
                    parts.Add(entry.Text ?? entry.Placeholder);
                    return;
                case Image image:
                    var icon = StringProperty(image, "Icon");
                    if (!string.IsNullOrEmpty(icon))
                        icons.Add(icon);
                    return;
                case ItemsView _:
                case ListView _:
                    return;
            }
            var own = OwnText(element);
            if (own != null)
            {
                parts.Add(own);
                return;
            }
            foreach (var child in Children(element))
                Collect(child, parts, icons, limit);
        }

        /// <summary>A text of icon-font glyphs only (private use area), e.g. a FontAwesome icon label.</summary>
        static bool IsIconOnly(string text) => text.Trim().All(c => c >= '\uE000' && c <= '\uF8FF');

        /// <summary>One line: newlines shown as " / ", icon-font glyphs (private use area) as "*".</summary>
        static string Clean(string text)
        {
            if (string.IsNullOrEmpty(text))
                return "";
            var sb = new StringBuilder(text.Length);
            foreach (var c in text.Replace("\r\n", "\n"))
            {
                if (c == '\n')
                    sb.Append(" / ");
                else if (c >= '\uE000' && c <= '\uF8FF')
                    sb.Append('*');
                else if (!char.IsControl(c))
                    sb.Append(c);
            }
            return sb.ToString().Trim();
        }

        static int Choose(IList<string> items, string value)
        {
            value = value.Trim();
            var exact = items.IndexOf(items.FirstOrDefault(i => string.Equals(i?.Trim(), value, StringComparison.OrdinalIgnoreCase)));
            if (exact >= 0)
                return exact;
            if (int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out var index))
            {
                if (index < -1 || index >= items.Count)
                    throw new ArgumentException("no item " + index + " (0.." + (items.Count - 1) + ")");
                return index;
            }
            var partial = items.Select((t, i) => (t, i)).Where(x => x.t != null && x.t.IndexOf(value, StringComparison.OrdinalIgnoreCase) >= 0).ToList();
            if (partial.Count == 0)
                throw new ArgumentException("no item \"" + value + "\"");
            return partial[0].i;
        }

        static DateTime ParseDate(string value)
        {
            var formats = new[] { "yyyy-MM-dd", "yyyy-M-d", "d/M/yyyy", "dd/MM/yyyy" };
            if (DateTime.TryParseExact(value.Trim(), formats, CultureInfo.InvariantCulture, DateTimeStyles.None, out var date))
                return date;
            if (value.Trim().Equals("today", StringComparison.OrdinalIgnoreCase))
                return DateTime.Today;
            throw new ArgumentException("a date is written yyyy-MM-dd (Gregorian)");
        }

        void Line(int depth, string text)
        {
            _text.Append(' ', 1 + depth * 2).Append(text).Append('\n');
        }

        void Rule() => _text.Append(' ').Append('-', Width).Append('\n');
    }
}
