/*
 * A bottom navigation bar whose click handlers move through the hosting page's navigation stack:
 * Home pops back to the root page, and the other handlers push the stats, game, shift report or
 * add-task page. Each handler does nothing when Navigation is null, and handlers that need
 * App.Database also skip when it is null.
 */
using System;
using System.Collections.ObjectModel;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Controls;
using VitalFlow.Models;

namespace VitalFlow.Views;

public partial class BottomMenu : ContentView
{
    public BottomMenu()
    {
        InitializeComponent();
    }

    private async void OnHomeClicked(object sender, EventArgs e)
    {
        // Ana sayfaya dön
        if (Navigation != null)
        {
            await Navigation.PopToRootAsync();
        }
    }

    private async void OnShowStatsClicked(object? sender, EventArgs? e)
    {
        if (App.Database != null && Navigation != null)
        {
            // Each visit gets a new, empty task collection rather than a shared one.
            await Navigation.PushAsync(new StatsPage(App.Database, new ObservableCollection<PatientTask>()));
        }
    }

    private async void OnGameClicked(object sender, EventArgs e)
    {
        if (Navigation != null)
        {
            await Navigation.PushAsync(new GamePage());
        }
    }

    public async void OnReportClicked(object sender, EventArgs e)
    {
        // The page comes from the service container reached through the view's handler. Before a
        // handler is attached, or if the type is not registered, the result is null and nothing is
        // pushed.
        var reportPage = Handler?.MauiContext?.Services.GetService<ShiftReportPage>();
        if (reportPage != null && Navigation != null)
        {
            await Navigation.PushAsync(reportPage);
        }
    }

    private async void OnAddTaskClicked(object sender, EventArgs e)
    {
        if (App.Database != null && Navigation != null)
        {
            await Navigation.PushAsync(new AddTaskPage(App.Database));
        }
    }

}
