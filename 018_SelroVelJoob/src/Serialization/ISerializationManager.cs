namespace SelroVel.Joob.Serialization
{
    /// <summary>
    /// Keeps one instance per identity while JOOB objects are serialized or deserialized; set
    /// <see cref="JoobObject"/>'s serialization manager to have objects interned as they pass.
    /// </summary>
    internal interface ISerializationManager
    {
        void Intern(JoobObject joobObject);

        /// <summary>The object already interned under the key (an identity or an object id).</summary>
        bool TryGetValue(string key, out JoobObject joobObject);
    }
}
