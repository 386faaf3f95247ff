// Namespaces that Program.cs names in using directives without taking a type from them.
// Declaring them lets those usings resolve; they hold no types.
namespace BrasaTec.Common.Messaging.SingleInstanceApp { }
namespace BrasaTec.Common.Native.Kernel32 { }
namespace BrasaTec.Common.Text { }
namespace BrasaTec.Common.UI.Forms { }
namespace BrasaTec.Common.Utilities { }
