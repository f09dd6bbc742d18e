/*
 * Builds the app's service container: the App root with the local-notification plugin, one shared
 * DatabaseService, and a new MainPage or ShiftReportPage each time one is requested.
 */
using Plugin.LocalNotification;
using VitalFlow.Services;
using VitalFlow.Views;

namespace VitalFlow
{
    public static class MauiProgram
    {
        public static MauiApp CreateMauiApp()
        {
            var builder = MauiApp.CreateBuilder();
            builder
                .UseMauiApp<App>()
                .UseLocalNotification();

            // Tek veritabanı bağlantısı bütün sayfalarda paylaşılır
            builder.Services.AddSingleton<DatabaseService>();
            builder.Services.AddTransient<MainPage>();
            builder.Services.AddTransient<ShiftReportPage>();

            return builder.Build();
        }
    }
}
