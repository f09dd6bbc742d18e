/*
 * Lazily opens one SQLite connection, creates the task, setup and note tables, seeds sample rows
 * when the setup table is empty, and then serves reads and writes for each table. Every public
 * method awaits Init first, so whichever call comes first pays the setup cost and later calls
 * reuse the cached connection. Seeding calls SaveShiftNoteAsync and SaveTaskAsync, which enter
 * Init again; those calls return at once because _database is assigned before the first await.
 */
using SQLite;
using VitalFlow.Models;

namespace VitalFlow.Services
{
    public class DatabaseService
    {
        /// <summary>
        /// Null until Init runs; this null check is what keeps the tables from being created and
        /// seeded again.
        /// </summary>
        private SQLiteAsyncConnection? _database;

        private async Task Init()
        {
            if (_database is not null)
                return;

            // In sqlite-net the second argument is storeDateTimeAsTicks, so DateTime columns are
            // stored as tick counts.
            _database = new SQLiteAsyncConnection(GlobalSettings.Config.DatabasePath, true);
            await _database.CreateTableAsync<PatientTask>();
            await _database.CreateTableAsync<AppSetup>();
            await _database.CreateTableAsync<ShiftNote>();
            await SeedDataAsync();
        }

        private async Task SeedDataAsync()
        {
            // Seeding depends only on AppSetup being empty, so if every setup item is deleted, the
            // next service instance to run Init adds the setup values, the welcome note and the
            // sample task again.
            var setupCount = await _database!.Table<AppSetup>().CountAsync();
            if (setupCount == 0)
            {
                var sampleSetups = new List<AppSetup>
                {
                    new AppSetup { Type = "Oda", Value = "101 - Dahiliye" },
                    new AppSetup { Type = "Oda", Value = "102 - Kardiyoloji" },
                    new AppSetup { Type = "Oda", Value = "103 - Cerrahi" },
                    new AppSetup { Type = "Oda", Value = "201 - Yoğun Bakım" },
                    new AppSetup { Type = "Oda", Value = "202 - Gözlem" },
                    new AppSetup { Type = "Doktor", Value = "Dr. Deniz Koç" },
                    new AppSetup { Type = "Doktor", Value = "Dr. Burak Aydın" },
                    new AppSetup { Type = "Doktor", Value = "Dr. Zeynep Şahin" },
                    new AppSetup { Type = "Kategori", Value = "Vital Takip (Tansiyon/Nabız)" },
                    new AppSetup { Type = "Kategori", Value = "Kan Şekeri Ölçümü" },
                    new AppSetup { Type = "Kategori", Value = "İlaç Uygulama (IV/Oral)" }
                };
                await _database.InsertAllAsync(sampleSetups);

                // İlk Nöbet Notu Simülasyonu
                await SaveShiftNoteAsync(new ShiftNote
                {
                    Content = "VitalFlow sistemine hoş geldiniz! İyi nöbetler!",
                    CreatedAt = DateTime.Now
                });

                // Örnek hasta görevi ekleyelim
                var sampleTask = new PatientTask
                {
                    PatientName = "Örnek Hasta (Test)",
                    RoomNumber = "101 - Dahiliye",
                    DoctorName = "Dr. Deniz Koç",
                    Category = "Vital Takip (Tansiyon/Nabız)",
                    Description = "Saat başı tansiyon takibi yapılacak.",
                    DueTime = DateTime.Now.AddMinutes(15),
                    Status = "Bekliyor",
                    Priority = "Normal",
                    IsUrgent = false
                };
                // The sample task's Id is still 0, so SaveTaskAsync inserts it rather than
                // updating.
                await SaveTaskAsync(sampleTask);
            }
        }

        // --- Task CRUD ---
        public async Task<List<PatientTask>> GetTasksAsync()
        {
            await Init();
            // Sorting descending on the bool puts urgent tasks (true) before the rest, and within
            // each group the earliest DueTime comes first.
            return await _database!.Table<PatientTask>()
                .OrderByDescending(x => x.IsUrgent)
                .ThenBy(x => x.DueTime)
                .ToListAsync();
        }

        public async Task<int> SaveTaskAsync(PatientTask task)
        {
            await Init();
            // An Id of 0 means the task was never inserted, because AutoIncrement keys start above
            // zero; sqlite-net's insert writes the new key back into task.Id. The result is the
            // number of rows affected.
            if (task.Id != 0)
            {
                return await _database!.UpdateAsync(task);
            }
            else
            {
                return await _database!.InsertAsync(task);
            }
        }

        public async Task<int> DeleteTaskAsync(PatientTask task)
        {
            await Init();
            // The row is matched by its primary key, so a task with Id 0 matches no row.
            return await _database!.DeleteAsync(task);
        }

        // --- Shift Note CRUD ---
        public async Task<List<ShiftNote>> GetShiftNotesAsync()
        {
            await Init();
            return await _database!.Table<ShiftNote>()
                .OrderByDescending(x => x.CreatedAt)
                .ToListAsync();
        }

        public async Task<int> SaveShiftNoteAsync(ShiftNote note)
        {
            await Init();
            // Notes can only be inserted here; this service has no update path for notes.
            return await _database!.InsertAsync(note);
        }

        public async Task<int> DeleteShiftNoteAsync(ShiftNote note)
        {
            await Init();
            return await _database!.DeleteAsync(note);
        }

        // --- Setup CRUD ---
        public async Task<List<string>> GetSetupItemsAsync(string type)
        {
            await Init();
            var items = await _database!.Table<AppSetup>()
                .Where(x => x.Type == type)
                .ToListAsync();
            // Null values become empty strings, so callers always get non-null strings, and an
            // empty list when the type has no rows.
            return items.Select(x => x.Value ?? string.Empty).ToList();
        }

        public async Task SaveSetupItemAsync(string type, string value)
        {
            // Values that are only whitespace are rejected here, while DeleteSetupItemAsync
            // rejects only null or empty strings.
            if (string.IsNullOrWhiteSpace(type) || string.IsNullOrWhiteSpace(value))
                return;

            await Init();
            // The exact match on both columns keeps the same type and value pair from being stored
            // twice.
            var existing = await _database!.Table<AppSetup>()
                .Where(x => x.Type == type && x.Value == value)
                .FirstOrDefaultAsync();

            if (existing == null)
            {
                await _database!.InsertAsync(new AppSetup { Type = type, Value = value });
            }
        }

        public async Task DeleteSetupItemAsync(string type, string value)
        {
            if (string.IsNullOrEmpty(type) || string.IsNullOrEmpty(value))
                return;

            await Init();
            // Only the first matching row is removed, which is enough while SaveSetupItemAsync
            // keeps each pair unique.
            var item = await _database!.Table<AppSetup>()
                .Where(x => x.Type == type && x.Value == value)
                .FirstOrDefaultAsync();

            if (item != null)
            {
                await _database!.DeleteAsync(item);
            }
        }
    }
}
