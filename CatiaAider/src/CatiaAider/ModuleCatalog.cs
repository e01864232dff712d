using System;
using System.Collections.Generic;
using System.Linq;
using CatiaAider.Modules.AddProductModule;
using CatiaAider.Modules.BoltInsertModule;
using CatiaAider.Modules.CreateHolesModule;
using CatiaAider.Modules.DrawingModule;
using CatiaAider.Modules.HomeModule;
using CatiaAider.Modules.ModelingHelpModule;
using CatiaAider.Modules.PrdOpModule;
using CatiaAider.Modules.RePartNumberModule;
using CatiaAider.Modules.SetColorModule;
using CatiaAider.Modules.TextSketchModule;
using CatiaAider.Modules.ToExcelModule;
using CatiaAider.Modules.VolumFormateModule;
using Prism;
using Prism.Modularity;

namespace CatiaAider;

/// <summary>
/// Every module profile in the repository, in load order. A module joins the program with one line
/// here.
/// </summary>
public static class ModuleCatalog
{
    public static readonly Type[] Modules =
    {
        typeof(HomeModuleProfile),
        typeof(ProductOperateModuleProfile),
        typeof(TextSketchModuleProfile),
        typeof(AddProductModuleProfile),
        typeof(ModelingHelpModuleProfile),
        typeof(ToExcelModuleProfile),
        typeof(CreateHolesModuleProfile),
        typeof(VolumFormateModuleProfile),
        typeof(RePartNumberModuleProfile),
        typeof(DrawingModuleProfile),
        typeof(BoltInsertModuleProfile),
        typeof(HoleCheckModuleProfile),
        typeof(SetColorModuleProfile),
    };

    /// <summary>
    /// Loads the modules as Prism does: RegisterTypes on each, then the container is built, then
    /// OnInitialized on each.
    /// </summary>
    public static void Load(PrismContainer container, Action build)
    {
        var loaded = Modules.Select(type => (IModule)Activator.CreateInstance(type)).ToList();
        loaded.ForEach(module => module.RegisterTypes(container));
        build();
        loaded.ForEach(module => module.OnInitialized(container));
    }
}
