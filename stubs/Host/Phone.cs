// Stand-in for the phone that runs the app: it starts the app as the Android host would and shows
// the page on screen as text. Each widget the user can use gets a number for the commands.
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using Microsoft.Maui.Controls.Internals;
using Plugin.LocalNotification;
using VitalFlow;

namespace Host;

public sealed class Phone
{
    readonly TextReader _input;
    readonly TextWriter _output;
    readonly UiThread _ui = new();
    readonly MauiContext _context;
    Shell _shell = null!;
    readonly List<Action<string>> _targets = new();
    readonly ConditionalWeakTable<object, Dictionary<object, View>> _realised = new();
    List<Page> _stack = new();

    public NotificationCenter Notifications { get; } = new();

    Phone(string dataFolder, TextReader input, TextWriter output)
    {
        _input = input;
        _output = output;
        DispatcherProvider.SetCurrent(_ui);
        SetDefault(typeof(FileSystem), "SetCurrent", new AppStorage(dataFolder));
        SetDefault(typeof(Preferences), "SetDefault", new MemoryPreferences());
        SetDefault(typeof(Launcher), "SetDefault", new PrintingLauncher(output));
        LocalNotificationCenter.Current = Notifications;

        var mauiApp = MauiProgram.CreateMauiApp();
        _context = new MauiContext(new PlatformServices(mauiApp.Services, Alert));
        _ui.Run(() =>
        {
            var app = mauiApp.Services.GetRequiredService<IApplication>();
            Attach(app, new ElementStandIn());
            var window = (Window)app.CreateWindow(null);
            Attach(window, new ElementStandIn());
            _shell = (Shell)window.Page!;
            Attach(_shell, new ViewStandIn());
            _shell.Navigated += (_, _) => OnNavigated();
            ((IShellContentController)_shell.CurrentItem.CurrentItem.CurrentItem).GetOrCreateContent();
            OnNavigated();
        });
    }

    /// <summary>
    /// Starts the app on the given data folder; alerts are answered from the input's next line.
    /// </summary>
    public static Phone Start(string dataFolder, TextReader input, TextWriter output)
    {
        Directory.CreateDirectory(dataFolder);
        return new Phone(dataFolder, input, output);
    }

    /// <summary>
    /// Runs one command: tap N, type N text, pick N item, time N HH:mm, back. False on quit.
    /// </summary>
    public bool Do(string command)
    {
        var parts = command.Trim().Split(' ', 3);
        switch (parts[0])
        {
            case "quit":
                return false;
            case "back":
                _ui.Run(() => _shell.SendBackButtonPressed());
                break;
            case "tap" or "type" or "pick" or "time" when parts.Length > 1 && int.TryParse(parts[1], out var n) && n >= 1 && n <= _targets.Count:
                _ui.Run(() => _targets[n - 1](parts.Length > 2 ? parts[2] : string.Empty));
                break;
            default:
                _output.WriteLine("? komutlar: tap N, type N metin, pick N öğe, time N SS:dd, back, quit");
                break;
        }
        return true;
    }

    /// <summary>
    /// The current page as text, with the numbers that the commands take.
    /// </summary>
    public string Screen()
    {
        _targets.Clear();
        var page = _shell.CurrentPage;
        var text = new StringBuilder();
        _ui.Run(() =>
        {
            AttachAll(page);
            text.AppendLine($"=== {(string.IsNullOrEmpty(page.Title) ? page.GetType().Name : page.Title)} ===");
            foreach (var item in page.ToolbarItems)
                Target(text, 0, item.Text, _ => ((IMenuItemController)item).Activate());
            Show(page, text, 0);
            foreach (var request in Notifications.Pending.ToList())
                Target(text, 0, $"🔔 {request.Title}: {request.Description} ({request.Schedule.NotifyTime:dd.MM.yyyy HH:mm:ss})", _ => Notifications.Tap(request));
        });
        return text.ToString();
    }

    void Show(Element element, StringBuilder text, int depth)
    {
        if (element is VisualElement { IsVisible: false })
            return;
        if (element is View view && view.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault() is { } tap)
            Target(text, depth, "(dokun)", _ => typeof(TapGestureRecognizer)
                .GetMethod("SendTapped", BindingFlags.NonPublic | BindingFlags.Instance)!.Invoke(tap, [view, null]));

        switch (element)
        {
            case Label label:
                Line(text, depth, label.Text);
                return;
            case Button button:
                Target(text, depth, button.Text, _ => button.SendClicked());
                return;
            case ImageButton imageButton:
                Target(text, depth, (imageButton.Source as FontImageSource)?.Glyph ?? "(resim)", _ => ((IButton)imageButton).Clicked());
                return;
            case InputView input:
                Target(text, depth, $"✎ {input.Placeholder}: {input.Text}", value => input.Text = value);
                return;
            case Picker picker:
                Target(text, depth, $"▾ {picker.Title}: {picker.SelectedItem} [{string.Join(" | ", picker.Items)}]", value => picker.SelectedIndex = picker.Items.IndexOf(value));
                return;
            case TimePicker timePicker:
                Target(text, depth, $"🕒 {timePicker.Time:hh\\:mm}", value => timePicker.Time = TimeSpan.Parse(value));
                return;
            case CheckBox checkBox:
                Target(text, depth, checkBox.IsChecked ? "[x]" : "[ ]", _ => checkBox.IsChecked = !checkBox.IsChecked);
                return;
            case ItemsView items:
                ShowItems(items, items.ItemsSource, items.ItemTemplate, items.EmptyView as View, text, depth);
                return;
            case ListView list:
                ShowItems(list, list.ItemsSource, list.ItemTemplate, null, text, depth);
                return;
            case SwipeView swipe:
                foreach (var item in swipe.RightItems.Concat(swipe.LeftItems).OfType<SwipeItem>())
                    Target(text, depth, $"⇠ {item.Text}", _ => ((Microsoft.Maui.ISwipeItem)item).OnInvoked());
                break;
        }
        foreach (var child in ((IVisualTreeElement)element).GetVisualChildren().OfType<Element>())
            Show(child, text, depth + 1);
    }

    /// <summary>
    /// Realises each item from the template once, with the item as its binding context, as the
    /// platform's list does.
    /// </summary>
    void ShowItems(object owner, System.Collections.IEnumerable? source, DataTemplate? template, View? empty, StringBuilder text, int depth)
    {
        var items = source?.Cast<object>().ToList() ?? [];
        if (items.Count == 0 && empty != null)
            Show(empty, text, depth + 1);
        var realised = _realised.GetOrCreateValue(owner);
        foreach (var item in items)
        {
            if (!realised.TryGetValue(item, out var view))
            {
                var content = template?.CreateContent();
                view = content as View ?? (content as ViewCell)?.View ?? new Label { Text = item.ToString() };
                view.BindingContext = item;
                realised[item] = view;
            }
            Line(text, depth + 1, "•");
            Show(view, text, depth + 2);
        }
    }

    void Line(StringBuilder text, int depth, string? line)
    {
        if (!string.IsNullOrEmpty(line))
            text.Append(' ', depth).AppendLine(line);
    }

    void Target(StringBuilder text, int depth, string? label, Action<string> action)
    {
        _targets.Add(action);
        Line(text, depth, $"[{_targets.Count}] {label}");
    }

    Task<bool> Alert(Page page, AlertArguments alert)
    {
        _output.WriteLine($"[uyarı] {alert.Title}: {alert.Message} ({string.Join(" / ", new[] { alert.Accept, alert.Cancel }.Where(b => b != null))})");
        var answer = _input.ReadLine()?.Trim();
        _output.WriteLine($"> {answer}");
        // On a phone, MAUI's DisplayAlert gives true when the user taps the accept button. Here it
        // gives true only when the next input line equals the accept text, ignoring case. A
        // missing line, or an alert with no accept button, gives false.
        return Task.FromResult(alert.Accept != null && string.Equals(answer, alert.Accept, StringComparison.OrdinalIgnoreCase));
    }

    /// <summary>
    /// Pages that left the navigation stack lose their handlers, as they do on the phone; the page
    /// now shown gets its own.
    /// </summary>
    void OnNavigated()
    {
        var stack = _shell.Navigation.NavigationStack.Where(p => p != null).Append(_shell.CurrentPage).ToList();
        foreach (var gone in _stack.Except(stack))
            gone.DisconnectHandlers();
        _stack = stack;
        AttachAll(_shell.CurrentPage);
    }

    void AttachAll(Element root)
    {
        if (root is IView { Handler: null } view)
            Attach(view, new ViewStandIn());
        foreach (var child in ((IVisualTreeElement)root).GetVisualChildren().OfType<Element>())
            AttachAll(child);
    }

    void Attach(IElement element, IElementHandler handler)
    {
        handler.SetMauiContext(_context);
        element.Handler = handler;
    }

    static void SetDefault(Type type, string method, object value) =>
        type.GetMethod(method, BindingFlags.NonPublic | BindingFlags.Static)!.Invoke(null, [value]);
}
