using CatiaAider.Modules.TextSketchModule.Models;

namespace CatiaAider.Modules.TextSketchModule.ViewModels
{
    /// <summary>
    /// 底板候选版本项。
    /// </summary>
    public sealed record BaseGridPreviewCandidateItem(
        int Index,
        BaseGridLabelCandidate Candidate,
        string Description);
}
