// Stand-in for the Acr.UserDialogs package (not served here): alerts and toasts are printed on the
// host's output as "!! <title>: <message>". Instance can be replaced, as in the real package.
using System;
using System.Threading.Tasks;

namespace Acr.UserDialogs
{
    public interface IUserDialogs
    {
        Task AlertAsync(string message, string title = null, string okText = null);
        void Toast(string message);
    }

    public static class UserDialogs
    {
        public static IUserDialogs Instance { get; set; } = new ConsoleUserDialogs();
    }

    internal class ConsoleUserDialogs : IUserDialogs
    {
        public Task AlertAsync(string message, string title = null, string okText = null)
        {
            Console.WriteLine($"!! {title}: {message}");
            return Task.CompletedTask;
        }

        public void Toast(string message)
        {
            Console.WriteLine($"!! {message}");
        }
    }
}
