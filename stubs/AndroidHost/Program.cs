// The start example. It does Android's part and no more: starts the loyalty server stand-in on a free
// loopback port and points the app's settings at it, launches SplashActivity as the launcher does, then
// shows the screen as text and takes what the user types until "quit".
using System;
using System.Threading.Tasks;

namespace AndroidHost
{
    public static class Program
    {
        const string Help = "Commands: tap N | type N TEXT | back | answer TEXT | network off|on | quit";

        public static async Task Main(string[] args)
        {
            await using var phone = await Phone.StartAsync(args.Length > 0 ? args[0] : null);
            Console.WriteLine($"Loyalty server stand-in at {phone.Server.BaseUrl}; member ann.byrne@example.com / Loyalty2024");
            Console.WriteLine(Help);
            while (true)
            {
                Console.WriteLine();
                Console.Write(phone.Describe());
                Console.Write("> ");
                var line = Console.ReadLine();
                if (line == null || line.Trim() == "quit") return;
                try
                {
                    Run(phone, line.Trim());
                }
                catch (Exception e) when (e is ArgumentException || e is FormatException || e is InvalidOperationException)
                {
                    Console.WriteLine(e.Message);
                }
            }
        }

        static void Run(Phone phone, string line)
        {
            var parts = line.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            switch (parts.Length > 0 ? parts[0] : "")
            {
                case "tap" when parts.Length == 2:
                    phone.Tap(phone.ItemAt(int.Parse(parts[1])));
                    break;
                case "type" when parts.Length >= 2:
                    phone.Type(phone.ItemAt(int.Parse(parts[1])), parts.Length == 3 ? parts[2] : "");
                    break;
                case "back":
                    phone.Back();
                    break;
                case "answer" when parts.Length >= 2:
                    phone.Answer(line.Substring("answer".Length).Trim());
                    break;
                case "network" when parts.Length == 2 && (parts[1] == "on" || parts[1] == "off"):
                    phone.Network(parts[1] == "on");
                    break;
                default:
                    Console.WriteLine(Help);
                    break;
            }
        }
    }
}
