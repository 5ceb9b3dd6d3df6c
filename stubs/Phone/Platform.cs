// Stand-in for the phone that hosts the app: the Forms platform services (a main-thread queue that
// the phone runs, timers, the browser) and the platform's haptics, keyboard and file helpers.
using System.Collections.Concurrent;
using System.Reflection;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Zalrinor.Haptics;
using Zalrinor.Helpers;
using Zalrinor.Repositories;

namespace Zalrinor.Phone;

/// <summary>
/// The main thread's queue, run by the phone; it counts the app's async void operations, so the
/// phone knows when the app is idle.
/// </summary>
public class MainThread : SynchronizationContext
{
    private readonly BlockingCollection<Action> _queue = new();
    private int _operations;

    public Thread Thread { get; } = Thread.CurrentThread;

    public override void Post(SendOrPostCallback d, object state) => _queue.Add(() => d(state));

    public override void Send(SendOrPostCallback d, object state) => d(state);

    public override SynchronizationContext CreateCopy() => this;

    public override void OperationStarted() => Interlocked.Increment(ref _operations);

    public override void OperationCompleted() => Interlocked.Decrement(ref _operations);

    /// <summary>
    /// Runs queued work until the queue is empty and no async void operation is outstanding.
    /// </summary>
    public void RunUntilIdle()
    {
        var deadline = DateTime.UtcNow.AddSeconds(30);
        while (true)
        {
            if (_queue.TryTake(out var action, Volatile.Read(ref _operations) > 0 ? 50 : 0))
                action();
            else if (Volatile.Read(ref _operations) == 0)
                return;
            else if (DateTime.UtcNow > deadline)
                throw new TimeoutException("the app did not become idle");
        }
    }
}

public class PlatformServices(MainThread mainThread) : IPlatformServices
{
    public List<Uri> OpenedUris { get; } = new();

    public bool IsInvokeRequired => Thread.CurrentThread != mainThread.Thread;

    /// <summary>
    /// The platform name is fixed as Phone and the theme as Light, whereas a real device reports
    /// its own platform and the system theme.
    /// </summary>
    public string RuntimePlatform => "Phone";

    public OSAppTheme RequestedTheme => OSAppTheme.Light;

    public void BeginInvokeOnMainThread(Action action) => mainThread.Post(_ => action(), null);

    public void StartTimer(TimeSpan interval, Func<bool> callback)
    {
        Timer timer = null;
        timer = new Timer(_ => mainThread.Post(__ => { if (!callback()) timer.Dispose(); }, null), null, interval, interval);
    }

    /// <summary>
    /// This only records and prints the URI, whereas a real platform opens it in the browser.
    /// </summary>
    public void OpenUriAction(Uri uri)
    {
        OpenedUris.Add(uri);
        Console.WriteLine("(the phone opens " + uri + " in its browser)");
    }

    public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

    /// <summary>
    /// Any named size gives 14, and any color name gives Color.Default, whereas a real platform
    /// looks them up.
    /// </summary>
    public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => 14;

    public Color GetNamedColor(string name) => Color.Default;

    /// <summary>
    /// These throw NotSupportedException here, whereas the real platform services implement them.
    /// </summary>
    public Ticker CreateTicker() => throw new NotSupportedException();
    public string GetHash(string input) => throw new NotSupportedException();
    public string GetMD5Hash(string input) => throw new NotSupportedException();
    public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => throw new NotSupportedException();
    public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => throw new NotSupportedException();
    public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException();
    public void QuitApplication() => throw new NotSupportedException();
}

public class SystemResources : ISystemResourcesProvider
{
    public IResourceDictionary GetSystemResources() => new ResourceDictionary();
}

public class Haptics : IHapticService
{
    public static int Vibrations;

    public void Vibrate()
    {
        Vibrations++;
        Console.WriteLine("(the phone vibrates)");
    }
}

public class Keyboard : IKeyboardHelper
{
    public void HideKeyboard() => Console.WriteLine("(the keyboard hides)");
}

public class FileHelper : IFileHelper
{
    public static string DataFolder;

    public string GetLocalFilePath(string filename) => Path.Combine(Directory.CreateDirectory(DataFolder).FullName, filename);
}
