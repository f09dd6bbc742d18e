using Plugin.LocalNotification;
using Plugin.LocalNotification.EventArgs;
using Microsoft.Maui.ApplicationModel; // MainThread
using Microsoft.Maui.Controls; // Application.Current (Garanti olsun diye ekledim)
using VitalFlow.Services;

namespace VitalFlow
{
    public partial class App : Application
    {
        /// <summary>
        /// Static so code outside the dependency container can reach the injected service; it stays
        /// null until the constructor has run.
        /// </summary>
        public static DatabaseService Database { get; private set; }

        public App(DatabaseService database)
        {
            InitializeComponent();
            Database = database;

            // Bildirime tıklanınca yakalayacak olan dinleyici
            LocalNotificationCenter.Current.NotificationActionTapped += OnNotificationTapped;

            MainPage = new AppShell();
        }

        /// <summary>
        /// Only taps on the notification itself are handled; other action events fall through and
        /// do nothing.
        /// </summary>
        private void OnNotificationTapped(NotificationActionEventArgs e)
        {
            if (e.IsTapped)
            {
                // Arka plan işlem thread'inden UI'ı güvenle okumak için MainThread.BeginInvokeOnMainThread bildiğimiz bir yöntem
                MainThread.BeginInvokeOnMainThread(async () =>
                {
                    // 1. ÇALAN ALARMI DERHAL SUSTUR:
                    // Kullanıcı bildirime basıp uygulamayı açtığında
                    // sesi ve titreşimi paneli gösterirken durdur!
                    LocalNotificationCenter.Current.Cancel(e.Request.NotificationId);

                    // Vibration may be unsupported or may throw on some devices, so a failure here
                    // must not stop the alert from showing.
                    try
                    {
                        // Çalan/Kalan titreşimi de kökten yok et
                        Microsoft.Maui.Devices.Vibration.Default.Cancel();
                    }
                    catch { }

                    // 2. KULLANICIYA ALARM AÇIKLAMASINI GÖSTER
                    if (Application.Current?.MainPage != null)
                    {
                        // A null description is shown as an empty message rather than passed on as
                        // null.
                        await Application.Current.MainPage.DisplayAlert(
                            "⏰ ALARM BİLGİSİ",
                            e.Request.Description ?? "",
                            "ANLADIM, SUSTUR");
                    }
                });
            }
        }
    }
}
