using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("BrasaTecWrappers.Tests")]
