// Stand-in for the phone: a console that shows the app's current page as text and takes typed touches.
using System;
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms.Internals;

namespace DorraLio.Host
{
    public static class Program
    {
        const string Help = "tap TEXT | swipe TEXT | type NAME TEXT | enter NAME | back | tab N | show | answer BUTTON | quit";

        public static int Main(string[] args)
        {
            TaskCompletionSource<string> question = null;
            HostBridge.Report = line => Console.WriteLine("> " + line);
            // An alert here is printed and waits for a typed answer command, which completes it
            // with whatever text follows, even text that names none of the buttons, unlike a phone
            // dialog.
            HostBridge.Ask = (title, message, buttons) =>
            {
                Console.WriteLine("> alert " + title + ": " + message + "  " + string.Join(" ", Array.ConvertAll(buttons, b => "[" + b + "]")));
                question = new TaskCompletionSource<string>();
                return question.Task;
            };
            var lines = new BlockingCollection<string>();
            new Thread(() =>
            {
                string line;
                while ((line = Console.ReadLine()) != null)
                    lines.Add(line);
                lines.CompleteAdding();
            }) { IsBackground = true }.Start();

            Phone.Start(Environment.GetEnvironmentVariable("DORRALIO_DATA") ?? "data");
            Console.Write(Screen.Show());
            Console.WriteLine(Help);
            while (true)
            {
                string line;
                // While waiting for typed input, this runs at most one queued main-thread item per
                // 50 ms wait, whereas Android's main looper runs its queue as items arrive.
                while (!lines.TryTake(out line, 50))
                {
                    if (lines.IsCompleted)
                        return 0;
                    Phone.Loop.RunOne(TimeSpan.Zero);
                }
                var words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
                if (words.Length == 0)
                    continue;
                var rest = words.Length > 1 ? words[1] : "";
                try
                {
                    switch (words[0])
                    {
                        case "quit":
                            return 0;
                        case "show":
                            break;
                        case "tap":
                            Screen.Tap(rest);
                            break;
                        case "swipe":
                            Screen.Swipe(rest);
                            break;
                        case "type":
                            int close = rest.StartsWith("\"") ? rest.IndexOf('"', 1) : -1;   // a name with spaces in quotes
                            var parts = close > 0 ? new[] { rest.Substring(1, close - 1), rest.Substring(close + 1).TrimStart() } : rest.Split(' ', 2);
                            Screen.Type(parts[0], parts.Length > 1 ? parts[1] : "");
                            break;
                        case "enter":
                            Screen.Enter(rest);
                            break;
                        case "back":
                            Screen.Back();
                            break;
                        case "tab":
                            Screen.Tab(int.Parse(rest));
                            break;
                        case "answer":
                            var asked = question;
                            question = null;
                            asked?.TrySetResult(rest);
                            Phone.Settle();
                            break;
                        default:
                            Console.WriteLine(Help);
                            continue;
                    }
                    Console.Write(Screen.Show());
                }
                catch (Exception ex)
                {
                    Console.WriteLine("! " + ex.Message);
                }
            }
        }
    }
}
