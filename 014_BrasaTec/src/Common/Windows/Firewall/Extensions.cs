/*
 * Extension methods that set direction, service name and description on WindowsFirewallHelper
 * rules.
 */
using WindowsFirewallHelper;
using WindowsFirewallHelper.FirewallRules;

namespace BrasaTec.Common.Windows.Firewall
{
    public static class Extensions
    {
        public static void SetDirectionInbound(this IFirewallRule rule)
        {
            rule.Direction = FirewallDirection.Inbound;
        }

        public static void SetDirectionOutbound(this IFirewallRule rule)
        {
            rule.Direction = FirewallDirection.Outbound;
        }

        public static void SetServiceName(this IFirewallRule rule, string serviceName)
        {
            rule.ServiceName = serviceName;
        }

        public static void SetDescription(this IFirewallRule rule, string description)
        {
            // Description is set only on FirewallWASRuleWin7 and FirewallWASRuleWin8 rules; for
            // any other rule type the call does nothing.
            if (rule is FirewallWASRuleWin7 savedRule7)
            {
                savedRule7.Description = description;
            }

            if (rule is FirewallWASRuleWin8 savedRule8)
            {
                savedRule8.Description = description;
            }
        }
    }
}
