/*
 * Lets the user pick a setup category, see its stored values, add new ones and delete them by
 * swiping, all through the injected DatabaseService keyed by the picker's selected text. Each
 * change reloads the list through LoadItems, which reads the current picker selection. Saving a
 * value or leaving the page sets the "IsSetupDone" preference to true. A toolbar item opens an
 * external download page after the user confirms.
 */
using VitalFlow.Services;

namespace VitalFlow.Views;

public partial class SetupPage : ContentPage
{
    private readonly DatabaseService _databaseService;

    public SetupPage(DatabaseService databaseService)
    {
        InitializeComponent();
        _databaseService = databaseService;

        // Selecting the first category gives LoadItems a non-null type to query on first display.
        TypePicker.SelectedIndex = 0;
        LoadItems();
    }

    private void OnTypeSelectedIndexChanged(object sender, EventArgs e)
    {
        LoadItems();
    }

    private async void LoadItems()
    {
        // With no selection it returns early and leaves the previous list in place.
        if (TypePicker.SelectedItem == null) return;
        string selectedType = TypePicker.SelectedItem.ToString();

        var items = await _databaseService.GetSetupItemsAsync(selectedType);
        SetupCollectionView.ItemsSource = items;
    }

    private async void OnSaveClicked(object sender, EventArgs e)
    {
        // Blank input or no category saves nothing. Non-blank text is stored exactly as typed,
        // surrounding spaces included.
        if (string.IsNullOrWhiteSpace(ValueEntry.Text) || TypePicker.SelectedItem == null) return;

        string type = TypePicker.SelectedItem.ToString();
        string value = ValueEntry.Text;

        await _databaseService.SaveSetupItemAsync(type, value);
        Preferences.Default.Set("IsSetupDone", true);

        ValueEntry.Text = string.Empty;
        LoadItems();
    }

    private async void OnDeleteSwipeInvoked(object sender, EventArgs e)
    {
        var swipeItem = sender as SwipeItem;
        // The row's CommandParameter must be a string. It is deleted under the currently selected
        // category, not under a category stored on the row.
        if (swipeItem?.CommandParameter is string value && TypePicker.SelectedItem != null)
        {
            string type = TypePicker.SelectedItem.ToString();

            bool confirm = await DisplayAlert("Silme Onayı", $"{value} kaydı kalıcı olarak silinsin mi?", "Sil", "Vazgeç");
            if (confirm)
            {
                await _databaseService.DeleteSetupItemAsync(type, value);
                LoadItems();
            }
        }
    }

    protected override void OnDisappearing()
    {
        base.OnDisappearing();
        // Setup is marked done on leaving even if no value was saved.
        Preferences.Default.Set("IsSetupDone", true);
    }

    private async void OnUpdateToolbarItemClicked(object sender, EventArgs e)
    {
        bool answer = await DisplayAlert("Güncelleme",
            "Yeni sürüm kontrolü için updates.example adresine gidilsin mi?",
            "Evet", "Vazgeç");

        if (answer)
        {
            await Launcher.Default.OpenAsync("https://updates.example/downloads/vitalflow.apk");
        }
    }
}
