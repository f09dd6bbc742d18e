/*
 * SQLite row for one patient care task; Id is assigned by the database when the row is inserted.
 */
using SQLite;

namespace VitalFlow.Models
{
    public class PatientTask
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        public string? PatientName { get; set; }
        public string? RoomNumber { get; set; }
        public string? DoctorName { get; set; }
        public string? Category { get; set; }
        public string? Description { get; set; }
        public string? MedicalValue { get; set; } // Örn: Tansiyon (120/80), İlaç dozu (500mg) vb.
        public string? Note { get; set; }
        public string? Priority { get; set; } // "Normal", "Acil"
        public string? Status { get; set; } // "Bekliyor", "Tamamlandı"
        /// <summary>
        /// CreatedAt and DueTime take the local time when the object is built, so a task saved
        /// without setting DueTime is due at once.
        /// </summary>
        public DateTime CreatedAt { get; set; } = DateTime.Now;
        public DateTime DueTime { get; set; } = DateTime.Now;
        public DateTime? CompletedTime { get; set; }
        public bool IsAutoRepeating { get; set; }
        public int RepeatIntervalHours { get; set; } // Örn: 4 saatte bir
        /// <summary>
        /// Kept apart from the Priority string; DatabaseService lists tasks with this flag set
        /// first.
        /// </summary>
        public bool IsUrgent { get; set; }
    }
}
