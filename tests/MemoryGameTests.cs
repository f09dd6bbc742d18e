/*
 * Plays the medicine-matching memory game through the host console until six pairs match. It
 * checks that matched cards stay face up and that mismatched cards turn back. It also checks that
 * the sixth match raises a congratulation alert and deals a new round of face-down cards.
 */
using System.Text.RegularExpressions;

namespace Tests;

public class MemoryGameTests
{
    /// <summary>
    /// Each pair is stored both ways, so "İnsülin" maps to "Diyabet" and "Diyabet" to "İnsülin".
    /// Whichever face turns up, its partner can then be looked up.
    /// </summary>
    static readonly Dictionary<string, string> Partner = new[]
    {
        ("Parasetamol", "Ağrı Kesici"), ("İnsülin", "Diyabet"), ("Heparin", "Kan Sulandırıcı"),
        ("Amoksisilin", "Antibiyotik"), ("Diazepam", "Anksiyete"), ("Lansoprazol", "Mide Koruyucu")
    }.SelectMany(p => new[] { p, (p.Item2, p.Item1) }).ToDictionary();

    /// <summary>
    /// The twelve cards are the page's first widgets; a card turned down shows "?".
    /// </summary>
    static List<string> Faces(Session s) =>
        Regex.Matches(s.Screen, @"^\s*\[\d+\] (.*)$", RegexOptions.Multiline).Take(12).Select(m => m.Groups[1].Value).ToList();

    [Fact]
    public void Game_KeepsPairsTurnsBackMismatchesAndDealsANewRoundAfterSixMatches()
    {
        using var s = new Session();
        s.Tap("🧩");
        Assert.All(Faces(s), face => Assert.Equal("?", face));
        var known = new Dictionary<string, int>();
        int matches = 0;
        bool sawMismatch = false;

        while (matches < 6)
        {
            // The first card is the lowest face-down card not seen yet, or, once every card has
            // been seen, a remembered one. The dictionary "known" maps a seen face to its index
            // and drops both faces when they match.
            int a = Enumerable.Range(0, 12).Where(i => Faces(s)[i] == "?" && !known.ContainsValue(i)).Concat(known.Values).First();
            s.Run($"tap {a + 1}");
            string face = Faces(s)[a];
            // The second card is the remembered partner if its face was seen, otherwise another
            // remembered card, or failing that an unseen face-down card.
            int b = known.TryGetValue(Partner[face], out var partner) ? partner
                : known.Values.Where(i => i != a).Concat(Enumerable.Range(0, 12).Where(i => i != a && Faces(s)[i] == "?")).First();
            known[face] = a;
            // Only the sixth match raises an alert, so only then is "Tamam" queued, since
            // Session.Run asserts that every queued answer is used.
            s.Run($"tap {b + 1}", matches == 5 ? ["Tamam"] : []);

            // A first card back at "?" means a mismatch. After the sixth match the new round also
            // shows "?", hence the matches < 5 guard.
            if (matches < 5 && Faces(s)[a] == "?")
            {
                Assert.Equal("?", Faces(s)[b]);
                sawMismatch = true;
                continue;
            }
            matches++;
            known.Remove(face);
            known.Remove(Partner[face]);
            if (matches < 6)
            {
                Assert.Equal((face, Partner[face]), (Faces(s)[a], Faces(s)[b]));
                Assert.Contains($"Eşleşen: {matches} / 6", s.Screen);
            }
        }

        Assert.True(sawMismatch);
        Assert.Contains("[uyarı] Tebrikler!: Tüm ilaçları doğru eşleştirdiniz. Mola bitti, göreve!", s.Output.ToString());
        Assert.Contains("Eşleşen: 0 / 6", s.Screen);
        Assert.All(Faces(s), f => Assert.Equal("?", f));
    }
}
