// Stand-in for the phone's renderer: draws the current page as numbered lines of text and acts
// on those numbers as a finger would.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Cyribex.Controls;
using Cyribex.Maps;
using Cyribex.Models;
using Xamarin.Forms;
using Xfx;

namespace Host
{
    public class TextScreen
    {
        private readonly List<string> _lines = new List<string>();
        private readonly List<(Element Element, ListView List, int Row)> _items = new List<(Element, ListView, int)>();

        public string Title { get; private set; }
        public bool IsBusy { get; private set; }
        public IReadOnlyList<string> Lines => _lines;
        public override string ToString() => string.Join(Environment.NewLine, _lines);

        /// <summary>The page a person sees: the menu when shown, else the top of the detail stack.</summary>
        public static Page CurrentPage(Page page)
        {
            switch (page)
            {
                // Only master-detail and navigation pages are unwrapped. A TabbedPage or
                // CarouselPage comes back as itself, and Render then prints only its title,
                // whereas a phone shows its current child.
                case MasterDetailPage master: return CurrentPage(master.IsPresented ? master.Master : master.Detail);
                case NavigationPage navigation: return CurrentPage(navigation.CurrentPage);
                default: return page;
            }
        }

        public static TextScreen Render(Page page)
        {
            var screen = new TextScreen { Title = page?.Title };
            screen._lines.Add($"== {page?.Title} ==");
            if (page is ContentPage content && content.Content != null)
                screen.Walk(content.Content, null);
            return screen;
        }

        /// <summary>Number of the first element whose line holds the caption, or -1.</summary>
        public int Find(string caption)
        {
            var line = _lines.FirstOrDefault(l => l.StartsWith("[") && l.Contains(caption));
            return line == null ? -1 : int.Parse(line.Substring(1, line.IndexOf(']') - 1), CultureInfo.InvariantCulture);
        }

        /// <summary>Taps element n, or types text into it (entries) or picks the item shown as text (pickers).</summary>
        public string Act(int n, string text)
        {
            if (n < 1 || n > _items.Count)
                return $"pas d'élément {n}";
            var (element, list, row) = _items[n - 1];
            switch (element)
            {
                case InputView input when text != null:
                    // The whole text is set in one step, so TextChanged fires once with the full
                    // value. Typing on a phone changes the text character by character.
                    input.SetValue(InputView.TextProperty, text);
                    return null;
                case Picker picker when text != null:
                    var index = picker.Items.ToList().FindIndex(i => string.Equals(i, text, StringComparison.OrdinalIgnoreCase));
                    if (index < 0)
                        return $"pas de choix \"{text}\"";
                    picker.SelectedIndex = index;
                    return null;
                case Button button:
                    ((IButtonController)button).SendClicked();
                    return null;
                // Every tap recognizer on the view fires at once, including ones that need two
                // taps. On a phone, only those whose NumberOfTapsRequired matches the taps made
                // would fire.
                case View view when view.GestureRecognizers.OfType<TapGestureRecognizer>().Any():
                    foreach (var tap in view.GestureRecognizers.OfType<TapGestureRecognizer>())
                        tap.SendTapped(view);
                    return null;
                case Cell cell:
                    list.NotifyRowTapped(row, cell);
                    return null;
                default:
                    return text == null ? "élément à remplir : " + n + " <texte>" : $"l'élément {n} ne prend pas de texte";
            }
        }

        private int Add(Element element, string line, ListView list = null, int row = -1)
        {
            _items.Add((element, list, row));
            _lines.Add($"[{_items.Count}] {line}");
            return _items.Count;
        }

        private static bool IsTappable(Element e) =>
            e is View v && v.GestureRecognizers.OfType<TapGestureRecognizer>().Any();

        private static IEnumerable<Element> Children(Element e) =>
            ((IElementController)e).LogicalChildren.Where(c => !(c is VisualElement v) || v.IsVisible);

        private static string Text(string text) => (text ?? "").Replace("\n", " / ").Trim();

        /// <summary>The first text inside, else the first image file.</summary>
        private static Element Caption(Element e)
        {
            var all = new[] { e }.Concat(Descendants(e)).ToList();
            return all.FirstOrDefault(x => x is Label l && !string.IsNullOrWhiteSpace(l.Text))
                ?? all.FirstOrDefault(x => x is Image i && i.Source is FileImageSource);
        }

        private static string CaptionText(Element e) =>
            e is Label l ? Text(l.Text) : e is Image i ? ((FileImageSource)i.Source).File : "";

        private static IEnumerable<Element> Descendants(Element e) =>
            Children(e).SelectMany(c => new[] { c }.Concat(Descendants(c)));

        /// <summary>Prints e and what it holds; inside a list row, texts go to rowTexts instead.</summary>
        private void Walk(Element e, List<string> rowTexts, Element skip = null)
        {
            if (e == skip || (e is VisualElement visual && !visual.IsVisible))
                return;
            if (IsTappable(e))
            {
                var caption = Caption(e);
                Add(e, $"tap \"{(caption == null ? "" : CaptionText(caption))}\"");
                if (caption != e)
                    foreach (var child in Children(e))
                        Walk(child, rowTexts, caption);
                return;
            }
            switch (e)
            {
                case Label label:
                    if (!string.IsNullOrWhiteSpace(label.Text))
                    {
                        if (rowTexts != null) rowTexts.Add(Text(label.Text));
                        else _lines.Add($"\"{Text(label.Text)}\"");
                    }
                    return;
                case InputView input:
                    var placeholder = input is Entry entry ? entry.Placeholder : ((Editor)input).Placeholder;
                    Add(e, $"entry \"{placeholder}\": \"{Text(input.Text)}\"");
                    if (input is XfxComboBox combo && combo.ItemsSource != null)
                    {
                        var items = combo.ItemsSource.Cast<object>().Select(i => $"{i}");
                        foreach (var item in combo.SortingAlgorithm?.Invoke(combo.Text, items) ?? items)
                            _lines.Add($"      - {item}");
                    }
                    return;
                case Picker picker:
                    Add(e, $"picker \"{picker.Title}\": \"{(picker.SelectedIndex >= 0 ? picker.Items[picker.SelectedIndex] : "")}\"");
                    foreach (var item in picker.Items)
                        _lines.Add($"      - {item}");
                    return;
                case Button button:
                    Add(e, $"button \"{button.Text}\"");
                    return;
                case ActivityIndicator indicator:
                    if (indicator.IsRunning)
                    {
                        IsBusy = true;
                        _lines.Add("(chargement...)");
                    }
                    return;
                case CustomMap map:
                    if (map.Tracking != null)
                        new TextPushpinManager(map, _lines).AddTracking(map.Tracking);
                    return;
                case AgenceMap map:
                    foreach (var agence in map.Agences ?? Enumerable.Empty<GpsAgence>())
                        _lines.Add($"pin: {agence.nom_site_bam}{(agence.distance == null ? "" : $" {agence.distance:0.0} km")} ({agence.latitude}, {agence.longitude})");
                    return;
                case ListView list:
                    WalkRows(list);
                    return;
            }
            foreach (var child in Children(e))
                Walk(child, rowTexts, skip);
        }

        private void WalkRows(ListView list)
        {
            var cells = list.TemplatedItems.ToList();
            for (var row = 0; row < cells.Count; row++)
            {
                var texts = new List<string>();
                var number = Add(cells[row], "row: ", list, row);
                var index = _lines.Count - 1;
                if (cells[row] is ViewCell cell && cell.View != null)
                    Walk(cell.View, texts);
                _lines[index] = $"[{number}] row: {string.Join(" | ", texts)}";
            }
        }

        /// <summary>Draws a parcel's tracking events as pins, as a platform map renderer would.</summary>
        private class TextPushpinManager : AbstractPushpinManager
        {
            private readonly List<string> _lines;

            public TextPushpinManager(CustomMap formsMap, List<string> lines) : base(formsMap)
            {
                _lines = lines;
            }

            public override void RemoveAllTracking() => _lines.RemoveAll(l => l.StartsWith("pin: "));

            protected override void AddTrackingToMap(Tracking tracking)
            {
                if (!string.IsNullOrEmpty(tracking.latitude) && !string.IsNullOrEmpty(tracking.longitude))
                    _lines.Add(Pin(tracking));
            }

            public override void RemoveTracking(IEnumerable<Tracking> removedTracking)
            {
                foreach (var tracking in removedTracking)
                    _lines.Remove(Pin(tracking));
            }

            private static string Pin(Tracking t) => $"pin: {t.etat} {t.lieu} ({t.latitude}, {t.longitude})";
        }
    }
}
