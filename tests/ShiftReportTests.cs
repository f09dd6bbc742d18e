/*
 * Checks the shift-note page. A new note appears above the seeded welcome note with an HH:mm
 * prefix and is stored. A confirmed swipe delete removes it from screen and database, an empty
 * note is not saved, and a declined delete keeps the note.
 */
using VitalFlow.Models;

namespace Tests;

public class ShiftReportTests
{
    [Fact]
    public void ShiftNotes_AddOnTopAndDeleteAfterConfirming()
    {
        using var s = new Session();
        s.Tap("📝");
        Assert.Contains("VitalFlow sistemine hoş geldiniz! İyi nöbetler!", s.Screen);

        s.Do("type", "Vardiya notunuzu", "101 ilaçları verildi");
        s.Tap("💾");
        Assert.Matches(@"\d\d:\d\d - 101 ilaçları verildi[\s\S]*hoş geldiniz", s.Screen);
        Assert.Equal(2, s.Database().Table<ShiftNote>().Count());

        s.Do("tap", "⇠ Sil", near: "101 ilaçları verildi", answers: "Evet");
        Assert.DoesNotContain("101 ilaçları verildi", s.Screen);
        Assert.Equal(1, s.Database().Table<ShiftNote>().Count());
    }

    [Fact]
    public void ShiftNotes_SkipAnEmptyNoteAndKeepADeclinedDelete()
    {
        using var s = new Session();
        s.Tap("📝");
        s.Tap("💾");
        s.Do("tap", "⇠ Sil", near: "hoş geldiniz", answers: "Hayır");

        Assert.Contains("hoş geldiniz", s.Screen);
        Assert.Equal(1, s.Database().Table<ShiftNote>().Count());
    }
}
