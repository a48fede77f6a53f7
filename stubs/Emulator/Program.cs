// Stand-in for the phone emulator: launches the app as the phone does (or with the uri given on
// the command line, as a pinned tile does), then takes one command a line and prints the screen
// after each. The phone's storage and Start screen live in $PHONE_STORAGE (default ~/.phone-standin).
using System;
using System.IO;
using PhoneStandIn;

internal static class Program
{
    private const string Help = "Commands: show | tap X | hold X | type X TEXT | back | home | resume [tombstoned] | tiles";

    private static void Main(string[] args)
    {
        Console.OutputEncoding = System.Text.Encoding.UTF8;
        string storage = Environment.GetEnvironmentVariable("PHONE_STORAGE")
            ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".phone-standin");
        var phone = new PhoneHost(() => new MinoZa.App(), storage, Console.Out);
        phone.Launch(args.Length > 0 ? args[0] : "/MainPage.xaml");
        Console.Write(phone.Screen());
        string line;
        while (!phone.Ended && (line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            Console.WriteLine("> " + line);
            string[] words = line.Split(new[] { ' ' }, 2);
            string rest = words.Length > 1 ? words[1].Trim() : "";
            switch (words[0])
            {
                case "show":
                    break;
                case "tap":
                    phone.Tap(rest);
                    break;
                case "hold":
                    phone.Hold(rest);
                    break;
                case "type":
                    string[] target = rest.Split(new[] { ' ' }, 2);
                    phone.Type(target[0], target.Length > 1 ? target[1] : "");
                    break;
                case "back":
                    phone.Back();
                    break;
                case "home":
                    phone.Home();
                    break;
                case "resume":
                    phone.Resume(rest == "tombstoned");
                    break;
                case "tiles":
                    Console.Write(phone.TileList());
                    continue;
                default:
                    Console.WriteLine(Help);
                    continue;
            }
            Console.Write(phone.Screen());
        }
        if (phone.Running)
        {
            phone.Close();
        }
    }
}
