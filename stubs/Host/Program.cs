// Stand-in for the phone: starts the app and reads a person's commands on the console.
using System;

namespace Host
{
    public static class Program
    {
        public static void Main()
        {
            var session = HostSession.Start();
            var screen = session.WaitStable();
            Console.WriteLine(screen);
            string line;
            while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
            {
                Console.WriteLine("> " + line.Trim());
                var message = session.Execute(screen, line);
                if (message != null)
                    Console.WriteLine(message);
                screen = session.WaitStable();
                Console.WriteLine(screen);
            }
        }
    }
}
