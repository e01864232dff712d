using CatiaAider.Domain.Dtos;
using CatiaAider.Modules.CreateHolesModule.Service;
using CatiaAider.UserControls.Controls.CreateHole.Models;
using Prism.Commands;

namespace CatiaAider.Modules.CreateHolesModule.ViewModels
{
    /// <summary>
    /// The page of CreateHolesModuleView (found by its name). FinalAction builds the hole groups with their
    /// stored templates and commands, and reads the colour templates and the standard sizes.
    /// </summary>
    public partial class CreateHolesModuleViewModel : CreateHolesViewModelBase
    {
        public override void FinalAction()
        {
            foreach (var (name, code, description) in Layouts)
            {
                var group = new HoleLayoutGroupViewModel(code, new LayoutDiagram(name, description), _templates, this);
                group.InitCommands(new DelegateCommand<string>(holeType => Animate(_ => { }, () => CreateHolesByEdgeAndFaceImpl.ProcessHoleSet(holeType, group))),
                    new DelegateCommand(() => ExcuteAction(() => AddTemplate(group))),
                    new DelegateCommand(() => ExcuteAction(() => ModifyTemplate(group))),
                    new DelegateCommand(() => ExcuteAction(() => DeleteTemplate(group))));
                group.HookParentChanges();
                group.FinalAction();
                HoleLayoutGroups[name] = group;
            }

            ReloadColorTemplates();
            if (Task.Run(() => _matchInfos.GetAllAsync()).GetAwaiter().GetResult().Body is List<MatchInfoModelDto> models)
                models.ForEach(CounterboredModels.Add);
        }
    }
}
