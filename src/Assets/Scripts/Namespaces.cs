// Namespaces that the scripts name in their using lines.
namespace Interlude { }
namespace Interlude.Singleton { }
namespace EX { }
