/*
 * Drives a patient task list screen. Each time the page appears, it loads all tasks from the
 * database service into an in-memory cache, then copies the entries matching the search text into
 * the bound Tasks collection. Every refilter recounts tasks due soon and shows or hides an alert.
 * Swipe-delete removes a task from the database, the visible list and the cache. Other handlers
 * open the setup, detail, stats, game and report pages.
 */
using System.Collections.ObjectModel;
using VitalFlow.Models;
using VitalFlow.Services;
using VitalFlow.Views;

namespace VitalFlow
{
    public partial class MainPage : ContentPage
    {
        public ObservableCollection<PatientTask> Tasks { get; set; } = new ObservableCollection<PatientTask>();
        private readonly DatabaseService _databaseService;
        /// <summary>
        /// Holds the full, unfiltered result of the last load, so each search filters this list
        /// instead of querying the database again.
        /// </summary>
        private List<PatientTask> _allTasksCache = new List<PatientTask>();

        public MainPage(DatabaseService databaseService)
        {
            InitializeComponent();
            _databaseService = databaseService;
            BindingContext = this;

            UpdateGreeting();
        }

        private async Task LoadTasks()
        {
            var dbTasks = await _databaseService.GetTasksAsync();
            _allTasksCache = dbTasks.ToList();
            // Reapplies the current search text so that a reload keeps the user's filter; a null
            // search bar is treated as an empty search, which shows all tasks.
            FilterAndRefreshList(TaskSearchBar?.Text);
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            await LoadTasks();
        }

        public void OnSearchTextChanged(object sender, TextChangedEventArgs e)
        {
            FilterAndRefreshList(e.NewTextValue);
        }

        private void FilterAndRefreshList(string searchText)
        {
            string cleanSearch = searchText ?? string.Empty;

            // The patient name match ignores case, but the room number match is case-sensitive, so
            // "a1" does not match room "A12".
            var filteredTasks = string.IsNullOrWhiteSpace(cleanSearch)
                ? _allTasksCache
                : _allTasksCache.Where(t =>
                    (t.PatientName != null && t.PatientName.Contains(cleanSearch, StringComparison.OrdinalIgnoreCase)) ||
                    (t.RoomNumber != null && t.RoomNumber.Contains(cleanSearch)));

            Tasks.Clear();
            foreach (var task in filteredTasks) Tasks.Add(task);

            CheckUpcomingTasks();
        }

        private void CheckUpcomingTasks()
        {
            if (AlertFrame == null || AlertLabel == null) return;

            // Counts only the currently visible tasks whose status differs from the completed
            // string and whose DueTime falls between now and 30 minutes from now; overdue tasks
            // are not counted.
            int urgentCount = Tasks.Count(t => t.Status != "Tamamlandı" && t.DueTime <= DateTime.Now.AddMinutes(30) && t.DueTime >= DateTime.Now);

            AlertFrame.IsVisible = urgentCount > 0;
            if (urgentCount > 0) AlertLabel.Text = $"{urgentCount} görevin vakti yaklaşıyor!";
        }

        private void UpdateGreeting()
        {
            if (GreetingLabel == null) return;

            int hour = DateTime.Now.Hour;
            string shift;
            // The hour buckets are 5–10, 11–16 and 17–21; hours 22 through 4 fall through to the
            // last greeting.
            if (hour >= 5 && hour < 11) shift = "Günaydın";
            else if (hour >= 11 && hour < 17) shift = "Tünaydın";
            else if (hour >= 17 && hour < 22) shift = "İyi Akşamlar";
            else shift = "İyi Nöbetler";

            GreetingLabel.Text = $"{shift},";
        }

        private async void OnDeleteSwipeItemInvoked(object sender, EventArgs e)
        {
            var swipeItem = sender as SwipeItem;
            var task = swipeItem?.BindingContext as PatientTask;
            if (task != null)
            {
                // The database delete is awaited before either in-memory list changes, so a failed
                // delete leaves the list as it was.
                await _databaseService.DeleteTaskAsync(task);
                Tasks.Remove(task);
                _allTasksCache.Remove(task);
            }
        }

        private async void OnSetupClicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new SetupPage(_databaseService));
        }

        private async void OnTaskTapped(object sender, TappedEventArgs e)
        {
            if (e.Parameter is PatientTask selectedTask)
            {
                await Navigation.PushAsync(new TaskDetailPage(_databaseService, selectedTask));
            }
        }

        public void OnHomeClicked(object sender, EventArgs e)
        {
            // The call is not awaited, so this handler returns before the reload finishes.
            LoadTasks();
        }

        public async void OnShowStatsClicked(object sender, EventArgs e)
        {
            // Passes the current filtered collection, not the full cache.
            await Navigation.PushAsync(new StatsPage(_databaseService, Tasks));
        }

        public async void OnGameClicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new GamePage());
        }

        public async void OnReportClicked(object sender, EventArgs e)
        {
            // Resolves the page from the dependency container; if the handler is missing or the
            // page is not registered, nothing happens.
            var page = Handler?.MauiContext?.Services.GetService<ShiftReportPage>();
            if (page != null) await Navigation.PushAsync(page);
        }
    }
}
