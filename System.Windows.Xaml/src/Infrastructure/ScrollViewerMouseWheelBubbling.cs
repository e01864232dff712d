/*
 * Forwards mouse-wheel scrolling from a control to the ScrollViewer of an enclosing list-like
 * control. Setting the attached bool to true on a Control subscribes a wheel handler, and setting
 * it to false unsubscribes it. The handler walks up the tree from the control to the nearest
 * ItemsControl. It then finds the first ScrollViewer inside that ItemsControl, depth-first, and
 * scrolls it by line or by pixels. The handler never marks the event handled.
 */
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using System.Windows.Controls;
using System.Windows;

namespace System.Windows.Xaml.Infrastructure;

/// <summary>
/// 为内部 ScrollViewer 提供鼠标滚轮事件冒泡支持
/// 该类是可选的增强功能，不会影响现有代码
/// </summary>
public static class ScrollViewerMouseWheelBubbling
{
    /// <summary>
    /// 获取是否启用了鼠标滚轮冒泡功能
    /// </summary>
    public static bool GetIsMouseWheelBubblingEnabled(DependencyObject obj)
    {
        return (bool)obj.GetValue(IsMouseWheelBubblingEnabledProperty);
    }

    /// <summary>
    /// 设置是否启用鼠标滚轮冒泡功能
    /// </summary>
    public static void SetIsMouseWheelBubblingEnabled(DependencyObject obj, bool value)
    {
        obj.SetValue(IsMouseWheelBubblingEnabledProperty, value);
    }

    /// <summary>
    /// 附加属性：是否启用鼠标滚轮冒泡
    /// 默认值 = false，保证向后兼容性
    /// </summary>
    public static readonly DependencyProperty IsMouseWheelBubblingEnabledProperty =
        DependencyProperty.RegisterAttached(
            "IsMouseWheelBubblingEnabled",
            typeof(bool),
            typeof(ScrollViewerMouseWheelBubbling),
            new PropertyMetadata(false, OnIsMouseWheelBubblingEnabledChanged));

    /// <summary>
    /// 属性变化时的回调
    /// </summary>
    private static void OnIsMouseWheelBubblingEnabledChanged(
        DependencyObject d,
        DependencyPropertyChangedEventArgs e)
    {
        // Only a Control gets the handler; on any other element the value is stored but has no
        // effect. The callback runs only when the value changes, so setting true twice does not
        // subscribe twice.
        if (d is Control control)
        {
            if ((bool)e.NewValue)
            {
                // 启用冒泡：订阅鼠标滚轮事件
                control.MouseWheel += OnControlMouseWheel;
            }
            else
            {
                // 禁用冒泡：取消订阅
                control.MouseWheel -= OnControlMouseWheel;
            }
        }
    }

    /// <summary>
    /// 处理冒泡的鼠标滚轮事件
    /// </summary>
    private static void OnControlMouseWheel(object? sender, MouseWheelEventArgs e)
    {
        // A wheel event that something earlier has already marked handled is left alone, so
        // nothing is forwarded for it.
        if (e.Handled)
            return;

        // 获取父级 ItemsControl（如 ListView）
        DependencyObject? source = sender as DependencyObject;
        // The search begins at the sender's parent, because the loop moves up one level before it
        // tests anything.
        ItemsControl? itemsControl = FindParentItemsControl(source, source);
        if (itemsControl == null)
            return;

        // 在 ItemsControl 内查找 ScrollViewer
        ScrollViewer? outerScrollViewer = FindChildScrollViewer(itemsControl);
        // The first ScrollViewer in depth-first order is used, which may be nested deep inside the
        // ItemsControl's visual tree.
        if (outerScrollViewer == null)
            return;

        // 将滚动操作转发给外部 ScrollViewer
        // e.Delta > 0 表示向上滚，< 0 表示向下滚
        if (CanScroll(outerScrollViewer, e.Delta))
        {
            // Only the height check gates this, so at the top or bottom edge a scroll call is
            // still made.
            ScrollVertically(outerScrollViewer, e.Delta);
        }
    }

    /// <summary>
    /// 向上查找最近的 ItemsControl（如 ListView、ListBox），跳过指定的元素
    /// </summary>
    private static ItemsControl? FindParentItemsControl(DependencyObject? current, DependencyObject? exclude)
    {
        DependencyObject? parent = current;
        while (parent != null)
        {
            parent = GetParent(parent);
            // Comparing against the excluded element by reference skips it even if it is itself an
            // ItemsControl.
            if (parent is ItemsControl itemsControl && !ReferenceEquals(itemsControl, exclude))
            {
                return itemsControl;
            }
        }
        return null;
    }

    /// <summary>
    /// 获取父元素（可视化树优先，否则使用逻辑树）
    /// </summary>
    private static DependencyObject? GetParent(DependencyObject? child)
    {
        if (child == null)
            return null;

        // Visual tree parents are used for visuals; other elements, such as content elements, fall
        // back to the logical tree.
        if (child is Visual || child is Visual3D)
            return VisualTreeHelper.GetParent(child);

        return LogicalTreeHelper.GetParent(child);
    }

    /// <summary>
    /// 在可视化树中查找子 ScrollViewer
    /// </summary>
    private static ScrollViewer? FindChildScrollViewer(DependencyObject? parent)
    {
        if (parent == null)
            return null;

        // The child count is read again on every loop pass, and recursion goes into each child
        // before its next sibling.
        for (int i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
        {
            DependencyObject child = VisualTreeHelper.GetChild(parent, i);
            if (child is ScrollViewer scrollViewer)
            {
                return scrollViewer;
            }

            // 递归查找
            ScrollViewer? result = FindChildScrollViewer(child);
            if (result != null)
                return result;
        }
        return null;
    }

    /// <summary>
    /// 判断 ScrollViewer 是否可以垂直滚动
    /// </summary>
    private static bool CanScroll(ScrollViewer scrollViewer, int delta)
    {
        // The check is true whenever the content is taller than the viewport; the delta argument
        // is not used.
        return scrollViewer.ExtentHeight > scrollViewer.ViewportHeight;
    }

    /// <summary>
    /// 按滚轮增量垂直滚动 ScrollViewer
    /// </summary>
    private static void ScrollVertically(ScrollViewer scrollViewer, int delta)
    {
        // A positive delta means wheel-up, so it is subtracted: offset 300 with delta 120 gives
        // 180 pixels when CanContentScroll is false. With item-based scrolling it moves by one
        // line (one item) instead.
        if (scrollViewer.CanContentScroll)
        {
            // A delta of zero moves nothing in line mode.
            if (delta > 0)
                scrollViewer.LineUp();
            else if (delta < 0)
                scrollViewer.LineDown();
            return;
        }

        scrollViewer.ScrollToVerticalOffset(
            scrollViewer.VerticalOffset - delta);
    }
}
