/*
 * An awaitable dialog with a message, a title and one button, plus a toast that returns nothing.
 */
using System.Threading.Tasks;

namespace Cyribex.Contracts.Services.General
{
    public interface IDialogService
    {
        Task ShowDialog(string message, string title, string buttonLabel);

        void ShowToast(string message);
    }
}
