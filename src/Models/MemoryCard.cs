/*
 * Plain card record with no SQLite attributes, holding text content, a grouping id and two state
 * flags.
 */
namespace VitalFlow.Models
{
    public class MemoryCard
    {
        public int Id { get; set; }
        public string? Content { get; set; }
        public string? MatchGroupId { get; set; }
        public bool IsFlipped { get; set; }
        public bool IsMatched { get; set; }
    }
}
