/*
 * The page shows counts of all, urgent and completed patient tasks, with a completion progress
 * bar. It also lets the user add a quick reminder, which is stored as a task and scheduled as a
 * local notification. Each time the page appears, it requests notification permission if needed,
 * reloads the injected task collection from the database and recomputes the stats. Tapping a
 * delivered notification cancels it and shows an alert on the main thread.
 */
using Microsoft.Maui;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using VitalFlow.Models;
using VitalFlow.Services;

using Plugin.LocalNotification;
using Plugin.LocalNotification.EventArgs;

namespace VitalFlow.Views
{
    public partial class StatsPage : ContentPage
    {
        private readonly DatabaseService _databaseService;
        /// <summary>
        /// Supplied by the caller and refilled in place, so any other holder of this same
        /// collection sees the reload and the added reminders.
        /// </summary>
        private readonly ObservableCollection<PatientTask> _tasks;

        /// <summary>
        /// The constructor subscribes this instance's handler to the shared notification center's
        /// tap event.
        /// </summary>
        public StatsPage(DatabaseService databaseService, ObservableCollection<PatientTask> tasks)
        {
            InitializeComponent();
            _databaseService = databaseService;
            _tasks = tasks;

            // --- BİLDİRİM DİNLEYİCİSİ (Bildirime Tıklanırsa) ---
            LocalNotificationCenter.Current.NotificationActionTapped += OnNotificationActionTapped;
        }

        // Bildirim geldiğinde ve kullanıcı dokunduğunda çalışır
        private async void OnNotificationActionTapped(NotificationActionEventArgs e)
        {
            // Only taps are handled; any other action on the notification does nothing here.
            if (e.IsTapped)
            {
                // Alarmı iptal et ki bir daha çalmasın
                LocalNotificationCenter.Current.Cancel(e.Request.NotificationId);

                // Yeni alarm göster
                MainThread.BeginInvokeOnMainThread(async () =>
                {
                    // Runs inside BeginInvokeOnMainThread, so the alert is shown from the UI
                    // thread whatever thread raised the event.
                    await DisplayAlert("⏰ ALARM ÇALIYOR!", 
                        $"Not: {e.Request.Description}\n\nSusturmak için butona basın.", 
                        "ALARMI DURDUR");
                });
            }
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // Permission is checked before the reload, and both are awaited in order.
            await CheckAndRequestPermissions();
            await RefreshDataAsync();
        }

        private static async Task CheckAndRequestPermissions()
        {
            if (await LocalNotificationCenter.Current.AreNotificationsEnabled() == false)
            {
                await LocalNotificationCenter.Current.RequestNotificationPermission();
            }
        }

        private async Task RefreshDataAsync()
        {
            try
            {
                var dbTasks = await _databaseService.GetTasksAsync();
                // A null result leaves the current list and labels as they were.
                if (dbTasks == null) return;
                
                // The collection is cleared and refilled rather than replaced, so the instance
                // shared with the caller stays the same; null entries are skipped.
                _tasks.Clear();
                foreach (var task in dbTasks)
                {
                    if (task != null) _tasks.Add(task);
                }
                
                LoadStats();
            }
            catch (Exception ex)
            {
                // Any exception from loading or from LoadStats ends up in this alert.
                await DisplayAlert("Hata", "Görevler yüklenemedi: " + ex.Message, "Tamam");
            }
        }

        private void LoadStats()
        {
            // Returns early if the named controls are not yet available, leaving the labels
            // unchanged.
            if (TotalTasksLabel == null || ShiftProgressBar == null || 
                UrgentTasksLabel == null || CompletedTasksLabel == null) return;

            int total = _tasks.Count;
            // A task counts as urgent if either the flag is set or its priority is "Acil"; one
            // matching both is still counted once.
            int urgent = _tasks.Count(t => t != null && (t.IsUrgent || t.Priority == "Acil"));
            int completed = _tasks.Count(t => t != null && t.Status == "Tamamlandı");

            TotalTasksLabel.Text = total.ToString();
            UrgentTasksLabel.Text = urgent.ToString();
            CompletedTasksLabel.Text = completed.ToString();

            if (total > 0)
            {
                // Example: 3 completed of 4 gives 0.75, so the bar animates to 0.75 over 500 ms
                // and the text shows %75.
                double progress = (double)completed / total;
                // Animasyonlu is cubugu
                ShiftProgressBar.ProgressTo(progress, 500, Easing.CubicOut);
                
                if (ProgressTextLabel != null)
                    ProgressTextLabel.Text = $"Tamamlanma Oranı: %{Math.Round(progress * 100)}";
            }
            else
            {
                // With no tasks the division is skipped, and the bar is reset without animation.
                ShiftProgressBar.Progress = 0;
                if (ProgressTextLabel != null)
                    ProgressTextLabel.Text = "Henüz görev yok.";
            }
        }

        // --- HIZLI HATIRLATICI ---
        public async void OnAddQuickReminderClicked(object sender, EventArgs e)
        {
            // A missing entry or empty text becomes an empty string and triggers the warning
            // below.
            string note = QuickNoteEntry?.Text?.Trim() ?? string.Empty;

            if (string.IsNullOrWhiteSpace(note))
            {
                await DisplayAlert("Uyarı", "Lütfen bir not yazın.", "Tamam");
                return;
            }

            // 1. Saat seçiciden saati al
            TimeSpan selectedTime = ReminderTimePicker?.Time ?? DateTime.Now.TimeOfDay;
            // Example: at 18:00, picking 09:30 gives today 09:30, which is already past, so it
            // moves to 09:30 tomorrow.
            DateTime targetTime = DateTime.Today.Add(selectedTime);

            // 2. Eğer saat geçmişse yarına kur
            if (targetTime < DateTime.Now)
            {
                targetTime = targetTime.AddDays(1);
            }

            // 3. Görevi Kaydet (DB ve Liste)
            var newTask = new PatientTask
            {
                PatientName = "HATIRLATICI",
                Description = note,
                DueTime = targetTime,
                IsUrgent = true, 
                Priority = "Acil",
                Status = "Bekliyor",
                CreatedAt = DateTime.Now,
                Category = "Kişisel"
            };

            try
            {
                // The task is saved before it is listed or scheduled, so a failed save adds
                // nothing.
                await _databaseService.SaveTaskAsync(newTask);
                _tasks.Add(newTask);

                // --- BİLDİRİM KURMA ---
                var notification = new NotificationRequest
                {
                    NotificationId = new Random().Next(1, 100000),
                    Title = "⏰ HATIRLATICI",
                    Description = note,
                    Schedule = new NotificationRequestSchedule
                    {
                        NotifyTime = targetTime // Tam saatinde
                    },
                    Android = new Plugin.LocalNotification.AndroidOption.AndroidOptions
                    {
                        Priority = Plugin.LocalNotification.AndroidOption.AndroidPriority.High,
                        VisibilityType = Plugin.LocalNotification.AndroidOption.AndroidVisibilityType.Public,
                        VibrationPattern = new long[] { 0, 500, 500, 500 } // Titreşim deseni
                    }
                };

                // The random id in 1–99999 is the one the tap handler later passes to Cancel.
                await LocalNotificationCenter.Current.Show(notification);

                // UI Temizle
                if (QuickNoteEntry != null) QuickNoteEntry.Text = string.Empty;
                
                // Shows only the hour and minute, not whether the reminder falls today or
                // tomorrow.
                await DisplayAlert("Başarılı", $"{targetTime:HH:mm} için alarm kuruldu.", "Tamam");
                LoadStats();
            }
            catch (Exception ex)
            {
                // If scheduling fails after the save, the task remains stored and in the list.
                await DisplayAlert("Hata", "Alarm kurulamadı: " + ex.Message, "Tamam");
            }
        }
    }
}
