/*
 * Holds one row of a sunk-key size table per instance and a fixed catalog of 32 such rows, 6 of
 * them flagged deprecated, built once by the static constructor. Each row has the key width and
 * height, keyway tolerance text for each fit column, the shaft and hub depths, and the shaft
 * diameter bounds. Every value is set in the constructor and read back through getter-only
 * properties. Display strings are formatted from the stored numbers on each read, and the two
 * tolerance methods pick a column by KeywayGrade.
 */
using System;
using System.Collections.Generic;

namespace CatiaAider.Modules.PrdOpModule.Models;

public class SunkKeyModel
{
    /// <summary>
    /// Key height, filled from the constructor's h argument, which is the second numeric parameter
    /// even though this field is declared before width.
    /// </summary>
    private readonly Double _height;
    private readonly Double _width;
    private readonly Boolean _isDeprecated;
    private readonly String _tolH9;
    /// <summary>
    /// Each tolerance column is kept as display text, either as upper/lower deviations such as
    /// "+0.040/+0.020" or as a symmetric "±" value; nothing here parses it into numbers.
    /// </summary>
    private readonly String _tolD10;
    private readonly String _tolN9;
    private readonly String _tolJs9;
    private readonly String _tolP9;
    private readonly String _rRange;
    /// <summary>
    /// Keyway depths in the shaft and in the hub come from the constructor's t1 and t2, and the
    /// single _depthTolerance string applies to both.
    /// </summary>
    private readonly Double _shaftDepth;
    private readonly Double _hubDepth;
    private readonly String _depthTolerance;
    /// <summary>
    /// Shaft diameter bounds for this size. Neighbouring rows share or overlap bounds: 22 is the
    /// upper bound of the 6 × 6 row and the lower bound of the 8 × 7 row, and it lies inside the 7
    /// × 7 row's 20–25. A lookup by diameter can therefore match more than one row.
    /// </summary>
    private readonly Int32 _dMin;
    private readonly Int32 _dMax;
    /// <summary>
    /// Shared by all instances and assigned once, from the static constructor.
    /// </summary>
    private static readonly IReadOnlyList<SunkKeyModel> _catalog;

    
    /// <summary>
    /// Arguments come in table order: width b first, then height h, the five tolerance columns, the
    /// r text, the two depths, the depth tolerance and the diameter bounds. Swapping b and h would
    /// transpose every designation, because both are plain doubles and the compiler cannot catch
    /// the mix-up.
    /// </summary>
    public SunkKeyModel(Double b, Double h, Boolean isDeprecated, String tolH9, String tolD10, String tolN9,
	    String tolJs9, String tolP9, String rRange, Double t1, Double t2, String t1T2Tolerance, Int32 dMin,
	    Int32 dMax)
    {
	_height = h;
	_width = b;
	_isDeprecated = isDeprecated;
	_tolH9 = tolH9;
	_tolD10 = tolD10;
	_tolN9 = tolN9;
	_tolJs9 = tolJs9;
	_tolP9 = tolP9;
	_rRange = rRange;
	_shaftDepth = t1;
	_hubDepth = t2;
	_depthTolerance = t1T2Tolerance;
	_dMin = dMin;
	_dMax = dMax;
    }
    
    public Double Width
    {
	
	get
	{
	    return _width;
	}
    }

    
    public Double Height
    {
	
	get
	{
	    return _height;
	}
    }

    
    public Boolean IsDeprecated
    {
	
	get
	{
	    return _isDeprecated;
	}
    }

    
    public String TolH9
    {
	
	get
	{
	    return _tolH9;
	}
    }

    
    public String TolD10
    {
	
	get
	{
	    return _tolD10;
	}
    }

    
    public String TolN9
    {
	
	get
	{
	    return _tolN9;
	}
    }

    
    public String TolJs9
    {
	
	get
	{
	    return _tolJs9;
	}
    }

    
    public String TolP9
    {
	
	get
	{
	    return _tolP9;
	}
    }

    
    public String RRange
    {
	
	get
	{
	    return _rRange;
	}
    }

    
    public Double ShaftDepth
    {
	
	get
	{
	    return _shaftDepth;
	}
    }

    
    public Double HubDepth
    {
	
	get
	{
	    return _hubDepth;
	}
    }

    
    public String T1T2Tolerance
    {
	
	get
	{
	    return _depthTolerance;
	}
    }

    
    public Int32 DMin
    {
	
	get
	{
	    return _dMin;
	}
    }

    
    public Int32 DMax
    {
	
	get
	{
	    return _dMax;
	}
    }

    /// <summary>
    /// Formats width then height with default double formatting, so the 8.0, 7.0 row reads "8 × 7".
    /// </summary>
    public String Designation
    {
	
	get
	{
	    return $"{_width} × {_height}";
	}
    }

    /// <summary>
    /// Reads the same field as Width.
    /// </summary>
    public Double BaseSize
    {
	
	get
	{
	    return _width;
	}
    }

    /// <summary>
    /// Joins the two integer bounds with a tilde, giving "22~30" for the 8 × 7 row.
    /// </summary>
    public String ShaftRange
    {
	
	get
	{
	    return $"{_dMin}~{_dMax}";
	}
    }

    /// <summary>
    /// Keyway width tolerance on the shaft side. Normal gives N9 and Precision gives P9; any other
    /// grade, including values added to the enum later, falls through to H9.
    /// </summary>
    public String GetB1Tolerance(KeywayGrade grade)
    {
	if (grade == KeywayGrade.Normal)
	{
	    return TolN9;
	}

	if (grade != KeywayGrade.Precision)
	{
	    return TolH9;
	}

	// For the 8 × 7 row, Precision returns "-0.008/-0.044" here, the same text that GetB2Tolerance
	// gives.
	return TolP9;
    }

    /// <summary>
    /// Keyway width tolerance on the hub side. Normal gives Js9 and Precision gives P9, the same column
    /// as the shaft side; any other grade falls through to D10.
    /// </summary>
    public String GetB2Tolerance(KeywayGrade grade)
    {
	// For the 8 × 7 row, Normal returns "±0.018" here, while GetB1Tolerance returns
	// "-0.007/-0.043".
	if (grade == KeywayGrade.Normal)
	{
	    return TolJs9;
	}

	if (grade != KeywayGrade.Precision)
	{
	    return TolD10;
	}

	return TolP9;
    }

    /// <summary>
    /// Returns the same list instance on every read. Rows are ordered by ascending width from 2 × 2
    /// to 100 × 50, with deprecated sizes kept in place between the current ones.
    /// </summary>
    public static IReadOnlyList<SunkKeyModel> Catalog
    {
	
	get
	{
	    return _catalog;
	}
    }

    /// <summary>
    /// The runtime runs this once, before the first read of Catalog or the first construction of an
    /// instance, so the table is complete before any caller sees it. Each row passes isDeprecated
    /// by name, while every other value is positional and must follow the constructor's order.
    /// </summary>
    static SunkKeyModel()
    {
	IReadOnlyList<SunkKeyModel> obj = new List<SunkKeyModel>
	{
	    new SunkKeyModel(2.0, 2.0, isDeprecated: false, "+0.025/0", "+0.040/+0.020", "-0.004/-0.029",
		"±0.0125", "-0.006/-0.031", "+0.025/0", 1.2, 1.0, "+0.1/0", 6, 8),
	    new SunkKeyModel(3.0, 3.0, isDeprecated: false, "+0.025/0", "+0.040/+0.020", "-0.004/-0.029",
		"±0.0125", "-0.006/-0.031", "+0.025/0", 1.8, 1.4, "+0.1/0", 8, 10),
	    new SunkKeyModel(4.0, 4.0, isDeprecated: false, "+0.030/0", "+0.047/+0.025", "-0.006/-0.035",
		"±0.015", "-0.007/-0.037", "+0.030/0", 2.5, 1.8, "+0.1/0", 10, 12),
	    new SunkKeyModel(5.0, 5.0, isDeprecated: false, "+0.030/0", "+0.047/+0.025", "-0.006/-0.035",
		"±0.015", "-0.007/-0.037", "+0.030/0", 3.0, 2.3, "+0.1/0", 12, 17),
	    new SunkKeyModel(6.0, 6.0, isDeprecated: false, "+0.030/0", "+0.047/+0.025", "-0.006/-0.035",
		"±0.015", "-0.007/-0.037", "+0.030/0", 3.5, 2.8, "+0.1/0", 17, 22),
	    new SunkKeyModel(7.0, 7.0, isDeprecated: true, "+0.030/0", "+0.047/+0.025", "-0.006/-0.035",
		"±0.015", "-0.007/-0.037", "+0.030/0", 4.0, 3.0, "+0.1/0", 20, 25),
	    new SunkKeyModel(8.0, 7.0, isDeprecated: false, "+0.036/0", "+0.058/+0.031", "-0.007/-0.043",
		"±0.018", "-0.008/-0.044", "+0.036/0", 4.0, 3.3, "+0.1/0", 22, 30),
	    new SunkKeyModel(10.0, 8.0, isDeprecated: false, "+0.036/0", "+0.058/+0.031", "-0.007/-0.043",
		"±0.018", "-0.008/-0.044", "+0.036/0", 5.0, 3.3, "+0.1/0", 30, 38),
	    new SunkKeyModel(12.0, 8.0, isDeprecated: false, "+0.043/0", "+0.070/+0.038", "-0.008/-0.051",
		"±0.0215", "-0.010/-0.052", "+0.043/0", 5.0, 3.3, "+0.1/0", 38, 44),
	    new SunkKeyModel(14.0, 9.0, isDeprecated: false, "+0.043/0", "+0.070/+0.038", "-0.008/-0.051",
		"±0.0215", "-0.010/-0.052", "+0.043/0", 5.5, 3.8, "+0.1/0", 44, 50),
	    new SunkKeyModel(15.0, 10.0, isDeprecated: true, "+0.043/0", "+0.070/+0.038", "-0.008/-0.051", "",
		"-0.010/-0.052", "+0.043/0", 5.0, 5.0, "+0.1/0", 50, 55),
	    new SunkKeyModel(16.0, 10.0, isDeprecated: false, "+0.043/0", "+0.070/+0.038", "-0.008/-0.051",
		"±0.0215", "-0.010/-0.052", "+0.043/0", 6.0, 4.3, "", 50, 58),
	    new SunkKeyModel(18.0, 11.0, isDeprecated: false, "+0.043/0", "+0.070/+0.038", "-0.008/-0.051",
		"±0.0215", "-0.010/-0.052", "+0.043/0", 7.0, 4.4, "+0.1/0", 58, 65),
	    new SunkKeyModel(20.0, 12.0, isDeprecated: false, "+0.052/0", "+0.085/+0.046", "-0.009/-0.061",
		"±0.026", "-0.012/-0.063", "+0.052/0", 7.5, 4.9, "", 65, 75),
	    new SunkKeyModel(22.0, 14.0, isDeprecated: false, "+0.052/0", "+0.085/+0.046", "-0.009/-0.061",
		"±0.026", "-0.012/-0.063", "+0.052/0", 9.0, 5.4, "+0.1/0", 75, 85),
	    new SunkKeyModel(24.0, 16.0, isDeprecated: true, "+0.052/0", "+0.085/+0.046", "-0.009/-0.061", "",
		"-0.012/-0.063", "+0.052/0", 8.0, 8.0, "+0.1/0", 80, 90),
	    new SunkKeyModel(25.0, 14.0, isDeprecated: false, "+0.052/0", "+0.085/+0.046", "-0.009/-0.061",
		"±0.026", "-0.012/-0.063", "+0.052/0", 9.0, 5.4, "+0.1/0", 85, 95),
	    new SunkKeyModel(28.0, 16.0, isDeprecated: false, "+0.052/0", "+0.085/+0.046", "-0.010/-0.061",
		"±0.0315", "-0.014/-0.067", "+0.052/0", 10.0, 6.4, "+0.1/0", 95, 110),
	    new SunkKeyModel(32.0, 18.0, isDeprecated: false, "+0.062/0", "+0.101/+0.055", "-0.011/-0.074",
		"±0.031", "-0.014/-0.074", "+0.062/0", 11.0, 7.4, "+0.1/0", 110, 130),
	    new SunkKeyModel(35.0, 22.0, isDeprecated: true, "+0.062/0", "+0.101/+0.055", "-0.011/-0.074", "",
		"-0.014/-0.074", "+0.062/0", 11.0, 11.0, "+0.1/0", 125, 140),
	    new SunkKeyModel(36.0, 20.0, isDeprecated: false, "+0.062/0", "+0.101/+0.055", "-0.011/-0.074",
		"±0.031", "-0.014/-0.074", "+0.062/0", 12.0, 8.4, "+0.1/0", 130, 150),
	    new SunkKeyModel(38.0, 24.0, isDeprecated: true, "+0.062/0", "+0.101/+0.055", "-0.011/-0.074", "",
		"-0.014/-0.074", "+0.062/0", 12.0, 12.0, "+0.1/0", 140, 160),
	    new SunkKeyModel(40.0, 22.0, isDeprecated: false, "+0.062/0", "+0.101/+0.055", "-0.011/-0.074",
		"±0.031", "-0.014/-0.074", "+0.062/0", 13.0, 9.4, "+0.1/0", 150, 170),
	    new SunkKeyModel(42.0, 26.0, isDeprecated: true, "+0.062/0", "+0.101/+0.055", "-0.011/-0.074", "",
		"-0.014/-0.074", "+0.062/0", 13.0, 13.0, "+0.1/0", 160, 180),
	    new SunkKeyModel(45.0, 25.0, isDeprecated: false, "+0.062/0", "+0.101/+0.055", "-0.012/-0.075",
		"±0.031", "-0.014/-0.074", "+0.062/0", 15.0, 10.4, "+0.1/0", 170, 200),
	    new SunkKeyModel(50.0, 28.0, isDeprecated: false, "+0.062/0", "+0.101/+0.055", "-0.012/-0.075",
		"±0.031", "-0.014/-0.074", "+0.062/0", 17.0, 11.4, "+0.1/0", 200, 230),
	    new SunkKeyModel(56.0, 32.0, isDeprecated: false, "+0.074/0", "+0.120/+0.065", "-0.014/-0.088",
		"±0.037", "-0.017/-0.088", "+0.074/0", 20.0, 12.4, "+0.1/0", 230, 260),
	    new SunkKeyModel(63.0, 32.0, isDeprecated: false, "+0.074/0", "+0.120/+0.065", "-0.014/-0.088",
		"±0.037", "-0.017/-0.088", "+0.074/0", 20.0, 12.4, "+0.1/0", 260, 290),
	    new SunkKeyModel(70.0, 36.0, isDeprecated: false, "+0.074/0", "+0.120/+0.065", "-0.014/-0.088",
		"±0.037", "-0.017/-0.088", "+0.074/0", 22.0, 14.4, "+0.1/0", 290, 330),
	    new SunkKeyModel(80.0, 40.0, isDeprecated: false, "+0.074/0", "+0.120/+0.065", "-0.014/-0.088",
		"±0.037", "-0.017/-0.088", "+0.074/0", 25.0, 15.4, "+0.1/0", 330, 380),
	    new SunkKeyModel(90.0, 45.0, isDeprecated: false, "+0.087/0", "+0.149/+0.080", "-0.016/-0.103",
		"±0.0435", "-0.020/-0.103", "+0.087/0", 28.0, 17.4, "+0.1/0", 380, 440),
	    new SunkKeyModel(100.0, 50.0, isDeprecated: false, "+0.087/0", "+0.149/+0.080", "-0.016/-0.103",
		"±0.0435", "-0.020/-0.103", "+0.087/0", 31.0, 19.5, "+0.1/0", 440, 500)
	};
	// The list is stored only after every row has been built. Because it is typed as
	// IReadOnlyList, callers get no Add or Remove through Catalog.
	_catalog = obj;
    }
}
