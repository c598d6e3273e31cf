// Stand-in for the platform's screen and touch: the shown page (or popup, or dialog) as text, its
// elements found by name, and what a finger does to them (tap, select, set). Lists show the items
// the platform would realise from their templates; drawings are drawn onto a picture (Draw.cs).
using System.Collections;
using System.Globalization;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using CommunityToolkit.Maui.Views;
using Microsoft.Maui.Controls.Internals;

namespace MauiHost;

public sealed partial class HeadlessApp
{
    // The item views realised for each list, by item.
    readonly ConditionalWeakTable<ItemsView, List<(object Item, View View)>> _items = new();
    // The group header views realised for each grouped list, by group.
    readonly ConditionalWeakTable<ItemsView, List<(object Item, View View)>> _headers = new();

    /// <summary>The element the user sees on top: the open popup, else the current page.</summary>
    Element Root => (Element?)CurrentPopup ?? CurrentPage;

    /// <summary>The shown page (or popup) as text: its elements with their names, text and state.</summary>
    public string Tree() => Ui.Invoke(() =>
    {
        var sb = new StringBuilder();
        var page = CurrentPage;
        sb.AppendLine($"page: {page.GetType().Name} \"{page.Title}\"");
        Print(page, page, Names(page), sb, 1);
        if (CurrentPopup is { } popup)
        {
            sb.AppendLine($"popup: {popup.GetType().Name}");
            Print(popup, popup, Names(popup), sb, 1);
        }
        foreach (var dialog in HostDialogs.Open) sb.AppendLine(dialog.ToString());
        return sb.ToString();
    });

    /// <summary>The element with this name on the shown page or popup: an x:Name, an AutomationId, an automatic
    /// name (Type#n), LIST[i] for a list's i-th item, or the element's text; NAME/Type#n is the n-th control of
    /// that type inside NAME (e.g. inside a list item).</summary>
    public Element Find(string name) => Ui.Invoke(() =>
    {
        var parts = name.Split('/');
        var names = Names(Root);
        var e = names.FirstOrDefault(p => p.Value == parts[0]).Key
            ?? names.FirstOrDefault(p => string.Equals(p.Value, parts[0], StringComparison.OrdinalIgnoreCase)).Key
            ?? Walk(Root).FirstOrDefault(e => Text(e) == parts[0])
            ?? throw new ArgumentException($"no element \"{parts[0]}\" on {Root.GetType().Name}");
        foreach (var part in parts.Skip(1))
            e = LocalNames(e).FirstOrDefault(p => p.Value == part).Key
                ?? Walk(e).FirstOrDefault(x => Text(x) == part)
                ?? throw new ArgumentException($"no element \"{part}\" in {name}");
        return e;
    });

    /// <summary>Automatic names (Type#n) of the controls inside <paramref name="scope"/>.</summary>
    Dictionary<Element, string> LocalNames(Element scope)
    {
        var counts = new Dictionary<string, int>();
        return Walk(scope).Skip(1).Where(IsControl).ToDictionary(e => e, e => AutoName(e, counts));
    }

    /// <summary>Finds all elements of a type on the shown page or popup (list items included).</summary>
    public List<T> FindAll<T>() where T : Element => Ui.Invoke(() => Walk(Root).OfType<T>().ToList());

    /// <summary>The items a list shows (its ItemsSource, groups flattened).</summary>
    public IList<object> Items(string name) => Ui.Invoke(() => Find(name) is ItemsView { ItemsSource: { } s } list ? Flatten(list, s).ToList() : []);

    /// <summary>A tap: a button's click, a tap gesture, a check box or switch toggled, a list item chosen.
    /// <paramref name="at"/> is where on the element a tap gesture lands (e.g. on a drawing; see Draw).</summary>
    public void Tap(string name, Point? at = null) => Run(() =>
    {
        var e = Find(name);
        CheckUsable(e, name);
        _tapAt = at;
        // What is tapped has been drawn on the screen before.
        foreach (var drawing in Walk(e).OfType<GraphicsView>())
            Render(e, drawing);
        if (!TapOn(e) && !TapAncestor(e))
            throw new InvalidOperationException($"\"{name}\" does not respond to a tap");
    });

    Point? _tapAt;

    /// <summary>Chooses item <paramref name="index"/> of a list, picker or carousel (-1: none).</summary>
    public void Select(string name, int index) => Run(() =>
    {
        var e = Find(name);
        CheckUsable(e, name);
        switch (e)
        {
            case Picker p: p.SelectedIndex = index; break;
            case CarouselView c: c.Position = index; break;
            case SelectableItemsView v:
                var item = index < 0 ? null : Flatten(v, v.ItemsSource).ElementAt(index);
                if (v.SelectionMode == SelectionMode.Multiple) { if (item != null) v.SelectedItems.Add(item); else v.SelectedItems.Clear(); }
                else v.SelectedItem = item;
                break;
            default: throw new InvalidOperationException($"\"{name}\" is not a list");
        }
    });

    /// <summary>Types or sets a value: text of an entry, a slider's value, a switch or check box (true/false), a picker's item.</summary>
    public void Set(string name, string value) => Run(() =>
    {
        var e = Find(name);
        CheckUsable(e, name);
        switch (e)
        {
            // Typing here sets the whole text at once and raises Completed straight away, whereas
            // on a device the text changes with each key and Completed comes only when the user
            // presses the keyboard's return key.
            case Entry entry: entry.Text = value; ((IEntryController)entry).SendCompleted(); break;
            // The search is started as soon as the text is set, whereas on a device
            // SearchButtonPressed comes only when the user presses the keyboard's search key.
            case SearchBar search: search.Text = value; ((ISearchBarController)search).OnSearchButtonPressed(); break;
            case InputView input: input.Text = value; break;
            case Slider slider: slider.Value = double.Parse(value, CultureInfo.InvariantCulture); break;
            case Stepper stepper: stepper.Value = double.Parse(value, CultureInfo.InvariantCulture); break;
            case Switch sw: sw.IsToggled = Bool(value); break;
            case CheckBox check: check.IsChecked = Bool(value); break;
            case RadioButton radio: radio.IsChecked = Bool(value); break;
            case Picker picker:
                picker.SelectedIndex = int.TryParse(value, out var i) ? i
                    : Enumerable.Range(0, picker.Items.Count).First(n => picker.Items[n] == value);
                break;
            default:
                var property = new[] { "IsChecked", "IsToggled", "Value", "Text" }
                    .Select(n => e.GetType().GetProperty(n)).FirstOrDefault(p => p is { CanWrite: true })
                    ?? throw new InvalidOperationException($"\"{name}\" takes no value");
                var type = Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType;
                property.SetValue(e, type == typeof(bool) ? Bool(value) : Convert.ChangeType(value, type, CultureInfo.InvariantCulture));
                break;
        }
    });

    static bool Bool(string value) => value.ToLowerInvariant() is "true" or "yes" or "on" or "1";

    void CheckUsable(Element e, string name)
    {
        for (var v = e; v != null && v != Root.Parent; v = v.Parent)
            if (v is VisualElement { IsVisible: false }) throw new InvalidOperationException($"\"{name}\" is not visible");
            else if (v is VisualElement { IsEnabled: false }) throw new InvalidOperationException($"\"{name}\" is disabled");
    }

    bool TapOn(Element e)
    {
        switch (e)
        {
            case Button or ImageButton:
                ((IButtonController)e).SendPressed();
                ((IButtonController)e).SendReleased();
                ((IButtonController)e).SendClicked();
                return true;
            case RadioButton radio: radio.IsChecked = true; return true;
            case CheckBox check: check.IsChecked = !check.IsChecked; return true;
            case Switch sw: sw.IsToggled = !sw.IsToggled; return true;
            case MenuItem menuItem: ((IMenuItemController)menuItem).Activate(); return true;
        }
        if (e is View view && view.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault() is { } tap)
        {
            var at = _tapAt ?? new Point(view.Width / 2, view.Height / 2);
            typeof(TapGestureRecognizer).GetMethod("SendTapped", BindingFlags.Instance | BindingFlags.NonPublic)!
                .Invoke(tap, [view, (Func<IElement?, Point?>)(_ => at)]);
            return true;
        }
        // A list item with nothing to tap inside is chosen, as a tap on it does.
        foreach (var child in Children(e))
            if (Usable(child) && TapOn(child))
                return true;
        if (e.Parent is SelectableItemsView list && list.SelectionMode != SelectionMode.None && e.BindingContext is { } item)
        {
            list.SelectedItem = item;
            return true;
        }
        return false;
    }

    static bool Usable(Element e) => e is not VisualElement { IsVisible: false } and not VisualElement { IsEnabled: false };

    bool TapAncestor(Element e)
    {
        for (var p = e.Parent; p != null && p != Root.Parent; p = p.Parent)
            if (p is View v && v.GestureRecognizers.OfType<TapGestureRecognizer>().Any())
                return TapOn(p);
        return false;
    }

    // ---- walking the screen ----

    IEnumerable<Element> Children(Element e)
    {
        if (e is ItemsView list)
            return Headers(list).Concat(Realise(list)).Select(x => (Element)x.View);
        var children = e is IVisualTreeElement tree ? tree.GetVisualChildren().OfType<Element>() : [];
        // What a swipe reveals is in reach of the finger.
        return e is SwipeView swipe
            ? children.Concat(new[] { swipe.LeftItems, swipe.RightItems, swipe.TopItems, swipe.BottomItems }.SelectMany(i => i).OfType<Element>())
            : children;
    }

    IEnumerable<Element> Walk(Element e)
    {
        yield return e;
        foreach (var c in Children(e))
            foreach (var d in Walk(c))
                yield return d;
    }

    static IEnumerable<object> Flatten(ItemsView list, IEnumerable source) =>
        list is GroupableItemsView { IsGrouped: true }
            ? source.Cast<object>().SelectMany(g => g is IEnumerable items ? items.Cast<object>() : [g])
            : source.Cast<object>();

    /// <summary>What the platform's list does: a view per item from ItemTemplate, bound to the item.</summary>
    /// <summary>A grouped list's group headers: a view per group from GroupHeaderTemplate, bound to the group.</summary>
    List<(object Item, View View)> Headers(ItemsView list)
    {
        var template = (list as GroupableItemsView) is { IsGrouped: true } g ? g.GroupHeaderTemplate : null;
        var groups = template != null && list.ItemsSource is { } source ? source.Cast<object>().ToList() : [];
        var shown = _headers.GetOrCreateValue(list);
        if (shown.Select(x => x.Item).SequenceEqual(groups)) return shown;
        shown.Clear();
        foreach (var group in groups)
        {
            var view = (View)template!.CreateContent();
            view.BindingContext = group;
            view.Parent = list;
            shown.Add((group, view));
        }
        return shown;
    }

    /// <summary>
    /// A view is made for every item at once, unlike the platform's CollectionView, which creates
    /// views only for the items scrolled into view and recycles them as the list scrolls. Here, a
    /// view made for an item is kept for as long as the same item object stays in the source.
    /// </summary>
    List<(object Item, View View)> Realise(ItemsView list)
    {
        var items = list.ItemsSource is { } source ? Flatten(list, source).ToList() : [];
        var shown = _items.GetOrCreateValue(list);
        if (shown.Select(x => x.Item).SequenceEqual(items)) return shown;
        var old = shown.ToList();
        shown.Clear();
        foreach (var item in items)
        {
            var view = old.FirstOrDefault(x => ReferenceEquals(x.Item, item)).View;
            if (view == null)
            {
                var template = list.ItemTemplate is DataTemplateSelector selector ? selector.SelectTemplate(item, list) : list.ItemTemplate;
                view = template?.CreateContent() as View ?? new Label { Text = item?.ToString() };
                view.BindingContext = item;
                view.Parent = list;
            }
            shown.Add((item!, view));
        }
        return shown;
    }

    /// <summary>Names of the root's elements: its fields (x:Name), its name scope, AutomationIds, list items
    /// (LIST[i]) and for the rest of what can be used, Type#n.</summary>
    Dictionary<Element, string> Names(Element root)
    {
        var all = Walk(root).ToList();
        var present = all.ToHashSet();
        var names = new Dictionary<Element, string>();
        for (var t = root.GetType(); t != null && t.Assembly != typeof(Element).Assembly; t = t.BaseType)
            foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                if (f.GetValue(root) is Element e && e != root && present.Contains(e) && !f.Name.Contains('<'))
                    names.TryAdd(e, f.Name);
        if (NameScope.GetNameScope(root) is NameScope scope
            && typeof(NameScope).GetField("_names", BindingFlags.Instance | BindingFlags.NonPublic)?.GetValue(scope) is IDictionary scoped)
            foreach (DictionaryEntry n in scoped)
                if (n.Value is Element e && present.Contains(e))
                    names.TryAdd(e, (string)n.Key);
        foreach (var e in all)
            if (!string.IsNullOrEmpty((e as VisualElement)?.AutomationId))
                names.TryAdd(e, ((VisualElement)e).AutomationId);
        var counts = new Dictionary<string, int>();
        foreach (var e in all)
        {
            if (e is ItemsView list)
            {
                var listName = names.TryGetValue(list, out var n) ? n : names[list] = AutoName(list, counts);
                var i = 0;
                foreach (var (_, view) in Realise(list))
                    names.TryAdd(view, $"{listName}[{i++}]");
                i = 0;
                foreach (var (_, header) in Headers(list))
                    names.TryAdd(header, $"{listName}.group[{i++}]");
            }
            else if (!names.ContainsKey(e) && Usable(e) && IsControl(e) && !InItem(e))
                names[e] = AutoName(e, counts);
        }
        return names;
    }

    static string AutoName(Element e, Dictionary<string, int> counts)
    {
        var type = e.GetType().Name;
        counts[type] = counts.GetValueOrDefault(type) + 1;
        return $"{type}#{counts[type]}";
    }

    static bool InItem(Element e)
    {
        for (var p = e.Parent; p != null; p = p.Parent)
            if (p is ItemsView) return true;
        return false;
    }

    static bool IsUserType(Element e) => e.GetType().Assembly != typeof(Element).Assembly && e is not Popup;

    static bool IsInput(Element e) =>
        e is Button or ImageButton or InputView or Switch or CheckBox or RadioButton or Slider or Stepper or Picker or DatePicker or TimePicker;

    static bool IsControl(Element e) =>
        e is Button or ImageButton or InputView or SearchBar or Switch or CheckBox or RadioButton or Slider or Stepper
            or Picker or DatePicker or TimePicker or ItemsView or GraphicsView
        || (e is View v && v.GestureRecognizers.Count > 0)
        || (e is ContentView && IsUserType(e));

    // ---- printing ----

    void Print(Element root, Element e, Dictionary<Element, string> names, StringBuilder sb, int depth)
    {
        if (e is VisualElement { IsVisible: false }) return;
        var line = Describe(e, names);
        if (line != null && e != root)
        {
            sb.Append(' ', depth * 2).AppendLine(line);
            depth++;
        }
        if (e is ItemsView list)
        {
            var i = 0;
            var headers = Headers(list);
            foreach (var (item, view) in Realise(list))
            {
                foreach (var (_, header) in headers.Where(h => h.Item is IEnumerable g && ReferenceEquals(g.Cast<object>().FirstOrDefault(), item)))
                    sb.Append(' ', depth * 2).AppendLine($"{names.GetValueOrDefault(header)}: {Summary(header, null)}");
                sb.Append(' ', depth * 2).Append($"[{i++}]").Append(Selected(list, item) ? "* " : " ").AppendLine(Summary(view, item));
            }
            return;
        }
        if (e != root && IsUserType(e) && e is ContentView) return;
        foreach (var c in Children(e))
            Print(root, c, names, sb, depth);
    }

    static bool Selected(ItemsView list, object item) =>
        list is SelectableItemsView s && (Equals(s.SelectedItem, item) || (s.SelectedItems?.Contains(item) ?? false));

    string? Describe(Element e, Dictionary<Element, string> names)
    {
        var named = names.TryGetValue(e, out var name);
        var state = State(e);
        if (!named && state == null) return null;
        var sb = new StringBuilder();
        if (named) sb.Append(name).Append(' ');
        if (!named || !name!.StartsWith(e.GetType().Name + "#")) sb.Append('(').Append(e.GetType().Name).Append(") ");
        sb.Append(state);
        if (e is VisualElement { IsEnabled: false }) sb.Append(" [disabled]");
        return sb.ToString().TrimEnd();
    }

    static string? Text(Element e) => e switch
    {
        Label l => l.FormattedText?.ToString() ?? l.Text,
        Button b => b.Text,
        MenuItem m => m.Text,
        InputView i => i.Text,
        _ => null
    };

    static string Quote(string? s) => "\"" + s?.Replace("\n", "\\n") + "\"";

    string? State(Element e) => e switch
    {
        Label l => Quote(Text(l)),
        Button b => Quote(b.Text),
        ImageButton i => $"source={Source(i.Source)}",
        Image i => $"source={Source(i.Source)}",
        Entry or Editor or SearchBar => $"{Quote(Text(e))} placeholder={Quote(((InputView)e).Placeholder)}",
        Switch s => $"toggled={s.IsToggled}",
        CheckBox c => $"checked={c.IsChecked}",
        RadioButton r => $"{Quote(r.Content?.ToString())} checked={r.IsChecked}",
        Slider s => $"value={s.Value.ToString(CultureInfo.InvariantCulture)} ({s.Minimum}..{s.Maximum})",
        Stepper s => $"value={s.Value.ToString(CultureInfo.InvariantCulture)} ({s.Minimum}..{s.Maximum})",
        Picker p => $"{(p.SelectedIndex >= 0 && p.SelectedIndex < p.Items.Count ? Quote(p.Items[p.SelectedIndex]) : "none")} (item {p.SelectedIndex} of {p.Items.Count})",
        ItemsView v => $"{Realise(v).Count} items" + (v is SelectableItemsView s && s.SelectedItem != null ? $", selected [{Realise(v).FindIndex(x => Equals(x.Item, s.SelectedItem))}]" : ""),
        GraphicsView g => "drawing" + (g.Drawable is { } d ? " " + d.GetType().Name : ""),
        ContentView when IsUserType(e) => Summary(e, null),
        View v when v.GestureRecognizers.Count > 0 => "tappable",
        _ => null
    };

    static string Source(ImageSource? s) => s switch
    {
        FileImageSource f => f.File,
        FontImageSource f => "glyph " + f.Glyph,
        null => "none",
        _ => s.GetType().Name
    };

    /// <summary>A custom control or list item in a line: its own properties, then the texts inside.</summary>
    string Summary(Element e, object? item)
    {
        var parts = new List<string>();
        var local = LocalNames(e);
        foreach (var x in Walk(e))
        {
            if (x is VisualElement { IsVisible: false }) continue;
            if (IsUserType(x) && x is ContentView)
                foreach (var f in x.GetType().GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.FlattenHierarchy))
                    if (f.GetValue(null) is BindableProperty bp && !bp.DeclaringType.Assembly.GetName().Name!.StartsWith("Microsoft.Maui")
                        && !Equals(x.GetValue(bp), bp.DefaultValue) && Simple(x.GetValue(bp)) is { } value)
                        parts.Add($"{bp.PropertyName}={value}");
            if (x != e && IsInput(x)) parts.Add($"{local[x]} {State(x)}");
            else if (x != e && Text(x) is { Length: > 0 } t) parts.Add(Quote(t));
            else if (x is BoxView { Color: { } color }) parts.Add("color=" + color.ToArgbHex());
        }
        if (parts.Count == 0 && item != null && item.ToString() != item.GetType().ToString()) parts.Add(Quote(item.ToString()));
        return string.Join(" ", parts.Distinct());
    }

    static string? Simple(object? v) => v switch
    {
        null => null,
        string s => Quote(s),
        bool or Enum => v.ToString(),
        IFormattable f when v.GetType().IsPrimitive || v is decimal => f.ToString(null, CultureInfo.InvariantCulture),
        Color or ImageSource or Microsoft.Maui.Controls.Shapes.Shape => null,
        _ => !v.GetType().IsValueType && v is not IEnumerable && v.GetType().GetMethod("ToString", Type.EmptyTypes)!.DeclaringType != typeof(object) ? Quote(v.ToString()) : null
    };
}
