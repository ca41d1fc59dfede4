namespace GameFramework.SimpleCanvasView
{
    /// <summary>
    /// Keeps the namespace, which views import but take nothing from.
    /// </summary>
    internal static class SimpleCanvasViewNamespace
    {
    }
}
