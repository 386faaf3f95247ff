namespace SelroVel.Joob
{
    /// <summary>
    /// Marks the metadata classes (the *_Metadata types of the domain classes) that
    /// <see cref="MetadataCache{T}"/> loads and keeps per connection.
    /// </summary>
    public interface IDomainMetadata
    {
    }
}
