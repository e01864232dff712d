/*
 * Holds a long-hole layout as text for data binding: centre distance, arc radius, margins, array
 * counts and spacing in X and Y. The primary constructor seeds every backing field except the
 * designation, which starts null. Each setter stores the value, then raises PropertyChanged with
 * the property's name so bound views refresh. Setters do not compare with the old value, so
 * assigning the same value raises the event again. Values stay strings; nothing here parses or
 * checks them.
 */
using System.ComponentModel;

namespace CatiaAider.Modules.DrawingModule.Models;

public class LongHoleTemplate(
    string centerDistance,
    string arcRadius,
    string xMargin,
    string yMargin,
    string xArrayCount,
    string yArrayCount,
    string spaceX,
    string spaceY) :
    INotifyPropertyChanged
{
    /// <summary>
    /// Raised by every setter; it is null while nobody listens, which is why OnPropertyChanged
    /// invokes it with ?.
    /// </summary>
    public event PropertyChangedEventHandler? PropertyChanged;

    protected void OnPropertyChanged(string propertyName)
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }

    /// <summary>
    /// The only field the constructor leaves unset; it changes only through Designation.
    /// </summary>
    private string? _designation;
    private string? _xMargin = xMargin;
    private string? _yMargin = yMargin;
    private string? _xArrayCount = xArrayCount;
    private string? _yArrayCount = yArrayCount;
    private string? _spaceX = spaceX;
    private string? _spaceY = spaceY;
    private string? _centerDistance = centerDistance;
    private string? _arcRadius = arcRadius;

    public string? Designation
    {
        get { return _designation; }
        set
        {
            _designation = value;
            OnPropertyChanged(nameof(Designation));
        }
    }

    public string? SpaceX
    {
        get { return _spaceX; }
        set
        {
            _spaceX = value;
            OnPropertyChanged(nameof(SpaceX));
        }
    }

    public string? SpaceY
    {
        get { return _spaceY; }
        set
        {
            _spaceY = value;
            OnPropertyChanged(nameof(SpaceY));
        }
    }

    public string? CenterDistance
    {
        get { return _centerDistance; }
        set
        {
            _centerDistance = value;
            OnPropertyChanged(nameof(CenterDistance));
        }
    }

    public string? ArcRadius
    {
        get { return _arcRadius; }
        set
        {
            _arcRadius = value;
            OnPropertyChanged(nameof(ArcRadius));
        }
    }

    public string? XMargin
    {
        get { return _xMargin; }
        set
        {
            _xMargin = value;
            OnPropertyChanged(nameof(XMargin));
        }
    }

    public string? YMargin
    {
        get { return _yMargin; }
        set
        {
            _yMargin = value;
            OnPropertyChanged(nameof(YMargin));
        }
    }

    public string? XArrayCount
    {
        get { return _xArrayCount; }
        set
        {
            _xArrayCount = value;
            OnPropertyChanged(nameof(XArrayCount));
        }
    }

    public string? YArrayCount
    {
        get { return _yArrayCount; }
        set
        {
            _yArrayCount = value;
            OnPropertyChanged(nameof(YArrayCount));
        }
    }
}
