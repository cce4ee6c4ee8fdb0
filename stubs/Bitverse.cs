// Stand-in for the Bitverse GUI library: the game's scripts name these namespaces in using lines only and call nothing
// in them, so each namespace holds just one internal placeholder class (a namespace needs a type to exist).

namespace Bitverse.Unity.Gui
{
    internal static class Placeholder { }
}

namespace Bitverse.Unity.Gui.Builder
{
    internal static class Placeholder { }
}

namespace Bitverse.View
{
    internal static class Placeholder { }
}
