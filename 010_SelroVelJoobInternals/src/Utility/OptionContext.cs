/*
 * Bundles the state of one option match (the option, its name and its index) with the owning set
 * and a value collection tied to this context.
 */
namespace SelroVel.Joob.Internals.Utility
{
    public class OptionContext
    {
        public OptionContext (OptionSet set)
        {
            OptionSet = set;
            OptionValues = new OptionValueCollection (this);
        }

        public Option  Option        { get; set; }
        public string  OptionName    { get; set; }
        public int     OptionIndex   { get; set; }

        public OptionSet OptionSet  { get; private set; }
        public OptionValueCollection OptionValues { get; private set; }
    }

}
