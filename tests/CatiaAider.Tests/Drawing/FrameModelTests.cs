using System;
using System.Linq;
using System.Numerics;
using CatiaAider.Modules.DrawingModule.Models;
using Xunit;

namespace CatiaAider.Tests.Drawing;

// The sheet frames: size per frame type, and the frame chosen for a drawing's views.
public class FrameModelTests
{
    [Fact]
    public void FrameType_GivesItsPaperSize_AndATypeWithoutSizeThrows()
    {
        var types = new[] { FrameType.A4, FrameType.A3, FrameType.A2, FrameType.A1, FrameType.A0 };
        Assert.Equal(new[] { new Vector2(300, 187.5f), new(420, 297), new(594, 420), new(840, 594), new(1188, 840) },
            types.Select(t => new FrameModel(t, 1).WidthAndHeight));
        Assert.Equal(new Vector2(594, 489), new FrameModel(FrameType.A0, 3, isOneSheet: true).FrameCenterPoint);
        Assert.Throws<ArgumentOutOfRangeException>(() => new FrameModel(FrameType.A4H, 1));
    }

    [Fact]
    public void GetCorrectFrame_PreviewIsA4_AnEnlargedViewGetsTheSmallestFrameItFits_ElseTheDefault()
    {
        var preview = FrameModel.GetCorrectFrame(null, new CATViewsModel { ViewScale = 3 }, 2, true);
        Assert.Equal((FrameType.A4, 3), (preview.FrameType, preview.Scale));

        var session = new DrawingSession();
        var vm = session.Vm;
        vm.CatiaModelList = [new CatiaModel { FisrtEleDatumList = [500, 120] }];
        // 500 mm fits neither A3 nor A2 at 1:1 (inside the 25/5 mm margins), but A3 at 1:2.
        var enlarged = FrameModel.GetCorrectFrame(vm, new CATViewsModel { ViewScale = 2, ViewWidth = 100, ViewHeight = 80 }, 0, true);
        Assert.Equal((FrameType.A3, 2, true), (enlarged.FrameType, enlarged.Scale, vm.ScaleLock));

        var normal = FrameModel.GetCorrectFrame(vm, new CATViewsModel(), 0, true);
        Assert.Equal((FrameType.A3, 1), (normal.FrameType, normal.Scale));

        // A view too large for every frame up to 1:4 gets the largest frame at 1:4.
        vm.CatiaModelList = [new CatiaModel { FisrtEleDatumList = [6000, 120] }];
        var oversized = FrameModel.GetCorrectFrame(vm, new CATViewsModel { ViewScale = 2, ViewWidth = 100, ViewHeight = 80 }, 0, true);
        Assert.Equal((FrameType.A0, 4), (oversized.FrameType, oversized.Scale));
    }
}
