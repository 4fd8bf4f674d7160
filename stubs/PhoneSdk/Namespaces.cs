// Stand-in for the phone SDK's namespaces that the game imports but uses nothing from (one placeholder type each).
namespace NativeLib
{
    internal static class Placeholder { }
}

namespace Native2DPlugin
{
    internal static class Placeholder { }
}

namespace WelleRia.Data
{
    internal static class Placeholder { }
}

namespace AdPublishForPanda
{
    internal static class Placeholder { }
}
