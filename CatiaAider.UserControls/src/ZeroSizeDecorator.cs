/*
 * Reports zero desired size, so the child takes no space in its parent's layout, yet still
 * measures the child and arranges it over whatever size the parent grants.
 */
using System.Windows;
using System.Windows.Controls;

namespace CatiaAider.UserControls;

public class ZeroSizeDecorator : Decorator
{
    protected override Size MeasureOverride(Size constraint)
    {
        Child?.Measure(constraint);
        return new Size(0, 0);
    }

    protected override Size ArrangeOverride(Size arrangeSize)
    {
        Child?.Arrange(new Rect(arrangeSize));
        return arrangeSize;
    }
}
