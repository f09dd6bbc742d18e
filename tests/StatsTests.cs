/*
 * Checks the quick reminder on the statistics page. A note with a time becomes an urgent, pending
 * task named "HATIRLATICI" and a scheduled notification, and an empty note is refused, leaving
 * only the seeded task and no notification.
 */
using VitalFlow.Models;

namespace Tests;

public class StatsTests
{
    [Fact]
    public void QuickReminder_BecomesUrgentTaskAndAlarmTomorrowWhenTheTimeHasPassed()
    {
        using var s = new Session();
        s.Tap("📊");
        Assert.Matches(@"Toplam Görev\s+1\s+Kritik / Acil\s+0\s+Tamamlanan\s+0\s+Tamamlanma Oranı: %0", s.Screen);

        s.Do("type", "Unutmaman gereken", "Serum değişimi");
        // 00:00 today has already passed when the test runs, so this reminder must fall due at
        // midnight tomorrow, while 23:59 stays tonight.
        s.Do("time", "🕒", "00:00");
        s.Tap("LİSTEYE EKLE", "Tamam");
        s.Do("type", "Unutmaman gereken", "Vizit");
        s.Do("time", "🕒", "23:59");
        s.Tap("LİSTEYE EKLE", "Tamam");

        Assert.Contains("[uyarı] Başarılı: 00:00 için alarm kuruldu.", s.Output.ToString());
        // The two reminders raise the total from 1 to 3 and the urgent count from 0 to 2; nothing
        // is completed, so the rate stays at %0.
        Assert.Matches(@"Toplam Görev\s+3\s+Kritik / Acil\s+2\s+Tamamlanan\s+0\s+Tamamlanma Oranı: %0", s.Screen);
        var reminders = s.Database().Table<PatientTask>().Where(t => t.PatientName == "HATIRLATICI").ToList();
        var tomorrow = DateTime.Today.AddDays(1);
        var tonight = DateTime.Today.AddHours(23).AddMinutes(59);
        Assert.Equal([("Serum değişimi", tomorrow), ("Vizit", tonight)], reminders.Select(t => (t.Description, t.DueTime)));
        Assert.All(reminders, t => Assert.Equal((true, "Acil", "Bekliyor"), (t.IsUrgent, t.Priority, t.Status)));
        // Notifications are kept in the order they were shown, so their times follow the two
        // tasks: tomorrow midnight first, then tonight.
        Assert.Equal([tomorrow, tonight], s.Phone.Notifications.Pending.Select(n => n.Schedule.NotifyTime));
        Assert.All(s.Phone.Notifications.Pending, n => Assert.Equal("⏰ HATIRLATICI", n.Title));
    }

    [Fact]
    public void QuickReminder_RefusesAnEmptyNote()
    {
        using var s = new Session();
        s.Tap("📊");
        s.Tap("LİSTEYE EKLE", "Tamam");

        Assert.Contains("[uyarı] Uyarı: Lütfen bir not yazın.", s.Output.ToString());
        Assert.Single(s.Database().Table<PatientTask>().ToList());
        Assert.Empty(s.Phone.Notifications.Pending);
    }
}
