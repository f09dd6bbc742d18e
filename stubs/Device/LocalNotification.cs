// Stand-in for the Plugin.LocalNotification package, which the NuGet registry here does not serve.
// It keeps the notifications it is shown, drops them on Cancel, and lets the host tap one.
using Microsoft.Maui.Hosting;
using Plugin.LocalNotification.AndroidOption;
using Plugin.LocalNotification.EventArgs;

namespace Plugin.LocalNotification
{
    public static class LocalNotificationCenter
    {
        /// <summary>
        /// The host gives each start of the app a new centre, as a fresh device would.
        /// </summary>
        public static NotificationCenter Current { get; set; } = new();

        public static MauiAppBuilder UseLocalNotification(this MauiAppBuilder builder) => builder;
    }

    public class NotificationCenter
    {
        public event Action<NotificationActionEventArgs>? NotificationActionTapped;

        /// <summary>
        /// Scheduled notifications that have not been cancelled, in the order they were shown.
        /// </summary>
        public List<NotificationRequest> Pending { get; } = new();

        public Task<bool> Show(NotificationRequest request)
        {
            Pending.RemoveAll(r => r.NotificationId == request.NotificationId);
            Pending.Add(request);
            return Task.FromResult(true);
        }

        public bool Cancel(params int[] notificationIds) =>
            Pending.RemoveAll(r => notificationIds.Contains(r.NotificationId)) > 0;

        public Task<bool> AreNotificationsEnabled() => Task.FromResult(true);

        public Task<bool> RequestNotificationPermission() => Task.FromResult(true);

        /// <summary>
        /// What the user's tap on a notification does on the phone.
        /// </summary>
        public void Tap(NotificationRequest request) =>
            NotificationActionTapped?.Invoke(new NotificationActionEventArgs { IsTapped = true, Request = request });
    }

    public class NotificationRequest
    {
        public int NotificationId { get; set; }
        public string? Title { get; set; }
        public string? Description { get; set; }
        public NotificationRequestSchedule Schedule { get; set; } = new();
        public AndroidOptions Android { get; set; } = new();
    }

    public class NotificationRequestSchedule
    {
        public DateTime? NotifyTime { get; set; }
    }
}

namespace Plugin.LocalNotification.EventArgs
{
    public class NotificationActionEventArgs
    {
        public bool IsTapped { get; set; }
        public NotificationRequest Request { get; set; } = new();
    }
}

namespace Plugin.LocalNotification.AndroidOption
{
    public class AndroidOptions
    {
        public AndroidPriority Priority { get; set; }
        public AndroidVisibilityType VisibilityType { get; set; }
        public long[]? VibrationPattern { get; set; }
    }

    public enum AndroidPriority { Default, High }

    public enum AndroidVisibilityType { Private, Public }
}
