// The phone stand-in: runs the app headlessly on one UI thread, creates and shows the shell's
// current page as a renderer would, prints it as text and takes typed input (type, pick, tap, back).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using Garbetec;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Phone
{
    public sealed class Phone : IDisposable
    {
        private static readonly TimeSpan busyLimit = TimeSpan.FromSeconds(60);

        private readonly UiThread ui = new UiThread();
        private readonly List<PopupPage> shownPopups = new List<PopupPage>();
        private readonly Dictionary<WebView, string> webViewAddresses = new Dictionary<WebView, string>();
        private Page visiblePage;

        public Phone()
        {
            Device.PlatformServices = new PlatformServices(ui);
            Device.Info = new PhoneDeviceInfo();
            DependencyService.Register<ISystemResourcesProvider, SystemResources>();
            DependencyService.Register<IDeserializer, PropertiesStore>();
            ui.Invoke(() =>
            {
                var app = new App();
                ((IPageController)app.MainPage).SendAppearing();
                return app;
            });
            Screen = WaitAndShow();
        }

        /// <summary>The text of the page shown after the last input.</summary>
        public string Screen { get; private set; }

        /// <summary>Carries out one line of input, waits until the app is idle and shows the page.</summary>
        public string Do(string line)
        {
            string error = ui.Invoke(() => Input(line.Trim()));
            if (error != null)
                Console.WriteLine("[phone] " + error);
            return Screen = WaitAndShow();
        }

        public void Dispose() => ui.Stop();

        private string Input(string line)
        {
            var match = Regex.Match(line, @"^(\S+)(?: (\S+))?(?: (.*))?$");
            string verb = match.Groups[1].Value, name = match.Groups[2].Value, text = match.Groups[3].Value;
            var elements = VisibleElements(visiblePage);
            switch (verb)
            {
                case "type":
                    if (!(Find(elements, name) is Entry entry))
                        return "no entry " + name + " on this page";
                    // Text is set straight from the input without checking IsEnabled or
                    // IsReadOnly, so typing reaches entries that a user on a device could not
                    // edit.
                    entry.Text = text;
                    return null;
                case "pick":
                    if (!(Find(elements, name) is Picker picker))
                        return "no picker " + name + " on this page";
                    int index = picker.Items.IndexOf(text);
                    if (index < 0)
                        return "no item " + text + " in " + name;
                    picker.SelectedIndex = index;
                    return null;
                case "tap":
                    name = line.Substring(4).Trim();
                    // Clicked is sent even when the button is disabled, whereas on a device a
                    // disabled Button ignores taps.
                    if (Find(elements, name) is Button button)
                    {
                        ((IButtonController)button).SendClicked();
                        return null;
                    }
                    var toolbarItem = visiblePage.ToolbarItems.FirstOrDefault(item => item.Text == name);
                    if (toolbarItem != null)
                    {
                        ((IMenuItemController)toolbarItem).Activate();
                        return null;
                    }
                    var flyoutItem = FlyoutItems().FirstOrDefault(item => Title(item) == name);
                    if (flyoutItem != null)
                    {
                        ((IShellController)Shell.Current).OnFlyoutItemSelected(flyoutItem);
                        return null;
                    }
                    return "nothing to tap named " + name + " on this page";
                case "back":
                    var backButton = Shell.GetBackButtonBehavior(visiblePage);
                    if (backButton?.Command != null)
                        backButton.Command.Execute(backButton.CommandParameter);
                    else if (Shell.Current.Navigation.NavigationStack.Count > 1)
                        _ = Shell.Current.Navigation.PopAsync();
                    else
                        return "nothing to go back to";
                    return null;
                default:
                    return "unknown input: " + line + " (type NAME TEXT, pick NAME ITEM, tap NAME, back, quit)";
            }
        }

        private string WaitAndShow()
        {
            var deadline = DateTime.UtcNow + busyLimit;
            while (!ui.Invoke(Settle))
            {
                if (DateTime.UtcNow > deadline)
                {
                    Console.WriteLine("[phone] the app is still busy");
                    break;
                }
                Thread.Sleep(5);
            }
            string screen = ui.Invoke(Show);
            Console.Write(screen);
            return screen;
        }

        /// <summary>
        /// Does the renderer's part once: creates and shows the current page, shows popups and
        /// loads web view addresses. True when nothing changed and the app is idle.
        /// </summary>
        private bool Settle()
        {
            // No measure or layout pass ever runs here, unlike on a device, so elements keep their
            // default sizes and bounds.
            bool changed = ShowCurrentPage() | ShowPopups() | LoadWebViews();
            return !changed && ui.IsIdle && PopupNavigation.Instance.PopupStack.Count == 0;
        }

        private bool ShowCurrentPage()
        {
            var section = Shell.Current.CurrentItem?.CurrentItem;
            var content = section?.CurrentItem;
            if (content == null)
                return false;
            Page page = ((IShellContentController)content).GetOrCreateContent();
            page = section.Stack.LastOrDefault(pushed => pushed != null) ?? page;
            if (page == visiblePage)
                return false;
            if (visiblePage != null)
                ((IPageController)visiblePage).SendDisappearing();
            visiblePage = page;
            ((IPageController)page).SendAppearing();
            return true;
        }

        private bool ShowPopups()
        {
            var open = PopupNavigation.Instance.PopupStack.ToList();
            bool changed = false;
            foreach (var popup in shownPopups.Except(open).ToList())
            {
                Console.WriteLine("[popup closed] " + popup.GetType().Name);
                shownPopups.Remove(popup);
                changed = true;
            }
            foreach (var popup in open.Except(shownPopups))
            {
                ((IPageController)popup).SendAppearing();
                Console.WriteLine("[popup open] " + popup.GetType().Name + Describe(popup, " "));
                shownPopups.Add(popup);
                changed = true;
            }
            return changed;
        }

        /// <summary>A web view whose address is set loads it: the payment gateway is the billing stand-in.</summary>
        private bool LoadWebViews()
        {
            bool changed = false;
            foreach (var webView in VisibleElements(visiblePage).Keys.OfType<WebView>())
            {
                string address = (webView.Source as UrlWebViewSource)?.Url;
                if (string.IsNullOrEmpty(address) || (webViewAddresses.TryGetValue(webView, out var loaded) && loaded == address))
                    continue;
                webViewAddresses[webView] = address;
                Console.WriteLine("[web view] load " + address);
                // A device's WebView would fetch the address over the network and raise Navigated
                // once it loads. Here nothing is fetched: Billing.Answer picks the next address,
                // and only Navigating is raised for it.
                string reply = Billing.Answer(address);
                Console.WriteLine("[web view] navigating to " + reply);
                ((IWebViewController)webView).SendNavigating(new WebNavigatingEventArgs(WebNavigationEvent.NewPage, new UrlWebViewSource { Url = reply }, reply));
                changed = true;
            }
            return changed;
        }

        private string Show()
        {
            var shell = Shell.Current;
            var lines = new List<string> { "== " + shell.CurrentState.Location };
            lines.Add(Describe(visiblePage, "\n").TrimStart('\n'));
            if (visiblePage.ToolbarItems.Count > 0)
                lines.Add("toolbar: " + string.Join(" | ", visiblePage.ToolbarItems.Select(item => item.Text)));
            var flyoutItems = FlyoutItems();
            if (flyoutItems.Count > 0)
            {
                var header = ((IShellController)shell).FlyoutHeader;
                lines.Add("flyout: " + Describe(header, " ").Trim() + " || " + string.Join(" | ", flyoutItems.Select(Title)));
            }
            foreach (var popup in PopupNavigation.Instance.PopupStack)
                lines.Add("popup " + popup.GetType().Name + ":" + Describe(popup, " "));
            return string.Join("\n", lines.Where(line => line.Length > 0)) + "\n";
        }

        /// <summary>The flyout's items and menu items, when the current page lets the flyout open.</summary>
        private List<Element> FlyoutItems()
        {
            var shell = Shell.Current;
            var behavior = visiblePage != null && visiblePage.IsSet(Shell.FlyoutBehaviorProperty)
                ? Shell.GetFlyoutBehavior(visiblePage)
                : shell.FlyoutBehavior;
            if (behavior == FlyoutBehavior.Disabled)
                return new List<Element>();
            return ((IShellController)shell).GenerateFlyoutGrouping().SelectMany(group => group).ToList();
        }

        private static string Title(Element item) => (item as BaseShellItem)?.Title ?? (item as MenuItem)?.Text;

        private static string Describe(Element root, string separator)
        {
            var parts = new List<string>();
            foreach (var (element, name) in VisibleElements(root))
            {
                string label = name == null ? "" : " " + name;
                switch (element)
                {
                    case Label text:
                        string shown = text.FormattedText != null ? string.Concat(text.FormattedText.Spans.Select(span => span.Text)) : text.Text;
                        if (!string.IsNullOrWhiteSpace(shown))
                            parts.Add("label" + label + ": " + Flat(shown));
                        break;
                    case Entry entry:
                        string typed = entry.IsPassword ? new string('*', entry.Text?.Length ?? 0) : entry.Text;
                        parts.Add("entry" + label + " [" + entry.Placeholder + "]: " + typed);
                        break;
                    case Picker picker:
                        string selected = picker.SelectedIndex >= 0 && picker.SelectedIndex < picker.Items.Count ? picker.Items[picker.SelectedIndex] : "";
                        parts.Add("picker" + label + " [" + picker.Title + "]: " + string.Join(" | ", picker.Items) + " => " + selected);
                        break;
                    case Button button:
                        parts.Add("button" + label + ": " + Flat(button.Text));
                        break;
                    case WebView webView:
                        parts.Add("web view" + label + ": " + (webView.Source as UrlWebViewSource)?.Url);
                        break;
                    case ActivityIndicator indicator when indicator.IsRunning:
                        parts.Add("activity indicator" + label + " running");
                        break;
                }
            }
            return string.Concat(parts.Select(part => separator + part));
        }

        private static string Flat(string text) => Regex.Replace(text ?? "", @"\s+", " ").Trim();

        private static Element Find(Dictionary<Element, string> elements, string name) => elements.FirstOrDefault(pair => pair.Value == name).Key;

        /// <summary>The visible elements under root, in order, with the x:Name each has in its page.</summary>
        private static Dictionary<Element, string> VisibleElements(Element root)
        {
            var names = new Dictionary<Element, string>();
            var elements = new Dictionary<Element, string>();
            if (root == null)
                return elements;
            foreach (var field in root.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                if (field.GetValue(root) is Element named)
                    names[named] = field.Name;
            void Walk(Element element)
            {
                if (element is VisualElement visual && !visual.IsVisible)
                    return;
                elements[element] = names.TryGetValue(element, out var name) ? name : null;
                foreach (var child in ((IElementController)element).LogicalChildren)
                    Walk(child);
            }
            Walk(root);
            return elements;
        }
    }
}
