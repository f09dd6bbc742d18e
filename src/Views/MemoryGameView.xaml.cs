/*
 * A card-matching game that pairs six drug names with their drug classes. StartNewGame builds
 * twelve shuffled cards and adds one button per card to GameGrid. Each button's click passes its
 * own card into OnCardClicked. The first pick is held in _firstSelected and _firstButton, and the
 * second pick is compared against it. _isProcessing blocks clicks while a pair is being resolved.
 * After six matches an alert is shown and the board is rebuilt.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using VitalFlow.Models;

namespace VitalFlow.Views;

public partial class MemoryGameView : ContentView
{
    private Button? _firstButton;
    private MemoryCard? _firstSelected;
    private MemoryCard? _secondSelected;
    /// <summary>
    /// Stays true from the second pick until the pair is resolved, including the one-second wait
    /// after a miss.
    /// </summary>
    private bool _isProcessing;
    /// <summary>
    /// Counts matched pairs; 6 means every pair has been found.
    /// </summary>
    private int _matchesFound = 0;
    private List<MemoryCard> _cards = new();

    public MemoryGameView()
    {
        InitializeComponent();
        StartNewGame();
    }

    private void StartNewGame()
    {
        _matchesFound = 0;
        // The null checks keep the method from throwing when these XAML elements are absent.
        if (MatchLabel != null)
        {
            MatchLabel.Text = "Eşleşen: 0 / 6";
        }
        
        // Clearing both the list and the grid lets a finished game restart without leftover cards
        // or buttons.
        _cards.Clear();
        GameGrid?.Children.Clear();

        // All pairs: Drug name + its primary use/class combinations
        var pairs = new List<(string drug, string medClass)>
        {
            ("Parasetamol", "Ağrı Kesici"),
            ("İnsülin", "Diyabet"),
            ("Heparin", "Kan Sulandırıcı"),
            ("Amoksisilin", "Antibiyotik"),
            ("Diazepam", "Anksiyete"),
            ("Lansoprazol", "Mide Koruyucu")
        };

        int idCounter = 0;

        foreach (var pair in pairs)
        {
            // Both cards of a pair take the drug name as MatchGroupId, so matching compares that
            // key rather than the displayed text. Ids run from 0 to 11.
            _cards.Add(new MemoryCard { Id = idCounter++, Content = pair.drug, MatchGroupId = pair.drug });
            _cards.Add(new MemoryCard { Id = idCounter++, Content = pair.medClass, MatchGroupId = pair.drug });
        }

        // shuffle the cards
        _cards = _cards.OrderBy(x => Guid.NewGuid()).ToList();

        if (GameGrid != null)
        {
            foreach (var card in _cards)
            {
                var button = new Button
                {
                    Text = "?",
                    WidthRequest = 100,
                    HeightRequest = 100,
                    Margin = 5,
                    BackgroundColor = Color.FromArgb("#2196F3"),
                    TextColor = Colors.White,
                    FontSize = 12
                };

                // The lambda captures this iteration's card, so each button reports its own card.
                button.Clicked += async (s, e) =>
                {
                    if (s is Button b)
                        await OnCardClicked(card, b);
                };

                GameGrid.Children.Add(button);
            }
        }
    }

    private async Task OnCardClicked(MemoryCard card, Button currentButton)
    {
        // Rejecting cards that are already face up or matched stops the same card from being
        // chosen as both halves of a pair.
        if (currentButton == null || card == null || _isProcessing || card.IsMatched || card.IsFlipped) return;

        // Flip visual
        currentButton.Text = card.Content ?? "";
        currentButton.BackgroundColor = Colors.Orange;
        card.IsFlipped = true;

        if (_firstSelected == null)
        {
            _firstSelected = card;
            _firstButton = currentButton;
            return;
        }

        _isProcessing = true;
        _secondSelected = card;

        // For example, picking "Heparin" and then "Kan Sulandırıcı" compares "Heparin" with
        // "Heparin", so the pair matches.
        if (_firstSelected.MatchGroupId == _secondSelected.MatchGroupId)
        {
            // Match!
            _firstSelected.IsMatched = _secondSelected.IsMatched = true;
            currentButton.BackgroundColor = Colors.Green;
            if (_firstButton != null)
            {
                _firstButton.BackgroundColor = Colors.Green;
            }
            
            _matchesFound++;
            if (MatchLabel != null) MatchLabel.Text = $"Eşleşen: {_matchesFound} / 6";

            if (_matchesFound == 6)
            {
                if (Application.Current?.MainPage != null)
                    await Application.Current.MainPage.DisplayAlert("Tebrikler!", "Tüm ilaçları doğru eşleştirdiniz. Mola bitti, göreve!", "Tamam");
                // The alert is awaited first, so the board resets only after the player closes it.
                StartNewGame();
            }
        }
        else
        {
            // No match
            await Task.Delay(1000);

            // After the pause, both buttons go back to the hidden look, and their flags are
            // cleared so the cards can be picked again.
            currentButton.Text = "?";
            currentButton.BackgroundColor = Color.FromArgb("#2196F3");
            if (_firstButton != null)
            {
                _firstButton.Text = "?";
                _firstButton.BackgroundColor = Color.FromArgb("#2196F3");
            }

            _firstSelected.IsFlipped = _secondSelected.IsFlipped = false;
        }

        // This runs after both a match and a miss, so the next click starts a new pair.
        _firstSelected = null;
        _firstButton = null;
        _isProcessing = false;
    }
}
