using System.Runtime.CompilerServices;

// The tests drive MainForm through its internal members.
[assembly: InternalsVisibleTo("BrasaTecODBCTest.Tests")]
