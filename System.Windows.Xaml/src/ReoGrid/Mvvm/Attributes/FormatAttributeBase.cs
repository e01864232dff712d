/*
 * Abstract attribute base for cell formats; each subclass names its ReoGrid data format through
 * CellDataFormatFlag.
 */
using System.Windows.Xaml.ReoGrid.Mvvm.Interfaces;
using unvell.ReoGrid.DataFormat;
using unvell.ReoGrid.Utility;

namespace System.Windows.Xaml.ReoGrid.Mvvm.Attributes;

public abstract class FormatAttributeBase : Attribute, IFormatArgs
{
    public abstract CellDataFormatFlag CellDataFormatFlag { get; }
}
