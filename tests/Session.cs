using System.Text.RegularExpressions;
using Host;
using SQLite;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests;

/// <summary>
/// One start of the app through the host, on a fresh data folder, as a user at the console.
/// </summary>
sealed class Session : IDisposable
{
    readonly Queue<string> _answers = new();
    readonly TextWriter _console = Console.Out;

    public StringWriter Output { get; } = new();
    public string Folder { get; } = Path.Combine(Path.GetTempPath(), "app-test-" + Guid.NewGuid().ToString("N"));
    public Phone Phone { get; }
    public string Screen { get; private set; }

    public Session()
    {
        Console.SetOut(Output);
        Phone = Phone.Start(Folder, new AnswerReader(_answers), Output);
        Screen = Phone.Screen();
    }

    /// <summary>
    /// Runs a command on the widget whose label holds the text (the last one before the line that
    /// holds 'near', if given); each alert it raises takes the next answer.
    /// </summary>
    public void Do(string verb, string label, string? value = null, string? near = null, params string[] answers) =>
        Run($"{verb} {Number(label, near)} {value}", answers);

    public void Run(string command, params string[] answers)
    {
        foreach (var answer in answers) _answers.Enqueue(answer);
        Phone.Do(command);
        Screen = Phone.Screen();
        Assert.Empty(_answers);
    }

    public void Tap(string label, params string[] answers) => Do("tap", label, answers: answers);

    public List<int> Numbers(string label, string? screen = null) =>
        Regex.Matches(screen ?? Screen, @"^\s*\[(\d+)\] (.*)$", RegexOptions.Multiline)
            .Where(m => m.Groups[2].Value.Contains(label)).Select(m => int.Parse(m.Groups[1].Value)).ToList();

    int Number(string label, string? near) =>
        near == null ? Numbers(label)[0] : Numbers(label, Screen[..Screen.IndexOf(near)]).Last();

    public SQLiteConnection Database() => new(Path.Combine(Folder, "VitalFlow.db3"));

    public void Dispose()
    {
        Console.SetOut(_console);
        Directory.Delete(Folder, true);
    }

    sealed class AnswerReader(Queue<string> answers) : TextReader
    {
        public override string? ReadLine() => answers.TryDequeue(out var line) ? line : null;
    }
}
