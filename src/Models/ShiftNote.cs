/*
 * SQLite row for one free-text shift note with an auto-assigned Id.
 */
using SQLite;

namespace VitalFlow.Models
{
    public class ShiftNote
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        public string? Content { get; set; }
        /// <summary>
        /// No default here; DatabaseService lists notes newest first by this field.
        /// </summary>
        public DateTime CreatedAt { get; set; }
    }
}
