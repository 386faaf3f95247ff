/*
 * Declares the answers a confirmation handler can give and the four prompts it answers; Abstain,
 * at zero, passes the decision on to the next handler.
 */
namespace SelroVel.Joob.Extensions.Interfaces
{
    public enum ActionConfirmationResult
    {
        Abstain = 0,
        Retry,
        Done,
        Deny
    }

    public interface IActionConfirmation
    {
        ActionConfirmationResult GenericMessageBox(string caption, string text, int options);
        ActionConfirmationResult FileReplace(string fileName);
        ActionConfirmationResult FileOutOfDiskSpace(string fileName, long spaceRequired);
        ActionConfirmationResult FileRestore(string fileName);
    }
}
