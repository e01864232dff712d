/*
 * Finds top-level or child windows by exact title through User32 FindWindowEx and sends button
 * clicks by message. The bilingual finders try a Chinese title before an English one and record
 * which one matched in a CatiaWindowMatch. Callers then use the match's Pick to choose text in the
 * same language as the window that was found.
 */
namespace CatiaInterop.Shared;

using System;
using Vanara.PInvoke;

public readonly struct CatiaWindowMatch
{
    private readonly HWND _handle;
    private readonly CatiaWindowLanguage _language;

    public CatiaWindowMatch(HWND handle, CatiaWindowLanguage language)
    {
        _handle = handle;
        _language = language;
    }

    public HWND Handle => _handle;

    public CatiaWindowLanguage Language => _language;

    /// <summary>
    /// The finders return a default match, with a null handle, when neither title exists, so
    /// IsFound is false for it.
    /// </summary>
    public bool IsFound => !_handle.IsNull;

    public string Pick(string chinese, string english)
    {
        return _language switch
        {
            CatiaWindowLanguage.Chinese => chinese,
            CatiaWindowLanguage.English => english,
            _ => string.Empty
        };
    }
}

public static class CatiaWinAPI
{
    public static void ClickButton(IntPtr hwnd)
    {
        // SendMessage waits until the target window's thread has handled the click before it
        // returns.
        User32.SendMessage((HWND)hwnd, (uint)User32.ButtonMessage.BM_CLICK, IntPtr.Zero, IntPtr.Zero);
    }

    public static CatiaWindowMatch FindWindowBilingual(string chineseName, string englishName)
    {
        // A parent of HWND.NULL makes FindWindowEx search top-level windows, and the Chinese title
        // always wins when both exist.
        var hwnd = FindWindowExAny(HWND.NULL, chineseName);
        if (!hwnd.IsNull)
        {
            return new CatiaWindowMatch(hwnd, CatiaWindowLanguage.Chinese);
        }

        hwnd = FindWindowExAny(HWND.NULL, englishName);
        if (hwnd.IsNull)
        {
            return default;
        }

        return new CatiaWindowMatch(hwnd, CatiaWindowLanguage.English);
    }

    public static CatiaWindowMatch FindWindowExBilingual(HWND parent, string chineseName, string englishName)
    {
        var hwnd = FindWindowExAny(parent, chineseName);
        if (!hwnd.IsNull)
        {
            return new CatiaWindowMatch(hwnd, CatiaWindowLanguage.Chinese);
        }

        hwnd = FindWindowExAny(parent, englishName);
        if (hwnd.IsNull)
        {
            return default;
        }

        return new CatiaWindowMatch(hwnd, CatiaWindowLanguage.English);
    }

    /// <summary>
    /// Names are tried in order and the first window found wins. The class name is null, so only
    /// the title must match. An empty list returns HWND.NULL.
    /// </summary>
    public static HWND FindWindowExAny(HWND parent, params string[] names)
    {
        foreach (var name in names)
        {
            var hwnd = User32.FindWindowEx(parent, HWND.NULL, null, name);
            if (!hwnd.IsNull)
            {
                return hwnd;
            }
        }

        return HWND.NULL;
    }
}
