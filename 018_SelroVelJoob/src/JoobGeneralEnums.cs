/*
 * Option enums shared across the library for duplicates, key order, case sensitivity and
 * notification kind.
 */
using NetDB = SelroVel.Joob.MetaSchema;

namespace SelroVel.Joob
{
    public enum DuplicationOption
    {
        NotAllowed,
        Allowed
    }

    public enum KeyOrderOption
    {
        Descending,
        Ascending,
        /// <summary>
        /// Alias with the same value as Ascending, so both names compare equal.
        /// </summary>
        Ascend = Ascending,
    }

    public enum CaseSensitivityOption
    {
        Insensitive,
        Sensitive,
        CaseInsensitive = Insensitive,
        CaseSensitive = Sensitive,
    }

    public enum NotificationType
    {
        /// <exclude />
        LocalNotifyType = 0,
        /// <exclude />
        SdeNotifyType = 1,
        /// <exclude />
        SdsNotifyType = 2
    }
}
