namespace SelroVel.Joob;

using System.Collections.ObjectModel;
using System.Security;

/// <summary>
/// This interface is implemented by generated code that allows Keys to be defined in .Net Framework.
/// </summary>
public interface IJoobDictionaryKey {
    /// <summary>
    /// Keys and Descriptors are read-only views; values change only through AssignKey.
    /// </summary>
    ReadOnlyCollection<object> Keys { get; }

    ReadOnlyCollection<IKeyDescriptor> Descriptors { get; }

    [SecurityCritical]
    void AssignKey(int index, object value);
}
