/*
 * Adds a guard that throws when a window handle is zero and otherwise returns the same handle, so
 * calls can chain.
 */
using System;
using Vanara.PInvoke;

namespace CatiaAider.Main.Extensions
{
    public static class MyExtentions
    {
        public static HWND CheckZero(this HWND hwnd, string message)
        {
            if (hwnd == IntPtr.Zero)
            {
                throw new Exception(message + TextLang.FailGetHandle);
            }
            return hwnd;
        }
    }
}
