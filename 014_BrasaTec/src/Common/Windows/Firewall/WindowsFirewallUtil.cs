/*
 * Wraps the WindowsFirewallHelper FirewallManager to add allow rules for programs or ports, list
 * rules, and remove them by object or by name. Each add method creates the rule, adds it to the
 * manager's Rules collection and returns it, so the caller can later pass it to Remove.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WindowsFirewallHelper;
using WindowsFirewallHelper.FirewallRules;

namespace BrasaTec.Common.Windows.Firewall
{
    public static class WindowsFirewallUtil
    {
        public static IFirewallRule AddApplication(string ruleName, string exePath,
            FirewallProfiles? firewallProfiles = null)
        {
            IFirewallRule rule;

            // Without profiles, the overload taking no profile argument is used, leaving the
            // choice of profiles to the library.
            if (firewallProfiles != null)
            {
                rule = FirewallManager.Instance.CreateApplicationRule(firewallProfiles.Value, ruleName, FirewallAction.Allow, exePath);
            }
            else
            {
                rule = FirewallManager.Instance.CreateApplicationRule(ruleName, FirewallAction.Allow, exePath);
            }

            FirewallManager.Instance.Rules.Add(rule);

            return rule;
        }

        public static IFirewallRule AddPort(string ruleName, ushort port, FirewallProtocol protocol,
            FirewallProfiles? firewallProfiles = null)
        {
            IFirewallRule rule;

            if (firewallProfiles != null)
            {
                rule = FirewallManager.Instance.CreatePortRule(firewallProfiles.Value, ruleName, FirewallAction.Allow, port, protocol);
            }
            else
            {
                rule = FirewallManager.Instance.CreatePortRule(ruleName, FirewallAction.Allow, port, protocol);
            }

            FirewallManager.Instance.Rules.Add(rule);

            return rule;
        }

        public static List<IFirewallRule> GetAllRules()
        {
            return FirewallManager.Instance.Rules.ToList();
        }

        /// <summary>
        /// Returns false only for a null rule; any other rule returns true once Remove has been
        /// called.
        /// </summary>
        public static bool Remove(IFirewallRule rule)
        {
            if (rule == null)
            {
                return false;
            }

            FirewallManager.Instance.Rules.Remove(rule);
            return true;
        }

        public static bool Remove(string ruleName)
        {
            // Names are compared ignoring case under the invariant culture; SingleOrDefault throws
            // when more than one rule has the name, and no match returns false.
            var rule =
                FirewallManager.Instance.Rules.SingleOrDefault(
                    r => string.Equals(ruleName, r.Name, StringComparison.InvariantCultureIgnoreCase));

            if (rule == null)
            {
                return false;
            }

            FirewallManager.Instance.Rules.Remove(rule);
            return true;
        }
    }
}
