/*
 * Marks a section and key for removal; no existing value is read.
 */
namespace BrasaTec.Common.Settings
{
    public class DeleteIniEntry : IniEntry
    {
        public DeleteIniEntry(int version, string section, string key) : base(version, section, key, null)
        {
            ToDelete = true;
        }
    }
}
