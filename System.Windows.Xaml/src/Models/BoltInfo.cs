using System.Numerics;
using CatiaAider.Domain.Dtos;

namespace System.Windows.Xaml.Models;

/// <summary>
/// 螺栓信息
/// </summary>
public class BoltInfo
{
    /// <summary>
    /// 螺栓编号计数
    /// </summary>
    public static int Count { get; set; } = 0;

    /// <summary>
    /// 螺纹零件编号
    /// </summary>
    public string ThreadPartNumber { get; set; }
    
    /// <summary>
    /// 光孔零件编号
    /// </summary>
    public string HolePartNumber { get; set; }
    
    /// <summary>
    /// 光孔局部轴起点
    /// </summary>
    public Vector3 HoleStartPt { get; set; }
    
    /// <summary>
    /// 光孔局部轴终点
    /// </summary>
    public Vector3 HoleFinishPt { get; set; }
    
    /// <summary>
    /// 螺纹局部轴起点
    /// </summary>
    public Vector3 ThreadStartPt { get; set; }
    
    /// <summary>
    /// 螺纹局部轴终点
    /// </summary>
    public Vector3 ThreadFinishPt { get; set; }
    
    /// <summary>
    /// 螺栓孔
    /// </summary>
    public HoleInfo Hole { get; set; } = new();

    /// <summary>
    /// 螺栓螺纹
    /// </summary>
    public HoleInfo Thread { get; set; } = new();

    /// <summary>
    /// 螺栓轴起点
    /// </summary>
    public Vector3 StartPt { get; set; }
    
    /// <summary>
    /// 螺栓轴终点
    /// </summary>
    public Vector3 FinishPt { get; set; }
    
    /// <summary>
    /// 螺栓轴方向向量
    /// </summary>
    public Vector3 Direction { get; set; }
    
    /// <summary>
    /// 螺栓型号
    /// </summary>
    public string Designation { get; set; }
    
    /// <summary>
    /// 螺栓长度
    /// </summary>
    public double Length { get; set; }
    
    /// <summary>
    /// 是否是沉头螺钉
    /// </summary>
    public bool IsCountersunk { get; set; } = true;

    /// <summary>
    /// 螺栓参数集合
    /// </summary>
    public Part3DParameterModelDto Bolt3DParameter { get; set; } = null;

    /// <summary>
    /// 螺栓位置参数
    /// </summary>
    public object[] BoltAxisPosition { get; set; } = null;

    /// <summary>The hole the bolt was placed in.</summary>
    public HoleInfo RootHole { get; set; }

    /// <summary>Nominal diameter of the bolt (mm).</summary>
    public double Diameter { get; set; }

    /// <summary>Colour of the bolt as an OLE colour value (ColorTranslator.ToOle).</summary>
    public int BoltColor { get; set; }

    /// <summary>The product the bolt was inserted under.</summary>
    public ProductStructureTypeLib.Product Parent { get; set; }

    /// <summary>The inserted bolt (its instance in Parent).</summary>
    public ProductStructureTypeLib.Product RefBoltModelPart { get; set; }

    /// <summary>The document of the bolt model.</summary>
    public object ModelDocument { get; set; }

    /// <summary>The library row the bolt was taken from.</summary>
    public BoltConfigTableValue ConfigTableValue { get; set; } = new();

    /// <summary>
    /// 初始化 螺栓信息 类的新实例
    /// </summary>
    public BoltInfo()
    {
        
    }

    /// <summary>
    /// 初始化 螺栓信息 类的新实例
    /// </summary>
    /// <param name="hole">光孔信息</param>
    /// <param name="thread">螺纹信息</param>
    /// <param name="designation">螺栓型号</param>
    public BoltInfo(HoleInfo hole, HoleInfo thread, string designation)
    {
        // The arguments replace the instances created by the property initializers, so Hole and
        // Thread hold exactly what is passed, including null if a caller passes it.
        this.Hole = hole;
        this.Thread = thread;
        // Only these three values are set here. Axis points and Direction stay zero vectors,
        // Length stays 0 and IsCountersunk stays true until assigned elsewhere. The static Count
        // is not changed by this constructor.
        this.Designation = designation;
    }
}

/// <summary>A bolt library row as the bolt keeps it.</summary>
public class BoltConfigTableValue
{
    public BoltInsertPartInfo InsertPartInfo { get; set; } = new();
}

public class BoltInsertPartInfo
{
    /// <summary>Part number of the model inserted for the bolt.</summary>
    public string AlternateModelPartNumber { get; set; }
}
