// Test data: a small plug-in that the tests compile into the Extensions folder beside their host exe.
using System;
using System.ComponentModel.Composition;
using System.Security.Principal;
using System.Web.Security;
using SelroVel.Joob.Extensions.Interfaces;

/// <summary>
/// Exported under the authentication contract. The class also implements the policy authorizer and
/// returns itself from PolicyAuthorizer, so one instance serves both roles.
/// </summary>
[Export(typeof(IJoobAuthentication))]
public class TestAuthentication : IJoobAuthentication, IPolicyAuthorizer
{
    public string Name { get { return "TestAuthority"; } }
    /// <summary>
    /// Each read creates a new membership instance. Its ValidateUser accepts exactly one fixed name
    /// and password pair and rejects any other pair.
    /// </summary>
    public MembershipProvider Membership { get { return new TestMembership(); } }
    public RoleProvider Roles { get { return null; } }
    public IPolicyAuthorizer PolicyAuthorizer { get { return this; } }

    /// <summary>
    /// Grants access for one combination only: the fixed user, the order resource and the read
    /// action. Any other value is refused, including one that differs only in letter case, because
    /// string equality here is ordinal. A null principal or identity throws.
    /// </summary>
    public bool IsUserAuthorized(string resource, string action, IPrincipal principal)
    {
        return principal.Identity.Name == "alice" && resource == "order" && action == "read";
    }
}

/// <summary>
/// Answers every confirmation with a fixed result. Message boxes and restores get Abstain and
/// out-of-disk-space gets Retry. File replacement gets Done only when the name is exactly a.dat and
/// Deny otherwise.
/// </summary>
[Export(typeof(IActionConfirmation))]
public class TestConfirmation : IActionConfirmation
{
    public ActionConfirmationResult GenericMessageBox(string caption, string text, int options) { return ActionConfirmationResult.Abstain; }
    public ActionConfirmationResult FileReplace(string fileName) { return fileName == "a.dat" ? ActionConfirmationResult.Done : ActionConfirmationResult.Deny; }
    public ActionConfirmationResult FileOutOfDiskSpace(string fileName, long spaceRequired) { return ActionConfirmationResult.Retry; }
    public ActionConfirmationResult FileRestore(string fileName) { return ActionConfirmationResult.Abstain; }
}

/// <summary>
/// UserInfo accepts only the fixed pair, FunctionSelected looks at the user name alone and ignores
/// the task and entity, and PatchControl refuses every patch.
/// </summary>
[Export(typeof(IDevelopmentSecurity))]
public class TestDevelopmentSecurity : IDevelopmentSecurity
{
    public bool UserInfo(string userName, string password) { return userName == "alice" && password == "secret"; }
    public bool FunctionSelected(string userName, string taskName, string entityName) { return userName == "alice"; }
    public bool PatchControl(string userName, string patchDetails, string entityName, string entityType, string operation) { return false; }
}

/// <summary>
/// Supports only ValidateUser and the read-only settings. Every member that would change or look up
/// users goes through No and so throws NotSupportedException.
/// </summary>
public class TestMembership : MembershipProvider
{
    public override bool ValidateUser(string username, string password) { return username == "alice" && password == "secret"; }

    /// <summary>
    /// The method is generic so that each override can return its own type. It never actually
    /// returns; its return type only lets each caller write a return statement.
    /// </summary>
    private static T No<T>() { throw new NotSupportedException(); }
    public override string ApplicationName { get { return "test"; } set { } }
    public override bool EnablePasswordReset { get { return false; } }
    public override bool EnablePasswordRetrieval { get { return false; } }
    public override int MaxInvalidPasswordAttempts { get { return 0; } }
    public override int MinRequiredNonAlphanumericCharacters { get { return 0; } }
    public override int MinRequiredPasswordLength { get { return 0; } }
    public override int PasswordAttemptWindow { get { return 0; } }
    public override MembershipPasswordFormat PasswordFormat { get { return MembershipPasswordFormat.Clear; } }
    public override string PasswordStrengthRegularExpression { get { return null; } }
    public override bool RequiresQuestionAndAnswer { get { return false; } }
    public override bool RequiresUniqueEmail { get { return false; } }
    public override bool ChangePassword(string u, string o, string n) { return No<bool>(); }
    public override bool ChangePasswordQuestionAndAnswer(string u, string p, string q, string a) { return No<bool>(); }
    /// <summary>
    /// Out parameters must be assigned before the exception is thrown, so these overrides first set
    /// a status or a zero total.
    /// </summary>
    public override MembershipUser CreateUser(string u, string p, string e, string q, string a, bool ok, object k, out MembershipCreateStatus s) { s = MembershipCreateStatus.ProviderError; return No<MembershipUser>(); }
    public override bool DeleteUser(string u, bool all) { return No<bool>(); }
    public override MembershipUserCollection FindUsersByEmail(string e, int i, int n, out int t) { t = 0; return No<MembershipUserCollection>(); }
    public override MembershipUserCollection FindUsersByName(string u, int i, int n, out int t) { t = 0; return No<MembershipUserCollection>(); }
    public override MembershipUserCollection GetAllUsers(int i, int n, out int t) { t = 0; return No<MembershipUserCollection>(); }
    public override int GetNumberOfUsersOnline() { return No<int>(); }
    public override string GetPassword(string u, string a) { return No<string>(); }
    public override MembershipUser GetUser(string u, bool online) { return No<MembershipUser>(); }
    public override MembershipUser GetUser(object k, bool online) { return No<MembershipUser>(); }
    public override string GetUserNameByEmail(string e) { return No<string>(); }
    public override string ResetPassword(string u, string a) { return No<string>(); }
    public override bool UnlockUser(string u) { return No<bool>(); }
    /// <summary>
    /// Called only for the exception it throws. The type argument object is arbitrary because
    /// UpdateUser returns nothing.
    /// </summary>
    public override void UpdateUser(MembershipUser user) { No<object>(); }
}
