using NetDB = SelroVel.Joob.MetaSchema;

namespace SelroVel.Joob.Client
{
    /// <summary>
    /// Volatility of an object instance.
    /// </summary>
    public enum JoobObjectVolatility
    {
        /// <exclude/>
        Volatile,

        /// <exclude/>
        Frozen,

        /// <exclude/>
        Stable
    }
}
