/*
 * Lists the results of a 45-degree cut check: None for success, otherwise the edge or geometric
 * condition that failed.
 */
namespace CatiaAider.Modules.PrdOpModule.Services
{
    public enum FortyFiveDegreeCutError
    {
        /// <summary>
        /// Zero is also the default value of any unset field of this type.
        /// </summary>
        None = 0,
        FirstEdgeDegenerate = 1,
        SecondEdgeDegenerate = 2,
        ThirdEdgeDegenerate = 3,
        SecondEdgeNotParallel = 4,
        ThirdEdgeNotPerpendicular = 5,
        EdgesDoNotMeet = 6,
        ProjectedEdgesDoNotMatch = 7,
        DirectionNotResolvable = 8,
        InvalidCutLine = 9
    }
}
