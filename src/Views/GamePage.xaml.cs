/*
 * Page code-behind that only loads its XAML layout.
 */
using Microsoft.Maui.Controls;

namespace VitalFlow.Views;

public partial class GamePage : ContentPage
{
    public GamePage()
    {
        InitializeComponent();
    }
}
