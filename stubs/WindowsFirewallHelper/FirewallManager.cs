// Stand-in for WindowsFirewallHelper (not served). The Windows firewall is a host that can't be
// had here, so the manager keeps the rules that BrasaTec.Common (Windows/Firewall) and
// TlsCertificateConfig (021) add in a list in memory. Only the members those callers use.
using System;
using System.Collections.Generic;

namespace WindowsFirewallHelper
{
    [Flags]
    public enum FirewallProfiles
    {
        Domain = 1,
        Private = 2,
        Public = 4
    }

    public enum FirewallAction
    {
        Block = 0,
        Allow = 1
    }

    public enum FirewallDirection
    {
        Inbound = 1,
        Outbound = 2
    }

    public enum FirewallProtocol
    {
        Any = 256,
        TCP = 6,
        UDP = 17
    }

    public interface IFirewallRule
    {
        string Name { get; set; }
        FirewallAction Action { get; set; }
        FirewallDirection Direction { get; set; }
        FirewallProfiles Profiles { get; set; }
        string ApplicationName { get; set; }
        string ServiceName { get; set; }
        ushort[] LocalPorts { get; set; }
        FirewallProtocol Protocol { get; set; }
        /// <summary>Takes the rule out of the manager's rule list.</summary>
        void Remove();
    }

    public class FirewallManager
    {
        public static FirewallManager Instance { get; } = new FirewallManager();

        /// <summary>
        /// Starts empty and lives only in this process, unlike WindowsFirewallHelper, whose Rules
        /// reads and changes the rules of the Windows firewall itself.
        /// </summary>
        public ICollection<IFirewallRule> Rules { get; } = new List<IFirewallRule>();

        private const FirewallProfiles AllProfiles = FirewallProfiles.Domain | FirewallProfiles.Private | FirewallProfiles.Public;

        public IFirewallRule CreateApplicationRule(string name, FirewallAction action, string filename) =>
            CreateApplicationRule(AllProfiles, name, action, filename);

        public IFirewallRule CreateApplicationRule(FirewallProfiles profiles, string name, FirewallAction action, string filename) =>
            new FirewallRules.FirewallWASRuleWin8(name, filename, action, FirewallDirection.Inbound, profiles);

        public IFirewallRule CreatePortRule(string name, FirewallAction action, ushort portNumber, FirewallProtocol protocol) =>
            CreatePortRule(AllProfiles, name, action, portNumber, protocol);

        public IFirewallRule CreatePortRule(FirewallProfiles profiles, string name, FirewallAction action, ushort portNumber, FirewallProtocol protocol) =>
            new FirewallRules.FirewallWASRuleWin8(name, portNumber, action, FirewallDirection.Inbound, profiles) { Protocol = protocol };
    }
}

namespace WindowsFirewallHelper.FirewallRules
{
    public class FirewallWASRuleWin7 : IFirewallRule
    {
        public FirewallWASRuleWin7(string name, string filename, FirewallAction action, FirewallDirection direction, FirewallProfiles profiles)
        {
            Name = name;
            ApplicationName = filename;
            Action = action;
            Direction = direction;
            Profiles = profiles;
        }

        public FirewallWASRuleWin7(string name, ushort port, FirewallAction action, FirewallDirection direction, FirewallProfiles profiles)
            : this(name, (string)null, action, direction, profiles)
        {
            LocalPorts = new[] { port };
        }

        public string Name { get; set; }
        public string Description { get; set; } = "";
        public FirewallAction Action { get; set; }
        public FirewallDirection Direction { get; set; }
        public FirewallProfiles Profiles { get; set; }
        public string ApplicationName { get; set; }
        public string ServiceName { get; set; }
        public ushort[] LocalPorts { get; set; } = new ushort[0];
        public FirewallProtocol Protocol { get; set; } = FirewallProtocol.Any;

        public void Remove() => FirewallManager.Instance.Rules.Remove(this);
    }

    public class FirewallWASRuleWin8 : FirewallWASRuleWin7
    {
        public FirewallWASRuleWin8(string name, string filename, FirewallAction action, FirewallDirection direction, FirewallProfiles profiles)
            : base(name, filename, action, direction, profiles) { }

        public FirewallWASRuleWin8(string name, ushort port, FirewallAction action, FirewallDirection direction, FirewallProfiles profiles)
            : base(name, port, action, direction, profiles) { }
    }
}
