/*
 * Each test starts a Session that holds one seeded task, "Örnek Hasta (Test)", and exercises the
 * task list: the greeting, search, swipe delete, the add form, and bottom-menu navigation. The
 * tests check the visible screen text and the PatientTask table side by side, so the UI and
 * storage have to agree. The greeting test recomputes the expected text from the current hour. The
 * navigation test writes straight to the database and then relies on the home button reloading the
 * list.
 */
using VitalFlow.Models;

namespace Tests;

public class TaskListTests
{
    [Fact]
    public void Start_ShowsGreetingSeededTaskAndDueBanner()
    {
        using var s = new Session();
        int hour = DateTime.Now.Hour;
        // Hour bands: 5–10 Günaydın, 11–16 Tünaydın, 17–21 İyi Akşamlar, anything else İyi
        // Nöbetler; for example hour 4 or 22 gives İyi Nöbetler.
        string greeting = hour >= 5 && hour < 11 ? "Günaydın" : hour >= 11 && hour < 17 ? "Tünaydın" : hour >= 17 && hour < 22 ? "İyi Akşamlar" : "İyi Nöbetler";

        Assert.Contains($"{greeting},", s.Screen);
        Assert.Contains("Örnek Hasta (Test)", s.Screen);
        Assert.Contains("1 görevin vakti yaklaşıyor!", s.Screen);
    }

    [Fact]
    public void Search_FindsByPatientNameOrRoom()
    {
        using var s = new Session();

        // Lowercase "örnek" must still find "Örnek", so the search is expected to ignore case.
        s.Do("type", "Hasta adı veya oda ara", "örnek");
        Assert.Contains("Örnek Hasta (Test)", s.Screen);
        s.Do("type", "Hasta adı veya oda ara", "Kardiyoloji");
        Assert.Contains("Görev bulunamadı.", s.Screen);
        // "101" is not in the patient name, so a match here can only come from the room field.
        s.Do("type", "Hasta adı veya oda ara", "101");
        Assert.Contains("Örnek Hasta (Test)", s.Screen);
    }

    [Fact]
    public void SwipeDelete_RemovesTheTask()
    {
        using var s = new Session();

        s.Do("tap", "⇠ Sil", near: "Örnek Hasta (Test)");

        Assert.DoesNotContain("Örnek Hasta (Test)", s.Screen);
        // The seeded row was the only one, so the table must be empty afterwards.
        Assert.Empty(s.Database().Table<PatientTask>().ToList());
    }

    [Fact]
    public void AddTask_SavesTheFormAndListsItUrgentFirst()
    {
        using var s = new Session();
        s.Tap("+");
        s.Do("type", "Hasta adı", "Ayşe Yılmaz");
        s.Do("pick", "Oda", "102 - Kardiyoloji");
        s.Do("pick", "Doktor", "Dr. Zeynep Şahin");
        s.Do("pick", "Kategori", "Kan Şekeri Ölçümü");
        s.Do("type", "Yapılacak işlem", "Açlık şekeri");
        // Picking 23:59 must be stored as today's date at 23:59, as asserted below.
        s.Do("time", "🕒", "23:59");
        // Ticking the box marks the task urgent, which is expected to set Priority to "Acil" and
        // list it above non-urgent tasks.
        s.Tap("[ ]");
        s.Tap("Görevi Kaydet");

        Assert.Contains("=== MainPage ===", s.Screen);
        Assert.True(s.Screen.IndexOf("Ayşe Yılmaz") < s.Screen.IndexOf("Örnek Hasta (Test)"));
        var task = s.Database().Table<PatientTask>().Single(t => t.PatientName == "Ayşe Yılmaz");
        Assert.Equal(("102 - Kardiyoloji", "Dr. Zeynep Şahin", "Kan Şekeri Ölçümü", "Açlık şekeri"),
            (task.RoomNumber, task.DoctorName, task.Category, task.Description));
        Assert.Equal(DateTime.Today.AddHours(23).AddMinutes(59), task.DueTime);
        Assert.Equal((true, "Acil", "Bekliyor"), (task.IsUrgent, task.Priority, task.Status));
    }

    [Fact]
    public void AddTask_RefusesAnEmptyPatientName()
    {
        using var s = new Session();
        s.Tap("+");
        s.Tap("Görevi Kaydet", "Tamam");

        Assert.Contains("[uyarı] Uyarı: Lütfen hasta adını yazın.", s.Output.ToString());
        Assert.Contains("=== Yeni Görev ===", s.Screen);
        // Only the seeded row remains, proving the empty-name save was refused before any insert.
        Assert.Single(s.Database().Table<PatientTask>().ToList());
    }

    [Fact]
    public void BottomMenu_OpensEachPageAndHomeReloadsTheList()
    {
        using var s = new Session();
        foreach (var (button, title) in new[] { ("🧩", "Hafıza Oyunu"), ("📝", "Vardiya Raporu"), ("+", "Yeni Görev"), ("📊", "Genel Durum Raporu") })
        {
            s.Tap(button);
            Assert.Contains($"=== {title} ===", s.Screen);
        }
        // The row is inserted directly, bypassing the UI, so it can only appear after the home
        // button reloads from the database.
        s.Database().Insert(new PatientTask { PatientName = "Mehmet Demir", Status = "Bekliyor", DueTime = DateTime.Now.AddHours(2) });

        s.Tap("🏠");

        Assert.Contains("=== MainPage ===", s.Screen);
        Assert.Contains("Mehmet Demir", s.Screen);
    }
}
