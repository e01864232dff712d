using System;
using System.Collections.Generic;
using CatiaAider.Domain.Service;
using CatiaAider.Modules.CreateHolesModule.ViewModels;
using CatiaAider.Tests.Domain;
using CatiaInterop.Shared.Base;
using CatiaInterop.Shared.Connection;
using CatiaStandIn;
using Prism.Events;
using Xunit;

namespace CatiaAider.Tests.CreateHoles;

/// <summary>A stand-in CATIA with an active part document, the messages the program shows, and a temporary database.</summary>
sealed class CatiaSession : IDisposable
{
    public readonly StandInApplication App = new();
    public readonly List<string> Messages = new();
    private readonly TempDb _db = new();

    public CatiaSession(string docType = "Part")
    {
        Catia.Instance.App = App;
        MessageBoxHelper.Show = Messages.Add;
        Document = (StandInDocument)App.Documents.Add(docType);
    }

    public StandInDocument Document { get; }

    public StandInPart Part => ((StandInPartDocument)Document).Part;

    /// <summary>The create-holes page as the program builds it, over the temporary database.</summary>
    public CreateHolesModuleViewModel Page()
    {
        var context = _db.Open();
        var page = new CreateHolesModuleViewModel(new EventAggregator(), new HoleDimensionTemplateService(context, TempDb.Mapper),
            new HoleColorModelService(context, TempDb.Mapper), new MatchInfoModelService(context, TempDb.Mapper));
        page.FinalAction();
        return page;
    }

    /// <summary>An edge from start to end, picked.</summary>
    public StandInEdge PickEdge(float[] start, float[] end, StandInProduct leaf = null) => Pick(new StandInEdge
    {
        Measure = new MeasureData { PointsOnCurve = [start[0], start[1], start[2], 0, 0, 0, end[0], end[1], end[2]] }
    }, leaf);

    /// <summary>A planar face through the centre with the given normal (X and Y of the part when it is Z), picked.</summary>
    public StandInFace PickFace(double[] centre, StandInProduct leaf = null, double[] plane = null) => Pick(new StandInFace
    {
        Measure = new MeasureData { Cog = centre, Plane = plane ?? [0, 0, 0, 1, 0, 0, 0, 1, 0] }
    }, leaf);

    public T Pick<T>(T item, StandInProduct leaf = null) where T : INFITF.AnyObject
    {
        Document.Selection.Add(item, leaf);
        return item;
    }

    public void Dispose()
    {
        Catia.Instance.App = null;
        MessageBoxHelper.Show = null;
        _db.Dispose();
    }
}
