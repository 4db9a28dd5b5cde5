/*
 * Holds one chat message with flags for whether a bot or the user sent it; it can be built empty,
 * from values or as a field-by-field copy of another instance.
 */
namespace Cyribex.Models
{
  public class AssistanceModel
  {
    public AssistanceModel()
    {
    }

    public AssistanceModel(bool isBot, bool isUser, string message)
    {
      IsBot = isBot;
      IsUser = isUser;
      Message = message;
    }

    public AssistanceModel(AssistanceModel assistance)
    {
      // A null source throws here before any field is set; the copy shares the same Message string
      // reference.
      IsBot = assistance.IsBot;
      IsUser = assistance.IsUser;
      Message = assistance.Message;
    }

    private bool isBot;
    public bool IsBot
    {
      get => isBot;
      set
      {
        // Assigning an equal value returns early, but since no change notification is raised, the
        // check has no effect that can be seen from outside.
        if (isBot == value)
          return;
        isBot = value;
      }
    }

    private bool isUser;
    public bool IsUser
    {
      get => isUser;
      set
      {
        if (isUser == value)
          return;
        isUser = value;
      }
    }

    private string message;
    public string Message
    {
      get => message;
      set
      {
        if (message == value)
          return;
        message = value;
      }
    }
  }
}
