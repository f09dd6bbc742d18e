/*
 * Exposes stored tasks as an observable collection for binding and passes saves and deletes to
 * DatabaseService. The constructor starts a load without awaiting it. SaveTaskCommand saves and
 * then reloads the whole list, DeleteTaskAsync removes the item from the collection directly, and
 * UpdateTaskAsync writes to the database without touching the collection.
 */
using System.Collections.ObjectModel;
using VitalFlow.Models;
using VitalFlow.Services;
using System.Windows.Input;

namespace VitalFlow.ViewModels
{
    public class TaskViewModel : BindableObject
    {
        private readonly DatabaseService _databaseService;
        public ObservableCollection<PatientTask> Tasks { get; set; } = new ObservableCollection<PatientTask>();
        
        public ICommand SaveTaskCommand { get; }

        public TaskViewModel(DatabaseService databaseService)
        {
            _databaseService = databaseService;
            SaveTaskCommand = new Command<PatientTask>(async (task) => await SaveTaskAsync(task));
            LoadTasks();
        }

        /// <summary>
        /// Because this is async void, callers cannot await it and its exceptions are not returned
        /// to them; the collection is cleared only after the query finishes, so the old items stay
        /// visible until then.
        /// </summary>
        public async void LoadTasks()
        {
            var tasks = await _databaseService.GetTasksAsync();
            Tasks.Clear();
            foreach (var task in tasks)
            {
                Tasks.Add(task);
            }
        }

        private async Task SaveTaskAsync(PatientTask task)
        {
            await _databaseService.SaveTaskAsync(task);
            LoadTasks();
        }

        public async Task UpdateTaskAsync(PatientTask task)
        {
            await _databaseService.SaveTaskAsync(task);
        }

        public async Task DeleteTaskAsync(PatientTask task)
        {
            await _databaseService.DeleteTaskAsync(task);
            // Remove matches by reference because PatientTask does not override Equals, so the
            // argument must be the same instance held in Tasks.
            Tasks.Remove(task);
        }
    }
}
