using VitalFlow.Models;
using VitalFlow.Services;

// Bildirim paketi
using Plugin.LocalNotification;
using Plugin.LocalNotification.AndroidOption;
using VitalFlow.Platforms.Android;
namespace VitalFlow.Views;

public partial class TaskDetailPage : ContentPage
{
    private readonly DatabaseService _databaseService;
    private readonly PatientTask _task;

    public TaskDetailPage(DatabaseService databaseService, PatientTask task)
    {
        InitializeComponent();
        _databaseService = databaseService;
        // A null task is replaced by an empty one, so every later read of _task and the save in
        // OnCompleteClicked run without null checks.
        _task = task ?? new PatientTask();

        // Arayüze verileri basıyoruz
        PatientNameLabel.Text = _task.PatientName ?? "Hasta Bilgisi Yok";
        RoomLabel.Text = $"Oda: {_task.RoomNumber}";
        DoctorLabel.Text = $"Sorumlu: {_task.DoctorName ?? "Atanmadı"}";
        CategoryLabel.Text = _task.Category ?? "Genel";

        // Eğer daha önce girilmiş bir not varsa onu göster
        MedicalValueEntry.Text = _task.MedicalValue ?? string.Empty;
        NoteEditor.Text = _task.Note ?? string.Empty;
    }

    private async void OnCompleteClicked(object sender, EventArgs e)
    {
        // The form values are copied onto the task before the save, so the stored record holds
        // what the nurse typed, marked "Tamamlandı" (the status every reader counts) with the local
        // time.
        _task.MedicalValue = MedicalValueEntry.Text;
        _task.Note = NoteEditor.Text;
        _task.Status = "Tamamlandı";
        _task.CompletedTime = DateTime.Now;

        // 1. Veritabanına kaydet
        await _databaseService.SaveTaskAsync(_task);

        // --- ALARM VE EKRAN AÇMA ---

        // 2. Ekranı Uyandır ve Üste Getir (İşin felsefesine bak)
        try
        {
            // Any exception from waking the screen is swallowed so that a failure there never
            // stops the reminder from being scheduled or the confirmation from showing.
            AndroidWakeHelper.WakeUpScreen();
        }
        catch (Exception)
        {
        }

        // 3. Alarmı Kur (10 saniye sonra tetiklenecek ve sesi çalacak)
        var notification = new NotificationRequest
        {
            NotificationId = _task.Id == 0 ? new Random().Next(1, 10000) : _task.Id, // ID çakışmasını önlemek için
            Title = "Görev Zamanı!",
            Description = $"{_task.PatientName ?? "Hasta"} kontrolü.",
            Schedule = new NotificationRequestSchedule
            {
                NotifyTime = DateTime.Now.AddSeconds(10) // 10 Saniye sonra öt
            },
            Android = new AndroidOptions
            {
                Priority = AndroidPriority.High,
                VisibilityType = AndroidVisibilityType.Public,
                VibrationPattern = new long[]
                {
                    0, 1000, 500, 1000, 500, 1000, 500, 1000 // (0ms bekle, 1sn Titre, 0.5sn Dur, 1sn Titre, 0.5sn Dur, 1sn Titre, 0.5sn Dur, 1sn Titre)
                }
            }
        };
        // Scheduled ten seconds ahead; reusing the task Id means a repeat completion of the same
        // task keeps one notification Id.
        await LocalNotificationCenter.Current.Show(notification);

        await DisplayAlert("Başarılı", "İşlem kaydedildi.", "Tamam");
        // The page is popped only after the alert is dismissed, so the nurse always sees the
        // confirmation first.
        await Navigation.PopAsync();
    }

    private async void OnCancelClicked(object sender, EventArgs e)
    {
        await Navigation.PopAsync();
    }
}
