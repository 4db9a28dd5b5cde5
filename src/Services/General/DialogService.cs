/*
 * Forwards alerts and toasts to the Acr.UserDialogs singleton; ShowDialog hands back the alert's
 * task so callers can await its dismissal, while ShowToast returns without waiting.
 */
using Cyribex.Contracts.Services.General;
using System.Threading.Tasks;

namespace Cyribex.Services.General
{
    public class DialogService : IDialogService
    {
        public Task ShowDialog(string message, string title, string buttonLabel)
        {
            return Acr.UserDialogs.UserDialogs.Instance.AlertAsync(message, title, buttonLabel);
        }
        public void ShowToast(string message)
        {
            Acr.UserDialogs.UserDialogs.Instance.Toast(message);
        }
    }
}
