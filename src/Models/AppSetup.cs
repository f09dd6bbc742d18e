/*
 * Stores one SQLite row per selectable option, grouped by its Type string.
 */
using SQLite;

namespace VitalFlow.Models
{
    public class AppSetup
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        public string? Type { get; set; } // "Oda", "Doktor", "Kategori"
        public string? Value { get; set; }
    }
}
