// Sayfaların "local" öneki hem VitalFlow.Views türlerini hem GlobalSettings renklerini bu adresle bulur
[assembly: XmlnsDefinition("http://vitalflow/views", "VitalFlow.Views")]
[assembly: XmlnsDefinition("http://vitalflow/views", "VitalFlow")]

namespace VitalFlow
{
    /// <summary>
    /// Constants and shared values that the rest of the app reads directly, since the class is
    /// static.
    /// </summary>
    public static class GlobalSettings
    {
        public const string AppName = "VitalFlow";
        public const string AppVersion = "1.0.0-QuataRen";

        public static class UpdateConfig
        {
            /// <summary>
            /// Addresses for fetching version information and downloading the app package.
            /// </summary>
            public const string UpdateUrl = "https://raltelio.example/downloads/version.json";
            public const string DownloadUrl = "https://raltelio.example/downloads/vitalflow.apk";
        }

        /// <summary>
        /// Each colour is parsed once from its hex string; six-digit values carry no alpha and so
        /// are fully opaque. XAML can reach these through the "local" prefix mapped above.
        /// </summary>
        public static class Colors
        {
            public static readonly Color Primary = Color.FromArgb("#512BD4");
            public static readonly Color Secondary = Color.FromArgb("#DFD8F7");
            public static readonly Color Success = Color.FromArgb("#2ECC71");
            public static readonly Color Warning = Color.FromArgb("#F1C40F");
            public static readonly Color Danger = Color.FromArgb("#E74C3C");
            public static readonly Color Background = Color.FromArgb("#F5F6FA");
            public static readonly Color TextPrimary = Color.FromArgb("#2F3640");
        }

        public static class Setup
        {
            /// <summary>
            /// These lists are mutable static fields, so an added entry is seen by every reader for
            /// the rest of the process but is only kept in memory.
            /// </summary>
            public static List<string> Categories = new List<string> { "Genel", "İlaç", "Kişisel", "Tetkik" };
            public static List<string> Doctors = new List<string> { "Nöbetçi Doktor" };
            public static List<string> Rooms = new List<string> { "Genel Servis" };
        }

        public static class TaskStatuses
        {
            /// <summary>
            /// The status values are the Turkish display texts themselves, so stored and compared
            /// statuses must match these exact strings.
            /// </summary>
            public const string Pending = "Bekliyor";
            public const string InProgress = "Yapılıyor";
            public const string Completed = "Tamamlandı";
            public const string Urgent = "Acil";
        }

        public static class Config
        {
            public const string DatabaseFilename = "VitalFlow.db3";
            public const bool IsOfflineMode = true;
            /// <summary>
            /// Recomputed on each read by joining the platform's app data folder with the database
            /// file name.
            /// </summary>
            public static string DatabasePath => Path.Combine(FileSystem.AppDataDirectory, DatabaseFilename);
        }
    }
}
