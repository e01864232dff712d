using System;
using System.Numerics;
using CatiaAider.Modules.DrawingModule.Extensions;
using CatiaAider.Modules.DrawingModule.ViewModels;
using CatiaAider.Modules.DrawingModule.Views;
using CatiaAider.Modules.ProductStructureModule.Events;
using Prism.Events;
using Prism.Ioc;
using Prism.Modularity;

namespace CatiaAider.Modules.DrawingModule;

public class DrawingModuleProfile : IModule
{
    public void OnInitialized(IContainerProvider containerProvider)
    {
        // ProjectModel.GetHVDirection asks which way the isometric view looks: the active 3D viewer's sight direction,
        // scaled so that its largest component is ±1 (it weighs the direction as a sum of axes, such as z + -y).
        containerProvider.Resolve<IEventAggregator>().GetEvent<GetIsometricCameraReasonableData>().Subscribe(e =>
        {
            var sight = new object[3];
            SelectElementFromCatiaModel.Viewer?.Viewpoint3D.GetSightDirection(ref sight);
            var direction = new Vector3(Convert.ToSingle(sight[0]), Convert.ToSingle(sight[1]), Convert.ToSingle(sight[2]));
            var size = Vector3.Abs(direction);
            e.SaveDirection = direction / MathF.Max(size.X, MathF.Max(size.Y, size.Z));
        });
    }

    public void RegisterTypes(IContainerRegistry containerRegistry)
    {
        // The side menu navigates to "DrawingView".
        containerRegistry.RegisterForNavigation<DrawingView>();
        // The drawing page's view model takes its settings page.
        containerRegistry.Register<DrawingSettingViewModel>();
    }
}
