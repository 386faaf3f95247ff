using NetDB = SelroVel.Joob.MetaSchema;

namespace SelroVel.Joob
{
    /// <summary>
    /// Enumerates through the non-generic IEnumerable, so elements are typed as object.
    /// </summary>
    public interface IPrimitiveArray : System.Collections.IEnumerable
    {
        /// <summary>
        /// Copy the entire contents of this collection into target.
        /// </summary>
        /// <param name="target">Collection to copy into</param>
        void CopyTo(IPrimitiveArray target);
    }
}
