/*
 * Each test drives a seeded Session through the task-detail page by tapping and typing on visible
 * labels. Results are then checked in four places: the rendered screen text, the alert and device
 * log in Output, the PatientTask table and the phone's pending notifications. Completing the
 * seeded task is what changes the stored status, schedules an alarm and feeds the stats page, so
 * later assertions depend on the tap order.
 */
using VitalFlow.Models;

namespace Tests;

public class TaskCompletionTests
{
    [Fact]
    public void Complete_StoresValuesWakesScreenSchedulesAlarmAndCountsInStats()
    {
        using var s = new Session();
        s.Do("tap", "(dokun)", near: "Örnek Hasta (Test)");
        s.Do("type", "Örn: 12/8 Tansiyon", "120/80");
        s.Do("type", "Hastanın genel durumu", "Stabil");
        // Tamam follows the save tap in the same call, so the confirmation alert is answered
        // before the screen is checked.
        s.Tap("Görevi Tamamla ve Kaydet", "Tamam");

        Assert.Contains("[uyarı] Başarılı: İşlem kaydedildi.", s.Output.ToString());
        Assert.Contains("[cihaz] ekran uyandı", s.Output.ToString());
        Assert.Contains("=== MainPage ===", s.Screen);
        // The due banner must disappear because the only seeded task is no longer pending once
        // completed.
        Assert.DoesNotContain("vakti yaklaşıyor", s.Screen);
        var task = s.Database().Table<PatientTask>().Single();
        Assert.Equal(("120/80", "Stabil", "Tamamlandı"), (task.MedicalValue, task.Note, task.Status));
        Assert.NotNull(task.CompletedTime);
        var alarm = Assert.Single(s.Phone.Notifications.Pending);
        // The alarm is expected within a five-to-ten-second window after completion, which
        // tolerates test timing jitter.
        Assert.InRange(alarm.Schedule.NotifyTime!.Value, DateTime.Now.AddSeconds(5), DateTime.Now.AddSeconds(10));

        s.Tap("📊");
        // One completed task out of one gives 1/1, shown as %100.
        Assert.Matches(@"Tamamlanan\s+1\s+Tamamlanma Oranı: %100", s.Screen);
    }

    [Fact]
    public void Cancel_GoesBackWithoutSaving()
    {
        using var s = new Session();
        s.Do("tap", "(dokun)", near: "Örnek Hasta (Test)");
        s.Do("type", "Örn: 12/8 Tansiyon", "120/80");
        s.Tap("Vazgeç");

        Assert.Contains("=== MainPage ===", s.Screen);
        var task = s.Database().Table<PatientTask>().Single();
        // Cancel must leave MedicalValue null even though "120/80" was typed.
        Assert.Equal((null, "Bekliyor"), (task.MedicalValue, task.Status));
        Assert.Empty(s.Phone.Notifications.Pending);
    }

    [Fact]
    public void TappingANotification_ShowsTheAlarmAlertsAndCancelsIt()
    {
        using var s = new Session();
        s.Do("tap", "(dokun)", near: "Örnek Hasta (Test)");
        // Completes without entering values, only to schedule the alarm that the notification tap
        // below needs.
        s.Tap("Görevi Tamamla ve Kaydet", "Tamam");
        s.Tap("📊");

        // The notification tap raises two alerts in sequence, each dismissed by its own button.
        s.Tap("🔔 Görev Zamanı!", "ANLADIM, SUSTUR", "ALARMI DURDUR");

        Assert.Contains("[uyarı] ⏰ ALARM BİLGİSİ: Örnek Hasta (Test) kontrolü. (ANLADIM, SUSTUR)", s.Output.ToString());
        Assert.Contains("[uyarı] ⏰ ALARM ÇALIYOR!: Not: Örnek Hasta (Test) kontrolü.", s.Output.ToString());
        Assert.Empty(s.Phone.Notifications.Pending);
    }
}
