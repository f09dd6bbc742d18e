// The host's console: shows the current page, reads a command, and so on until quit.
// The app's data folder is the setting APP_DATA_DIR (default: ./appdata).
using Host;

var folder = Environment.GetEnvironmentVariable("APP_DATA_DIR") ?? Path.Combine(Environment.CurrentDirectory, "appdata");
var phone = Phone.Start(folder, Console.In, Console.Out);
do Console.Write(phone.Screen() + "> ");
while (Console.ReadLine() is string command && phone.Do(command));
