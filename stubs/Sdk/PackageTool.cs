// Stands in for the PackageTool namespace, which the game imports but does not use.
namespace PackageTool
{
    internal static class Placeholder
    {
    }
}
