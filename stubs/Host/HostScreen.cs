/*
 * Stand-in for the device's screen and touch. It does the renderer's part of a page's life (the
 * page on top of the navigation appears, the one it covers disappears) and, after each change
 * (of page, of dialog, a loading that starts or ends, a typed command), shows the open dialog
 * or the current page as text: its title, labels, pictures' names, a running activity as (...),
 * and numbered buttons, tappable views and list items. A typed number taps that entry (or
 * answers the dialog), b goes back as the device's back button does, q quits.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Xamarin.Forms;
using XamarinFormsLibrary;

namespace elbero.Host
{
    public class HostScreen
    {
        readonly HostUserDialogs _dialogs;
        readonly TextWriter _output;
        readonly List<Action> _taps = new List<Action>();
        StringBuilder _text = new StringBuilder();
        Page _shown;
        object _printed;
        string _loading;
        bool _input;
        bool _settling;

        public HostScreen(HostUserDialogs dialogs, TextWriter output)
        {
            _dialogs = dialogs;
            _output = output;
        }

        /// <summary>
        /// The last text shown.
        /// </summary>
        public string Text { get; private set; } = "";

        public bool Quit { get; private set; }

        public Page Current => TcApp.Current?.Navigation?.Current;

        /// <summary>
        /// Runs when the main thread has settled: makes a new top page appear and shows it at
        /// once, then once more when it has settled if its text changed; else shows the open
        /// dialog or page when it changed or after a typed command. False when nothing was shown.
        /// </summary>
        public bool Update()
        {
            if (Quit)
                return false;
            var navigation = Application.Current?.MainPage?.Navigation;
            var top = navigation?.ModalStack.LastOrDefault() ?? navigation?.NavigationStack.LastOrDefault();
            if (top != _shown)
            {
                if (_shown == null)
                    Application.Current.MainPage.SendAppearing();
                else
                {
                    _shown.SendDisappearing();
                    top?.SendAppearing();
                }
                _shown = top;
                _settling = true;
                return Show();
            }

            var showing = (object)_dialogs.Pending ?? Current;
            if (showing != _printed || _input || _dialogs.LoadingTitle != _loading)
                return Show();
            if (!_settling)
                return false;
            _settling = false;
            return Show(onlyIfChanged: true);
        }

        public void Input(string line)
        {
            _input = true;
            line = line.Trim();
            var prompt = _dialogs.Pending;
            if (line == "q")
                Quit = true;
            else if (int.TryParse(line, out var number) && number >= 1)
            {
                if (prompt != null && number <= prompt.Buttons.Count)
                    prompt.Press(number - 1);
                else if (prompt == null && number <= _taps.Count)
                    _taps[number - 1]();
            }
            else if (line == "b" && prompt == null)
            {
                if (Current is Rg.Plugins.Popup.Pages.PopupPage popup)
                    popup.SendBackButtonPressed();
                else
                    Application.Current.MainPage.SendBackButtonPressed();
            }
        }

        bool Show(bool onlyIfChanged = false)
        {
            var showing = (object)_dialogs.Pending ?? Current;
            if (showing == null)
                return false;
            _printed = showing;
            _loading = _dialogs.LoadingTitle;
            _input = false;
            _text = new StringBuilder();
            _taps.Clear();
            if (showing is HostPrompt prompt)
            {
                Line($"== {prompt.Title} ==");
                Line(prompt.Message);
                foreach (var button in prompt.Buttons)
                    Tap(button, null);
            }
            else
            {
                var page = (Page)showing;
                if (!string.IsNullOrEmpty(page.Title))
                    Line($"== {page.Title} ==");
                if (_dialogs.LoadingTitle is string loading)
                    Line($"({loading})");
                Walk(page);
            }
            if (onlyIfChanged && _text.ToString() == Text)
                return false;
            Text = _text.ToString();
            _output.WriteLine();
            _output.Write(Text);
            _output.Write("> ");
            _output.Flush();
            return true;
        }

        void Line(string text)
        {
            if (!string.IsNullOrWhiteSpace(text))
                _text.AppendLine(text.Trim());
        }

        void Tap(string text, Action tap)
        {
            _taps.Add(tap);
            _text.AppendLine($"[{_taps.Count}] {text}");
        }

        void Walk(Element element)
        {
            if (element is VisualElement visual && !visual.IsVisible)
                return;

            var gestures = (element as View)?.GestureRecognizers.OfType<TapGestureRecognizer>().ToList();
            switch (element)
            {
                case Button button:
                    if (button.IsEnabled)
                        Tap(button.Text, button.SendClicked);
                    else
                        Line(button.Text);
                    return;
                case Label label when label.FormattedText != null:
                    Line(label.FormattedText.ToString());
                    foreach (var span in label.FormattedText.Spans)
                        foreach (var gesture in span.GestureRecognizers.OfType<TapGestureRecognizer>())
                            Tap(span.Text, () => gesture.SendTapped(label));
                    return;
                case Label label:
                    Line(label.Text);
                    return;
                case Image image when image.Source is FileImageSource file:
                    Line($"({file.File})");
                    return;
                case ActivityIndicator indicator:
                    Line(indicator.IsRunning ? "(...)" : null);
                    return;
                case ListView list:
                    var cells = ((ITemplatedItemsView<Cell>)list).TemplatedItems;
                    for (var index = 0; index < cells.Count; index++)
                    {
                        var row = index;
                        var cell = cells[row];
                        Tap(TextOf(cell is ViewCell viewCell ? viewCell.View : cell), () => list.NotifyRowTapped(row, cell));
                    }
                    return;
                case View view when gestures.Count > 0:
                    Tap(TextOf(view), () => gestures.ForEach(gesture => gesture.SendTapped(view)));
                    return;
            }

            foreach (var child in ((IElementController)element).LogicalChildren)
                Walk(child);
        }

        /// <summary>
        /// The texts below an element, or the names of its pictures when it has none.
        /// </summary>
        static string TextOf(Element element)
        {
            var texts = new List<string>();
            var pictures = new List<string>();
            void Collect(Element e)
            {
                if (e is VisualElement visual && !visual.IsVisible)
                    return;
                if (e is Label label)
                    texts.Add(label.FormattedText?.ToString() ?? label.Text);
                else if (e is TextCell cell)
                    texts.Add(cell.Text);
                else if (e is Image image && image.Source is FileImageSource file)
                    pictures.Add(file.File);
                foreach (var child in ((IElementController)e).LogicalChildren)
                    Collect(child);
            }
            Collect(element);
            texts.RemoveAll(string.IsNullOrWhiteSpace);
            return texts.Count > 0 ? string.Join(" | ", texts.Select(t => t.Trim())) : $"({string.Join(", ", pictures)})";
        }
    }
}
