// Stand-in for the parts of the Android/MAUI platform that the app reaches through MAUI:
// the UI thread, app storage, preferences, the browser, handlers and alerts.
using System.Collections.Concurrent;
using Microsoft.Maui.Animations;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Handlers;

namespace Host;

/// <summary>
/// The UI thread: work posted to it runs on the host's thread, and it counts the app's async
/// handlers still running, so a command ends once the app has settled.
/// </summary>
sealed class UiThread : SynchronizationContext, IDispatcherProvider, IDispatcher
{
    readonly BlockingCollection<Action> _queue = new();
    int _running, _parked;

    public override void Post(SendOrPostCallback d, object? state) => _queue.Add(() => d(state));
    public override void Send(SendOrPostCallback d, object? state) => d(state);
    public override SynchronizationContext CreateCopy() => this;
    public override void OperationStarted() => Interlocked.Increment(ref _running);
    public override void OperationCompleted()
    {
        Interlocked.Decrement(ref _running);
        _queue.Add(() => { });
    }

    /// <summary>
    /// Runs the action, then the work it leaves behind. Handlers that wait on nothing the host
    /// can give (an alert of a page that is no longer shown) are left parked after two idle
    /// seconds.
    /// </summary>
    public void Run(Action action)
    {
        var previous = Current;
        SetSynchronizationContext(this);
        try
        {
            action();
            while (_queue.Count > 0 || _running > _parked)
            {
                if (!_queue.TryTake(out var work, TimeSpan.FromSeconds(2)))
                {
                    _parked = _running;
                    break;
                }
                work();
                _parked = Math.Min(_parked, _running);
            }
        }
        finally { SetSynchronizationContext(previous); }
    }

    public IDispatcher? GetForCurrentThread() => this;
    public bool IsDispatchRequired => false;
    public bool Dispatch(Action action) { action(); return true; }
    public bool DispatchDelayed(TimeSpan delay, Action action)
    {
        Task.Delay(delay).ContinueWith(_ => _queue.Add(action));
        return true;
    }
    public IDispatcherTimer CreateTimer() => throw new NotSupportedException();
}

sealed class AppStorage(string folder) : IFileSystem
{
    public string CacheDirectory => Path.Combine(folder, "cache");
    public string AppDataDirectory => folder;
    public Task<Stream> OpenAppPackageFileAsync(string filename) => Task.FromResult<Stream>(File.OpenRead(filename));
    public Task<bool> AppPackageFileExistsAsync(string filename) => Task.FromResult(File.Exists(filename));
}

sealed class MemoryPreferences : IPreferences
{
    readonly ConcurrentDictionary<(string?, string), object?> _values = new();
    public bool ContainsKey(string key, string? sharedName = null) => _values.ContainsKey((sharedName, key));
    public void Remove(string key, string? sharedName = null) => _values.TryRemove((sharedName, key), out _);
    public void Clear(string? sharedName = null)
    {
        foreach (var key in _values.Keys.Where(k => k.Item1 == sharedName)) _values.TryRemove(key, out _);
    }
    public void Set<T>(string key, T value, string? sharedName = null) => _values[(sharedName, key)] = value;
    public T Get<T>(string key, T defaultValue, string? sharedName = null) =>
        _values.TryGetValue((sharedName, key), out var value) && value is T t ? t : defaultValue;
}

sealed class PrintingLauncher(TextWriter output) : ILauncher
{
    public Task<bool> CanOpenAsync(Uri uri) => Task.FromResult(true);
    public Task<bool> OpenAsync(Uri uri)
    {
        output.WriteLine($"[tarayıcı] {uri}");
        return Task.FromResult(true);
    }
    public Task<bool> OpenAsync(OpenFileRequest request) => Task.FromResult(false);
    public Task<bool> TryOpenAsync(Uri uri) => OpenAsync(uri);
}

/// <summary>
/// The app's services, plus what the platform hands MAUI: the alert backend and the animation
/// clock.
/// </summary>
sealed class PlatformServices(IServiceProvider app, Func<Page, AlertArguments, Task<bool>> alert) : IKeyedServiceProvider
{
    readonly IAnimationManager _animations = new AnimationManager(new Ticker());

    public object? GetService(Type serviceType) =>
        serviceType == typeof(IAnimationManager) ? _animations : app.GetService(serviceType);

    public object? GetKeyedService(Type serviceType, object? serviceKey) =>
        Equals(serviceKey, "Microsoft.Maui.Controls.DisplayAlert") && serviceType == alert.GetType()
            ? alert
            : (app as IKeyedServiceProvider)?.GetKeyedService(serviceType, serviceKey);

    public object GetRequiredKeyedService(Type serviceType, object? serviceKey) =>
        GetKeyedService(serviceType, serviceKey) ?? throw new InvalidOperationException($"{serviceType} yok");
}

sealed class ElementStandIn() : ElementHandler<IElement, object>(new PropertyMapper<IElement, ElementStandIn>())
{
    protected override object CreatePlatformElement() => new();
}

sealed class ViewStandIn() : ViewHandler<IView, object>(new PropertyMapper<IView, ViewStandIn>())
{
    protected override object CreatePlatformView() => new();
}
