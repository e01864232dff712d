/*
 * Models a selected CATIA edge as two endpoints, which the constructor fills through
 * GetStartPointEndPoint. Direction is derived from those endpoints on each read, so ReversePoint
 * and ProjectPointToSupportFace change it indirectly. ProjectPointToSupportFace moves both
 * endpoints onto a plan through ShapeModelUtil. The selected element itself is kept only for edges
 * that are in a part.
 */
using System.Numerics;
using CatiaInterop.Shared.Models;

namespace System.Windows.Xaml.Models;


/// <summary>
/// EdgeInfo模型类
/// </summary>
public partial class EdgeModel
{

    /// <summary>
    /// 包含线中的信息初始化
    /// </summary>
    public EdgeModel(bool isInPart, INFITF.SelectedElement edge)
    {
        _isInPart = isInPart;
        // When isInPart is false, SelectedEdge stays null, but the endpoints are still read from
        // the edge below.
        if (_isInPart)
        {
            SelectedEdge = edge;
        }

        #region Set Properties by Edge

        // The endpoints are filled on every construction, whatever the value of isInPart.
        GetStartPointEndPoint(edge);

        #endregion
    }

    private readonly bool _isInPart;

    private INFITF.SelectedElement _selectedEdge;
    public INFITF.SelectedElement SelectedEdge
    {
        get => _selectedEdge;
        private set => _selectedEdge = value;
    }

    private string _instanceName;
    public string InstanceName
    {
        // Reading this property throws instead of returning null when no value has been assigned.
        get => _instanceName ?? throw new Exception($"{nameof(InstanceName)}未赋值！");
        private set => _instanceName = value;
    }

    private System.Numerics.Vector3 _startPoint;
    public System.Numerics.Vector3 StartPoint
    {
        get => _startPoint;
        private set => _startPoint = value;
    }

    private Vector3 _endPoint;
    public Vector3 EndPoint
    {
        get => _endPoint;
        private set => _endPoint = value;
    }

    /// <summary>
    /// 获取曲线的方向
    /// 当前支持将零件中的直线用Z平移复制，其曲线暂不能用Z平移复制，详见其他支撑线命令
    /// </summary>
    public Vector3 Direction
    {
        // The value is recomputed on each read, for example start (0,0,0) and end (0,0,2) give
        // (0,0,1), and it flips after ReversePoint. Equal endpoints normalize a zero vector and
        // give NaN components.
        get { return Vector3.Normalize(EndPoint - StartPoint); }
    }

    /// <summary>
    /// 调用外部命令：创建支撑线时改变默认端点方向，返回时应恢复默认未改变前的方向
    /// </summary>
    public void ReversePoint()
    {
        (EndPoint, StartPoint) = (StartPoint, EndPoint);
    }

    /// <summary>
    /// 将边界线投影到支撑面
    /// </summary>
    public void ProjectPointToSupportFace(PlanInfo targetPlanInfo)
    {
        // Both projections are computed from the current points before either is stored. If both
        // land on the same point, Direction becomes NaN.
        System.Numerics.Vector3 projStartPoint = ShapeModelUtil.ProjectPointToSupportFace(StartPoint, targetPlanInfo);
        System.Numerics.Vector3 projectEndPoint = ShapeModelUtil.ProjectPointToSupportFace(EndPoint, targetPlanInfo);
        StartPoint = projStartPoint;
        EndPoint = projectEndPoint;
    }
}
