// Stand-in for the Android API that the app calls (exact-alarm check and wake lock): the device.
// Only the members the app calls; the screen wake-up is printed, as there is no screen here.
namespace Android.App
{
    public static class Application
    {
        public static Android.Content.Context Context { get; } = new();
    }

    public class AlarmManager
    {
        /// <summary>
        /// This stub always gives true. On Android 12 and later, the real AlarmManager gives false
        /// when the app may not schedule exact alarms.
        /// </summary>
        public bool CanScheduleExactAlarms() => true;
    }
}

namespace Android.Content
{
    public class Context
    {
        public const string PowerService = "power";

        public object? GetSystemService(string name) => name switch
        {
            PowerService => new Android.OS.PowerManager(),
            "alarm" => new Android.App.AlarmManager(),
            _ => null
        };

        public void StartActivity(Intent intent) => Console.WriteLine($"[cihaz] açılan ekran: {intent.Action}");
    }

    public class Intent : IDisposable
    {
        public Intent(string action) => Action = action;
        public string Action { get; }
        public void SetFlags(ActivityFlags flags) { }
        public void Dispose() { }
    }

    [Flags]
    public enum ActivityFlags { NewTask = 0x10000000 }
}

namespace Android.OS
{
    public static class Build
    {
        public static class VERSION
        {
            /// <summary>
            /// This stub fixes the value at S (31), whereas on Android it is the running device's
            /// API level.
            /// </summary>
            public static BuildVersionCodes SdkInt => BuildVersionCodes.S;
        }
    }

    public enum BuildVersionCodes { S = 31 }

    [Flags]
    public enum WakeLockFlags { ScreenBright = 0x0000000a, AcquireCausesWakeup = 0x10000000 }

    public class PowerManager
    {
        public WakeLock NewWakeLock(WakeLockFlags flags, string tag) => new(tag);

        public class WakeLock(string tag)
        {
            public void Acquire(long timeout) => Console.WriteLine($"[cihaz] ekran uyandı: {tag} ({timeout} ms)");
        }
    }
}

namespace Android.Provider
{
    public static class Settings
    {
        public const string ActionRequestScheduleExactAlarm = "android.settings.REQUEST_SCHEDULE_EXACT_ALARM";
    }
}
