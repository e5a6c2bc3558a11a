// Stand-ins for the namespaces that the game names only in `using` lines (EZCameraShake, cakeslice, Stores, Security):
// nothing from them is used, so each holds one empty internal class, just so that the namespace exists.

namespace EZCameraShake
{
    internal static class Empty
    {
    }
}

namespace cakeslice
{
    internal static class Empty
    {
    }
}

namespace Stores
{
    internal static class Empty
    {
    }
}

namespace Security
{
    internal static class Empty
    {
    }
}
