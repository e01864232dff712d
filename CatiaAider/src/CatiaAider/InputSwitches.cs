namespace CatiaAider;

/// <summary>Program-wide switch of the screen-clipping shortcut; the import page flips it when it is built.</summary>
public static class ScreenClipping
{
    public static bool ExitSystemShortcutLaunch { get; set; }
}

/// <summary>Program-wide switch of the keyboard/mouse block detector; the import page flips it when it is built.</summary>
public static class KeyboardMouseOperations
{
    public static bool Isblockdetector { get; set; }
}
