/*
 * Lets the user enter a patient task. The pickers are filled from stored setup entries of the
 * types "Oda", "Doktor" and "Kategori". On save, the form becomes a PatientTask that the view
 * model writes, and then the page pops off the navigation stack.
 */
using VitalFlow.Models;
using VitalFlow.Services;
using VitalFlow.ViewModels;

namespace VitalFlow.Views;

public partial class AddTaskPage : ContentPage
{
    private readonly DatabaseService _databaseService;
    private readonly TaskViewModel _viewModel;

    public AddTaskPage(DatabaseService databaseService)
    {
        InitializeComponent();
        _databaseService = databaseService;
        _viewModel = new TaskViewModel(databaseService);

        // Seçim listeleri kurulum ekranındaki kayıtlardan dolar
        LoadPickers();
    }

    /// <summary>
    /// The constructor calls this without await, so the page can appear before the pickers are
    /// filled; the three queries run one after another.
    /// </summary>
    private async void LoadPickers()
    {
        RoomPicker.ItemsSource = await _databaseService.GetSetupItemsAsync("Oda");
        DoctorPicker.ItemsSource = await _databaseService.GetSetupItemsAsync("Doktor");
        CategoryPicker.ItemsSource = await _databaseService.GetSetupItemsAsync("Kategori");
    }

    private async void OnSaveClicked(object sender, EventArgs e)
    {
        // Null text becomes empty, and a name of only spaces is caught below, so nothing is saved
        // and the page stays open.
        string patientName = PatientNameEntry.Text?.Trim() ?? string.Empty;

        if (string.IsNullOrWhiteSpace(patientName))
        {
            await DisplayAlert("Uyarı", "Lütfen hasta adını yazın.", "Tamam");
            return;
        }

        // A picker with nothing selected gives null. A time of 14:30 becomes today at 14:30 even
        // if that is already past. Priority is "Acil" exactly when the urgent box is ticked.
        var newTask = new PatientTask
        {
            PatientName = patientName,
            RoomNumber = RoomPicker.SelectedItem as string,
            DoctorName = DoctorPicker.SelectedItem as string,
            Category = CategoryPicker.SelectedItem as string,
            Description = DescriptionEditor.Text,
            // Seçilen saat bugünün tarihine eklenir
            DueTime = DateTime.Today.Add(DueTimePicker.Time ?? DateTime.Now.TimeOfDay),
            IsUrgent = UrgentCheckBox.IsChecked,
            Priority = UrgentCheckBox.IsChecked ? "Acil" : "Normal",
            Status = "Bekliyor",
            CreatedAt = DateTime.Now
        };

        // Kayıt bitmeden geri dönülmez, böylece liste yeni görevi gösterir
        await _viewModel.UpdateTaskAsync(newTask);
        await Navigation.PopAsync();
    }
}
