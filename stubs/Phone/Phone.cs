// Stand-in for the phone that hosts the app: it starts the app on its platform and shows what the
// phone's screen shows as text, numbering each element that can be tapped or typed into.
using System.Text;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Zalrinor.Constants;
using Zalrinor.Haptics;
using Zalrinor.Helpers;
using Zalrinor.Repositories;

namespace Zalrinor.Phone;

public class Phone
{
    private readonly List<Action<string>> _elements = new();
    private readonly HashSet<object> _appeared = new(ReferenceEqualityComparer.Instance);
    private Page _shown;

    public MainThread MainThread { get; } = new();
    public PlatformServices Platform { get; }
    public App App { get; }

    /// <summary>
    /// Sets up the platform on the calling thread, which becomes the main thread, and starts the app.
    /// </summary>
    public Phone(string apiAddress = null, string dataFolder = null)
    {
        SynchronizationContext.SetSynchronizationContext(MainThread);
        Device.PlatformServices = Platform = new PlatformServices(MainThread);
        DependencyService.Register<ISystemResourcesProvider, SystemResources>();
        DependencyService.Register<IHapticService, Haptics>();
        DependencyService.Register<IKeyboardHelper, Keyboard>();
        DependencyService.Register<IFileHelper, FileHelper>();
        FileHelper.DataFolder = dataFolder ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Zalrinor");
        ApiSettings.BaseAddress = apiAddress ?? ApiSettings.BaseAddress;

        App = new App();
        App.SendStart();
        Settle();
    }

    /// <summary>
    /// The page on the screen: the side menu when it is open, else the current tab's top page.
    /// </summary>
    public Page Shown
    {
        get
        {
            var page = App.MainPage;
            while (true)
            {
                if (page is FlyoutPage flyout) page = flyout.IsPresented ? flyout.Flyout : flyout.Detail;
                else if (page is IPageContainer<Page> container) page = container.CurrentPage;
                else return page;
            }
        }
    }

    /// <summary>
    /// Runs the app until it is idle, with the shown page appeared and the shown rows' ItemAppearing
    /// raised, as a screen does; returns the screen.
    /// </summary>
    public string Settle()
    {
        while (true)
        {
            MainThread.RunUntilIdle();
            if (Shown != _shown)
            {
                _shown?.SendDisappearing();
                _shown = Shown;
                _shown.SendAppearing();
                continue;
            }
            var appeared = _appeared.Count;
            var screen = Screen();
            if (_appeared.Count == appeared) return screen;
        }
    }

    /// <summary>
    /// One command: N taps element N, N text types into it, back, menu, tab N.
    /// </summary>
    public void Command(string line)
    {
        var words = line.Trim().Split(' ', 2);
        var flyout = (FlyoutPage)App.MainPage;
        var tabs = (TabbedPage)flyout.Detail;
        if (words[0] == "back" && flyout.IsPresented) flyout.IsPresented = false;
        else if (words[0] == "back") tabs.CurrentPage.SendBackButtonPressed();
        else if (words[0] == "menu") flyout.IsPresented = true;
        else if (words[0] == "tab") tabs.CurrentPage = tabs.Children[int.Parse(words[1]) - 1];
        else if (int.TryParse(words[0], out var n) && n >= 1 && n <= _elements.Count) _elements[n - 1](words.Length > 1 ? words[1] : null);
        else Console.WriteLine("? N | N text | back | menu | tab N | quit");
    }

    private string Screen()
    {
        _elements.Clear();
        var text = new StringBuilder();
        var flyout = (FlyoutPage)App.MainPage;
        if (!flyout.IsPresented)
        {
            var tabs = (TabbedPage)flyout.Detail;
            text.AppendLine(string.Join(" | ", tabs.Children.Select((t, i) => (t == tabs.CurrentPage ? "*" : "") + "tab " + (i + 1) + ": " + t.Title)));
        }
        var page = Shown;
        text.AppendLine("=== " + page.Title + " " + string.Concat(page.ToolbarItems.Select(t => Number(t.Text, _ => ((IMenuItemController)t).Activate()) + " ")));
        if (page is ContentPage content) Show(content.Content, text, "\n");
        return text.ToString().Replace("\n\n", "\n");
    }

    private string Number(string text, Action<string> action)
    {
        _elements.Add(action);
        return "[" + _elements.Count + ": " + text + "]";
    }

    /// <summary>
    /// Writes the visible elements, a line each; a horizontal stack and a list row on one line.
    /// </summary>
    private void Show(Element element, StringBuilder text, string separator)
    {
        if (element is VisualElement { IsVisible: false }) return;
        switch (element)
        {
            case StackLayout stack:
                var inner = stack.Orientation == StackOrientation.Horizontal ? "  " : "\n";
                foreach (var child in stack.Children) Show(child, text, inner);
                text.Append(separator);
                return;
            case ContentView view:
                Show(view.Content, text, separator);
                return;
            case Label label:
                text.Append(label.Text);
                break;
            case Image image:
                text.Append("(image " + (image.Source as FileImageSource)?.File + ")");
                break;
            case Button button:
                text.Append(Number(button.Text, _ => button.SendClicked()));
                break;
            case Switch toggle:
                text.Append(Number(toggle.IsToggled ? "on" : "off", _ => toggle.IsToggled = !toggle.IsToggled));
                break;
            case Entry entry:
                text.Append(Number(string.IsNullOrEmpty(entry.Text) ? "____" + entry.Placeholder : entry.Text, typed => { Type(entry, typed); entry.SendCompleted(); }));
                break;
            case SearchBar bar:
                text.Append(Number("search: " + bar.Text, typed => { Type(bar, typed); ((ISearchBarController)bar).OnSearchButtonPressed(); }));
                break;
            case ListView list:
                ShowRows(list, text);
                return;
        }
        text.Append(separator);
    }

    private void ShowRows(ListView list, StringBuilder text)
    {
        var rows = ((ITemplatedItemsView<Cell>)list).TemplatedItems;
        for (var i = 0; i < rows.Count; i++)
        {
            var cell = rows[i];
            var index = i;
            text.Append(Number("row", _ => list.NotifyRowTapped(index, cell)) + " ");
            if (cell is TextCell textCell) text.Append(textCell.Text);
            else if (cell is ViewCell viewCell) Show(viewCell.View, text, "");
            text.Append('\n');
            if (_appeared.Add(cell.BindingContext)) list.SendCellAppearing(cell);
        }
    }

    /// <summary>
    /// Types the text a character at a time, as a keyboard does.
    /// </summary>
    private static void Type(InputView input, string typed)
    {
        for (var i = 1; i <= (typed ?? "").Length; i++) input.Text = typed.Substring(0, i);
    }
}
