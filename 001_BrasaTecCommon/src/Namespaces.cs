// Namespaces that files of this library name in a using directive without taking a type from
// them (Memory.cs: Comm; NetworkStatusPortStruct.cs: Exceptions; ODBCUtil.cs: ODBC.Enumeration).
// Declaring them lets those usings resolve; they hold no types.
namespace BrasaTec.Common.Comm { }
namespace BrasaTec.Common.Exceptions { }
namespace BrasaTec.Common.ODBC.Enumeration { }
