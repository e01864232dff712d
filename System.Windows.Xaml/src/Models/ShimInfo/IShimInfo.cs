namespace System.Windows.Xaml.Models.ShimInfo
{
    /// <summary>Marks the shim descriptions (ShimInfoBase and its subclasses).</summary>
    public interface IShimInfo
    {
    }
}
