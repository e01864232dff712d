using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace CatiaAider.Modules.ToExcelModule.Views;

/// <summary>A template's properties as text to edit, one "name=value" a line; lines without a name are dropped.</summary>
public class PropertiesTextConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture) =>
        value is Dictionary<string, string> properties ? string.Join(Environment.NewLine, properties.Select(p => $"{p.Key}={p.Value}")) : "";

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) =>
        ((value as string) ?? "").Split('\n').Select(line => line.Trim().Split('=', 2)).Where(p => p[0].Trim().Length > 0)
            .GroupBy(p => p[0].Trim()).ToDictionary(g => g.Key, g => g.Last().Length > 1 ? g.Last()[1].Trim() : "");
}
