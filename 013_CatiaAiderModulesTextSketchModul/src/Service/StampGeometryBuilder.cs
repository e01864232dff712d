namespace CatiaAider.Modules.TextSketchModule.Service
{
    /// <summary>
    /// Static class, so it cannot be instantiated and holds no per-instance state.
    /// </summary>
    public static class StampGeometryBuilder
    {
    }
}
