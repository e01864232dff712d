/*
 * Holds measured data for a cylindrical (or truncated-cone) face picked in CATIA: center, axis
 * direction, radius, perimeter, area and the owning part and instance. The factory methods run
 * NumericalCylinderAnalysis on a selected element and pack its outputs into a new record.
 * GetCylInfoInPart optionally maps those results through a matrix. GetCylInfoInWorldOfInstance
 * re-expresses an existing part-level record in one instance's world frame.
 * GetCylInfosBySearchAllFaceInPart gathers faces from the active document's part and sends each
 * through GetCylInfoInPart, while CheckCylType compares radius and perimeter to mark half
 * cylinders.
 */
using System.Numerics;
using System.Runtime.InteropServices;
using System.ComponentModel;
using INFITF;
using MECMOD;
using ProductStructureTypeLib;
using Prism.Events;
using SPATypeLib;
using Measurable = SPATypeLib.Measurable;

using DataFormatFunHubLib;
using System.Windows.Xaml.Using;

namespace System.Windows.Xaml.Models;


/// <summary>
/// 圆柱（圆台）面信息
/// </summary>
public partial class CylInfo
{
    /// <summary>
    /// 圆柱面圆心
    /// </summary>
    private Vector3? _cog;
    public Vector3 COG
    {
        // A null backing field reads as Vector3.Zero, so an unset center cannot be told apart from
        // a real center at the origin.
        get => (_cog == null) ? Vector3.Zero : (Vector3)_cog;
        set => _cog = value;
    }
    /// <summary>
    /// 直圆柱面索引
    /// </summary>
    static int CylinderIndex = 0;
    public static int Count
    {
        // The value is static, so it is one counter shared by every CylInfo in the process;
        // nothing in this class changes it.
        get { return CylinderIndex; }
        set { CylinderIndex = value; }
    }

    /// <summary>
    /// Starts as Initial, meaning not yet judged, until CheckCylType or a caller assigns another
    /// value.
    /// </summary>
    CylTypes _cylType = CylTypes.Initial;
    /// <summary>
    /// 圆柱面类型
    /// </summary>
    public CylTypes CylType
    {
        get => _cylType;
        set => _cylType = value;
    }


    /// <summary>
    /// 圆柱面方向，可由两平面的交线计算得到
    /// </summary>
    private Vector3? _direction;
    public Vector3 Direction
    {
        // Like COG, an unset direction reads as the zero vector, which is not a valid axis.
        get => (_direction == null) ? Vector3.Zero : (Vector3)_direction;
        set => _direction = value;
    }
    Measurable? _measurable;
    /// <summary>
    /// 测量对象
    /// </summary>
    public Measurable? Measurable
    {
        get => _measurable;
        set => _measurable = value;
    }

    Reference? _reference;
    /// <summary>
    /// Every factory method in this class sets this to null.
    /// </summary>
    public Reference? Rreference
    {
        get => _reference;
        set => _reference = value;
    }
    /// <summary>
    /// COM中创建的Reference对象
    /// </summary>
    INFITF.SelectedElement? _selectCyl;
    /// <summary>
    /// COM中创建的Reference对象
    /// </summary>
    public INFITF.SelectedElement? SelcetedCyl
    {
        get => _selectCyl;
        set => _selectCyl = value;
    }

    /// <summary>
    /// 圆柱支撑面上的原点
    /// </summary>
    private Vector3? _originPt;
    public Vector3 OriginPt
    {
        get => (_originPt == null) ? Vector3.Zero : (Vector3)_originPt;
        set => _originPt = value;
    }

    /// <summary>
    /// 圆柱所在实例名
    /// </summary>
    public string InstanceName { get; set; }

    /// <summary>
    /// 圆柱所在零件名
    /// </summary>
    public string PartNumber { get; set; }
    /// <summary>
    /// 周长
    /// </summary>
    public double Perimeter { get; set; }
    /// <summary>
    /// 圆柱体半径
    /// </summary>
    public double Radius { get; set; }
    /// <summary>
    /// 现有圆柱面面积
    /// </summary>
    public double Area { get; set; }

    /// <summary>
    /// 圆柱创建类型的枚举
    /// </summary>
    public enum CylTypes
    {
        [Description("完整圆柱面")] Full,
        [Description("完整半圆柱面")] HalfFull,
        [Description("其他未知类型圆柱面")] Other,
        [Description("未判断类型")] Initial,
    }

    /// <summary>
    /// The SelectedElement property is redeclared with a public setter, so the positional value can
    /// be replaced after construction; record equality still compares both SelectedElement and
    /// PartNumber.
    /// </summary>
    private record PartElementKey(INFITF.SelectedElement SelectedElement, string PartNumber)
    {
        public INFITF.SelectedElement SelectedElement { get; set; } = SelectedElement;
    }

    #region SetCylInfoByReference

    /// <summary>
    /// 通过零件级的圆柱面信息计算得到在某个特定实例世界坐标系下的字段
    /// </summary>
    /// <param name="cylInfoInPart">零件级的圆柱面信息</param>
    /// <param name="instanceName">实例名</param>
    /// <param name="matrixToWorldOfInstance">实例到世界坐标系的变换矩阵</param>
    public static CylInfo? GetCylInfoInWorldOfInstance(CylInfo cylInfoInPart, string instanceName, Matrix4x4 matrixToWorldOfInstance)
    {
        // Points use Transform, which applies translation, but Direction uses TransformNormal,
        // which ignores it: a translation of (10,0,0) moves COG (0,0,0) to (10,0,0) yet leaves
        // axis (0,0,1) unchanged. Radius, Perimeter and Area are copied as they are, so they stay
        // correct only for rigid transforms without scaling. Measurable is carried over from the
        // part-level record, and the COM selection fields are cleared.
        return new CylInfo
        {
            COG = Vector3.Transform(cylInfoInPart.COG, matrixToWorldOfInstance),
            CylType = cylInfoInPart.CylType,
            Direction = Vector3.TransformNormal(cylInfoInPart.Direction, matrixToWorldOfInstance),
            Measurable = cylInfoInPart.Measurable,
            Rreference = null,
            SelcetedCyl = null,
            OriginPt = Vector3.Transform(cylInfoInPart.OriginPt, matrixToWorldOfInstance),
            InstanceName = instanceName,
            PartNumber = cylInfoInPart.PartNumber,
            Perimeter = cylInfoInPart.Perimeter,
            Radius = cylInfoInPart.Radius,
            Area = cylInfoInPart.Area
        };
    }

    /// <summary>
    /// 获取单个选择集中的圆柱面，获取其坐标系的世界坐标系表示
    /// 为多个圆柱面创建参考点，拉伸参考面使用
    /// </summary>
    public static CylInfo? GetSingleCylInfoInWorld(INFITF.SelectedElement cyl)
    {
        Document doc = Global.ActiveDoc;

        #region Set field values

        // Supplies every measured value at once; any exception thrown here propagates directly,
        // because it is outside the try block below.
        NumericalCylinderAnalysis(cyl, out Vector3 cogPlacement, out Vector3 direction,
            out SPATypeLib.Measurable measurable, out double perimeter, out double radius,
            out double area);

        // Only the object initializer is guarded, so the message box appears only when building
        // the record fails, not when the analysis fails.
        try
        {
            return new CylInfo
            {
                COG = cogPlacement,
                CylType = CylTypes.Initial,
                Direction = direction,
                Measurable = measurable,
                Rreference = null,
                SelcetedCyl = cyl,
                OriginPt = System.Numerics.Vector3.Zero,
                InstanceName = string.Empty,
                PartNumber = string.Empty,
                Perimeter = perimeter,
                Radius = radius,
                Area = area
            };
        }
        catch (Exception ex)
        {
            MessageBox.Show($"GetCylInfo样条线转换失败！substitutableGeometry");
            // Rethrows as a plain Exception that carries only the original message text.
            throw new Exception($"{ex.Message}");
        }
        #endregion

    }


    /// <summary>
    /// 获取零件中的圆柱面并求其坐标系
    /// </summary>
    public static CylInfo? GetCylInfoInPart(
        INFITF.SelectedElement cylindericalFace,
        Matrix4x4? matrixToPart = default,
        string? partNumber = null,
        string? instanceName = null)
    {
        // With the default null matrix, the identity is used below, leaving the analysis
        // coordinates unchanged.
        NumericalCylinderAnalysis(cylindericalFace, out var cogPlacement, out var direction, out var measurable,
            out var perimeter, out var radius,
            out var area);

        // InstanceName and PartNumber receive the nullable arguments directly, so they can be null
        // here even though their properties are declared non-nullable.
        return new CylInfo
        {
            COG = Vector3.Transform(cogPlacement, matrixToPart ?? Matrix4x4.Identity),
            CylType = CylTypes.Initial,
            Direction = Vector3.TransformNormal(direction, matrixToPart ?? Matrix4x4.Identity),
            Measurable = measurable,
            Rreference = null,
            SelcetedCyl = cylindericalFace,
            OriginPt = Vector3.Zero,
            InstanceName = instanceName,
            PartNumber = partNumber,
            Perimeter = perimeter,
            Radius = radius,
            Area = area
        };
    }

    /// <summary>
    /// 自动暂分析半圆柱的类型
    /// </summary>
    public static void CheckCylType(CylInfo cyl)
    {
        //暂时取消自动判断完整圆柱面
        if (Math.Round(Math.Abs(cyl.Radius * Math.PI * 2), 4) == Math.Round(Math.Abs(cyl.Perimeter), 4))
        {
            // The type is set when 2πr equals the measured perimeter after rounding both to four
            // decimals. For example, radius 5 gives 31.41593, which rounds to 31.4159; a perimeter
            // of 31.41592 rounds the same, so the face becomes HalfFull. Any other perimeter
            // leaves CylType as it was.
            cyl.CylType = CylTypes.HalfFull;
        }
    }

    #endregion

    #region SetCylInfoBySearchAllFaceInPart 搜索非参模型中的圆柱面，调用命令：创建支撑线命令，暂时未调用

    /// <summary>
    /// 零件中选择所有直圆柱面进入正文存储
    /// 由于ISelectPro问题，未启用
    /// </summary>
    public static List<CylInfo> GetCylInfosBySearchAllFaceInPart(IEventAggregator eventAggregator)
    {
        Document doc = Global.ActiveDoc;

        // The active document must be a ProductDocument for the cast to succeed; `as` yields null
        // if the technological object is not a Part.
        Part part = ((ProductDocument)doc).Product.GetTechnologicalObject("Part") as Part;

        List<INFITF.SelectedElement> facesInPart = SearchFaceInPart(part, out List<string> partNames);

        _ = $"第一遍搜索到的圆柱面共有{facesInPart.Count}个".TraceInformation();

        // One matrix is built for all faces: the instance's Position values when the part's parent
        // is a Product, otherwise the identity.
        var matrixToPart = part.Parent is Product parentProduct
            ? AfrCommandHelper.Utils.FunctionHubHelper.GetMatrixByVectors(
                (double[])((Product)parentProduct.GetItem(part.GetItem("InstanceName").StringValueSilently)).Position.GetValue())
            : Matrix4x4.Identity;

        // Each found face is mapped with the same matrix, part number and instance name; null
        // results are dropped by the Where and OfType calls.
        return facesInPart
            .Select(e =>
                GetCylInfoInPart(e, matrixToPart, (part.Parent as Product)?.PartNumber,
                    part.GetItem("InstanceName").StringValueSilently))
            .Where(i => i != null)
            .OfType<CylInfo>().ToList();
    }

    #endregion
}
