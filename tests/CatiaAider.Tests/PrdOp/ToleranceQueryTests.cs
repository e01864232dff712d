using CatiaAider.Modules.PrdOpModule.Models;
using Xunit;

namespace CatiaAider.Tests.PrdOp;

// The tolerance query computes ISO 286 limit deviations (µm) from a code, an IT grade and a size.
public class ToleranceQueryTests
{
    [Theory]
    [InlineData(true, "H", 7, 25, 21, 0)]        // A..H: EI from the table, ES = EI + IT
    [InlineData(true, "P", 7, 25, -14, -35)]     // P..R up to IT7: ES = -ei + delta
    [InlineData(true, "N", 9, 5, 0, -30)]        // N above IT8 and 3 mm: ES 0
    [InlineData(true, "K", 7, 2, 0, -10)]        // up to 3 mm no delta
    [InlineData(true, "M", 6, 300, -9, -41)]     // the M6 250..315 exception
    [InlineData(true, "J", 7, 25, 12, -9)]       // J is listed per grade
    [InlineData(true, "JS", 6, 25, 6.5, -6.5)]
    [InlineData(false, "f", 7, 25, -20, -41)]    // a..h: es from the table
    [InlineData(false, "u", 6, 25, 61, 48)]      // j..u: ei from the table, sub-range 24..30
    [InlineData(false, "k", 8, 25, 33, 0)]       // k has ei only for IT4..IT7
    [InlineData(false, "j", 6, 25, 9, -4)]
    public void KnownCodesAndSizes_GiveTheIsoDeviations(bool isHole, string code, int grade, double size, double upper, double lower)
    {
        Assert.True(ToleranceQueryService.TryQuery(isHole, code, grade, size, out var result, out var error), error);
        Assert.Null(error);
        Assert.Equal((upper, lower), (result.Upper, result.Lower));
    }

    [Fact]
    public void RangeBoundary_BelongsToTheLowerRange()
    {
        ToleranceQueryService.TryQuery(true, "H", 7, 18, out var at18, out _);
        ToleranceQueryService.TryQuery(true, "H", 7, 18.5, out var above, out _);
        Assert.Equal((18d, 21d), (at18.Upper, above.Upper));
    }

    [Theory]
    [InlineData(true, "H", 7, 0, "Out of range")]
    [InlineData(true, "ZZ", 7, 500.1, "Out of range")]  // size is checked before the code
    [InlineData(false, "h", 7, double.NaN, "Out of range")]
    [InlineData(true, "A", 11, 0.5, "Out of range")]     // A is not defined up to 1 mm
    [InlineData(true, "K", 9, 25, "Out of range")]       // K above IT8 only up to 3 mm
    [InlineData(true, "AB", 7, 25, "Unsupported hole code")]
    [InlineData(false, "ac", 7, 25, "Unsupported shaft code")]
    [InlineData(true, "H", 14, 25, "Unsupported grade")]
    public void Failures_ReportTheirReason_AndAZeroResult(bool isHole, string code, int grade, double size, string expected)
    {
        Assert.False(ToleranceQueryService.TryQuery(isHole, code, grade, size, out var result, out var error));
        Assert.Equal(expected, error);
        Assert.Equal((0d, 0d), (result.Upper, result.Lower));
    }
}
