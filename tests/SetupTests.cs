/*
 * Drives the settings page through the host. Switching the type picker to "Doktor" lists doctor
 * entries; a new value is saved, then swiped away after confirming. Blank and repeated room values
 * are not stored, a declined delete keeps the row, and confirming the update prompt opens the
 * download address.
 */
using VitalFlow.Models;

namespace Tests;

public class SetupTests
{
    /// <summary>
    /// Reads the values of one type straight from the SQLite file rather than from the page, so
    /// each check covers what was actually stored.
    /// </summary>
    static List<string?> Stored(Session s, string type) =>
        s.Database().Table<AppSetup>().Where(x => x.Type == type).ToList().Select(x => x.Value).ToList();

    [Fact]
    public void Setup_ListsByTypeAddsDeletesAndOpensTheUpdateAddress()
    {
        using var s = new Session();
        s.Tap("⚙");
        Assert.Contains("Vital Takip (Tansiyon/Nabız)", s.Screen);

        s.Do("pick", "Seçiniz", "Doktor");
        Assert.Contains("Dr. Deniz Koç", s.Screen);
        Assert.DoesNotContain("Vital Takip", s.Screen);

        s.Do("type", "Örn: Dr. Can", "Dr. Can Er");
        s.Tap("Sisteme Kaydet");
        Assert.Contains("Dr. Can Er", s.Screen);
        Assert.Contains("Dr. Can Er", Stored(s, "Doktor"));

        s.Do("tap", "⇠ Sil", near: "Dr. Can Er", answers: "Sil");
        Assert.Contains("[uyarı] Silme Onayı: Dr. Can Er kaydı kalıcı olarak silinsin mi?", s.Output.ToString());
        Assert.DoesNotContain("Dr. Can Er", s.Screen);
        Assert.DoesNotContain("Dr. Can Er", Stored(s, "Doktor"));

        s.Tap("Güncelle", "Evet");
        Assert.Contains("[tarayıcı] https://updates.example/downloads/vitalflow.apk", s.Output.ToString());
    }

    [Fact]
    public void Setup_IgnoresBlankAndRepeatedValuesAndKeepsADeclinedDelete()
    {
        using var s = new Session();
        s.Tap("⚙");
        s.Do("pick", "Seçiniz", "Oda");

        // Saving with the field still empty must store nothing, and "101 - Dahiliye" already
        // exists. The expected list below therefore holds only the five seeded rooms, in their
        // stored order.
        s.Tap("Sisteme Kaydet");
        s.Do("type", "Örn: Dr. Can", "101 - Dahiliye");
        s.Tap("Sisteme Kaydet");
        s.Do("tap", "⇠ Sil", near: "202 - Gözlem", answers: "Vazgeç");

        Assert.Equal(["101 - Dahiliye", "102 - Kardiyoloji", "103 - Cerrahi", "201 - Yoğun Bakım", "202 - Gözlem"], Stored(s, "Oda"));
        Assert.Contains("202 - Gözlem", s.Screen);
    }
}
