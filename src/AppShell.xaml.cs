/*
 * Registers five page types as Shell navigation routes and then, from the constructor, starts a
 * permission check. Notification permission is requested first if it isn't already granted; on
 * Android 12 and later the check then moves to the exact-alarm permission. If exact alarms can't
 * be scheduled, an alert explains why and can open the matching system settings screen.
 */
namespace VitalFlow
{
    public partial class AppShell : Shell
    {
        public AppShell()
        {
            InitializeComponent();
            // Each string becomes a route name that Shell navigation can push; the page type is
            // created when that route is navigated to.
            Routing.RegisterRoute("AddTaskPage", typeof(Views.AddTaskPage));
            Routing.RegisterRoute("StatsPage", typeof(Views.StatsPage));
            Routing.RegisterRoute("GamePage", typeof(Views.GamePage));
            Routing.RegisterRoute("ShiftReportPage", typeof(Views.ShiftReportPage));
            Routing.RegisterRoute("TaskDetailPage", typeof(Views.TaskDetailPage));

            // The returned task isn't awaited, so the constructor finishes and the shell is set up
            // while the permission prompts are still pending.
            RequestAllPermissions();
        }

        private async Task RequestAllPermissions()
        {
            // 1. Normal Bildirim İzni
            if (await Permissions.CheckStatusAsync<Permissions.PostNotifications>() != PermissionStatus.Granted)
            {
                await Permissions.RequestAsync<Permissions.PostNotifications>();
            }

            // 2. Android 12+ İÇİN TAM ZAMAN ALARM İZNİ
            if (OperatingSystem.IsAndroidVersionAtLeast(31))
            {
                // This OS-version check lets the call to a method marked as Android 31+ only pass
                // the platform analyzer.
                await CheckExactAlarmPermission();
            }
        }

        [System.Runtime.Versioning.SupportedOSPlatform("android31.0")]
        private async Task CheckExactAlarmPermission()
        {
            // S is API level 31, so older devices return here without touching AlarmManager.
            if (Android.OS.Build.VERSION.SdkInt < Android.OS.BuildVersionCodes.S) return;

            var context = Android.App.Application.Context;
            // "alarm" is the system service name for AlarmManager; the cast yields null if the
            // service can't be obtained.
            var alarmManager = context.GetSystemService("alarm") as Android.App.AlarmManager;

            if (alarmManager == null) return;

            // Android 12+ (API 31+) Exact Alarm Permission check
            if (!alarmManager.CanScheduleExactAlarms())
            {
                // Main Thread'de gösterim ekleyelim
                await MainThread.InvokeOnMainThreadAsync(async () =>
                {
                    // The prompt can be reached from the shell constructor, before Shell.Current is
                    // set, so the shell's own alert is used; it waits until the shell is shown.
                    if (await DisplayAlert("İzin Gerekli", "Bildirimlerin tam zamanında gelmesi için alarm izni vermelisiniz.", "Ayarlara Git", "İptal"))
                    {
                        using (var intent = new Android.Content.Intent(Android.Provider.Settings.ActionRequestScheduleExactAlarm))
                        {
                            // NewTask is needed because the activity is started from the
                            // application context, not from an activity.
                            intent.SetFlags(Android.Content.ActivityFlags.NewTask);
                            context.StartActivity(intent);
                        }
                    }
                });
            }
        }
    }
}
