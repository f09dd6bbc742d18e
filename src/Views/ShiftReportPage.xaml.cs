/*
 * Backs a page that lists shift notes and lets the user add and delete them through a
 * DatabaseService. The list is bound once to ShiftNotes, so later loads, inserts and removals show
 * up without rebinding. Each time the page appears it reloads the notes newest first. Save and
 * delete call the database first and change the collection only if that call does not throw, so a
 * failure leaves the list as it was and shows an alert.
 */
using VitalFlow.Models;
using VitalFlow.Services;
using System.Collections.ObjectModel;

namespace VitalFlow.Views;

public partial class ShiftReportPage : ContentPage
{
    private readonly DatabaseService _databaseService;

    /// <summary>
    /// The constructor hands this exact instance to ItemsSource, so the code changes it in place
    /// instead of replacing it, which would detach the list.
    /// </summary>
    public ObservableCollection<ShiftNote> ShiftNotes { get; set; } = new();

    public ShiftReportPage(DatabaseService databaseService)
    {
        InitializeComponent();
        _databaseService = databaseService;
        
        BindingContext = this;
        ReportDateLabel.Text = DateTime.Now.ToString("dd MMMM yyyy, dddd");
        
        // ListView'e ObservableCollection'ı bağlıyoruz
        ReportNotesListView.ItemsSource = ShiftNotes;
    }

    protected override async void OnAppearing()
    {
        base.OnAppearing();
        await LoadNotesFromDatabase();
    }

    private async Task LoadNotesFromDatabase()
    {
        try
        {
            var notes = await _databaseService.GetShiftNotesAsync();
            // Clearing first keeps repeated appearances of the page from adding the same notes
            // again.
            ShiftNotes.Clear();
            // En yeni notlar en üstte görünsün
            foreach (var note in notes.OrderByDescending(n => n.CreatedAt))
            {
                ShiftNotes.Add(note);
            }
        }
        catch (Exception)
        {
            await DisplayAlert("Hata", "Notlar yüklenemedi.", "Tamam");
        }
    }

    public async void OnSaveReportClicked(object sender, EventArgs e)
    {
        // A null, empty or whitespace-only editor becomes an empty string, so nothing is saved and
        // no message is shown.
        string text = ShiftNotesEditor.Text?.Trim() ?? string.Empty;
        
        if (!string.IsNullOrWhiteSpace(text))
        {
            var newNote = new ShiftNote
            {
                // Sadece notun içeriğini başına saatini ekliyoruz (Örn: 21:05 - İlk 101 odaya ilaçları verildi)
                Content = $"{DateTime.Now:HH:mm} - {text}",
                CreatedAt = DateTime.Now
            };

            try 
            {
                await _databaseService.SaveShiftNoteAsync(newNote);
                // Inserting at index 0 keeps the newest-first order of the load without a reload.
                ShiftNotes.Insert(0, newNote); // Listenin en tepesine ekle
                ShiftNotesEditor.Text = string.Empty; // Kutuyu temizle
                
                // Klavyeyi kapatmayı unutmuyoruz
                ShiftNotesEditor.Unfocus(); 
            }
            catch (Exception)
            {
                 await DisplayAlert("Hata", "Not kaydedilemedi.", "Tamam");
            }
        }
    }

    // Swipe Actions: Notu kaydırarak silme
    private async void OnDeleteNoteInvoked(object sender, EventArgs e)
    {
        // Any sender that is not a SwipeItem carrying a ShiftNote is ignored silently.
        if (sender is SwipeItem menuItem && menuItem.CommandParameter is ShiftNote note)
        {
            bool answer = await DisplayAlert("Sil", "Bu notu silmek istediğinize emin misiniz?", "Evet", "Hayır");
            if (answer)
            {
                try
                {
                    await _databaseService.DeleteShiftNoteAsync(note);
                    // This runs only after the database delete succeeds, so a failed delete keeps
                    // the note visible.
                    ShiftNotes.Remove(note);
                }
                catch (Exception) 
                {
                    await DisplayAlert("Hata", "Not silinemedi.", "Tamam");
                }
            }
        }
    }

    // ==========================================
    // KLAVYE VE KAYDIRMA SORUNU ÇÖZÜMÜ
    // ==========================================
    private async void OnEditorFocused(object sender, FocusEventArgs e)
    {
        // The event also fires when focus is lost, and that case does nothing.
        if (e.IsFocused)
        {
            // Klavye tam açılana kadar 150ms bekletip ScrollView'ı yazı kutusuna indiriyoruz.
            await Task.Delay(150);
            await OuterScrollView.ScrollToAsync(ShiftNotesEditor, ScrollToPosition.MakeVisible, true);
        }
    }
}
