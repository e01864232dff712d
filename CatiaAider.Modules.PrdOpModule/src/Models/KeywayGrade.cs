/*
 * Defines three keyway grades, with fixed numeric values from 0 to 2.
 */
namespace CatiaAider.Modules.PrdOpModule.Models
{
    public enum KeywayGrade
    {
        Sliding = 0,
        Normal = 1,
        Precision = 2
    }
}
