// Stand-in for Vanara.PInvoke.User32 (the package is not served here): the user32.dll functions the code calls,
// imported directly. They work on Windows; elsewhere the first call throws DllNotFoundException.
namespace Vanara.PInvoke;

using System;
using System.Runtime.InteropServices;

public static class User32
{
    public enum ButtonMessage : uint
    {
        BM_CLICK = 0x00F5
    }

    [DllImport("user32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
    public static extern HWND FindWindowEx(HWND hwndParent, HWND hwndChildAfter, string lpszClass, string lpszWindow);

    [DllImport("user32.dll", CharSet = CharSet.Unicode, SetLastError = false)]
    public static extern IntPtr SendMessage(HWND hWnd, uint msg, IntPtr wParam, IntPtr lParam);
}
