/*
 * Connects to a running CATIA application over COM and keeps its Application object in App for the
 * rest of the program. GetApp asks oleaut32 for the active object registered under the CLSID of
 * the CATIA.Application ProgID. GetActiveApp and GetActiveAppRotPid instead run one of two native
 * CatInterop.dll entry points on a thread-pool thread through Attach. Every connect path stores
 * its result only on success, and reports failure as false plus a line on standard error rather
 * than an exception.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;
using System.Threading.Tasks;
using CatiaInterop.Shared.Interfaces;
using INFITF;

namespace CatiaInterop.Shared.Connection;

public class Catia : ICatia
{
    private bool isAlive;


    /// <summary>
    /// Backing field of App; a failed connection attempt leaves the earlier value in place.
    /// </summary>
    private INFITF.Application? inst;

    /// <summary>
    /// The one connection the program shares; the container hands it out as ICatia.
    /// </summary>
    public static Catia Instance { get; } = new();

    private static string? rootFolder;

    /// <summary>
    /// CATIA's installation folder (the one above win_b64), taken from the running CNEXT process; null
    /// while no CATIA runs. Settable, for an installation found another way.
    /// </summary>
    public static string? RootFolder
    {
        // Because ??= assigns only a non-null result, a null answer is not cached and each read
        // searches the processes again until CATIA runs or a value is set.
        get => rootFolder ??= FindRootFolder();
        set => rootFolder = value;
    }

    private static string? FindRootFolder()
    {
        // Reading MainModule can throw when the process cannot be inspected, so any exception here
        // becomes null.
        try
        {
            // <root>\win_b64\code\bin\CNEXT.exe
            var exe = System.Diagnostics.Process.GetProcessesByName("CNEXT").FirstOrDefault()?.MainModule?.FileName;
            // Three ".." steps go from bin up to the root, e.g. C:\X\win_b64\code\bin\CNEXT.exe
            // gives C:\X; with several CNEXT processes only the first one listed is used.
            return exe is null ? null : Path.GetFullPath(Path.Combine(Path.GetDirectoryName(exe)!, "..", "..", ".."));
        }
        catch (Exception)
        {
            return null;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public Catia()
    {
        Utils.CleanTmp();
    }

    /// <summary>
    /// Returns a status that Attach reads as success only when it is 0; the error text comes back
    /// as a BSTR.
    /// </summary>
    [DllImport("EX\\CATIAVersionControl\\CatInterop.dll", CallingConvention = CallingConvention.StdCall,
        CharSet = CharSet.Unicode)]
    [return: MarshalAs(UnmanagedType.I4)]
    public static extern int GetActiveCatia(out IntPtr ppunk, [MarshalAs(UnmanagedType.LPWStr)] string macroFilePath,
        [MarshalAs(UnmanagedType.I1)] bool isCn,
        [MarshalAs(UnmanagedType.BStr)] out string errorMessage);


    [DllImport("EX\\CATIAVersionControl\\CatInterop.dll", CallingConvention = CallingConvention.StdCall,
        CharSet = CharSet.Unicode)]
    [return: MarshalAs(UnmanagedType.I4)]
    public static extern int GetActiveCatiaRotPid(out IntPtr ppunk, [MarshalAs(UnmanagedType.LPWStr)] string macroFilePath,
        [MarshalAs(UnmanagedType.I1)] bool isCn,
        [MarshalAs(UnmanagedType.BStr)] out string errorMessage);

    /// <summary>
    /// PreserveSig = false turns a failing HRESULT into an exception, which GetApp catches.
    /// </summary>
    [DllImport("oleaut32.dll", PreserveSig = false)]
    [SuppressUnmanagedCodeSecurity]
    [SecurityCritical]
    private static extern void GetActiveObject(ref Guid clsid, IntPtr lpv,
        [MarshalAs(UnmanagedType.Interface)] out object obj);


    public string CatiaVersionInFile
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get => null;
    }

    public bool IsUsed
    {
        [MethodImpl(MethodImplOptions.NoInlining)] get => true;
        [MethodImpl(MethodImplOptions.NoInlining)] set { }
    }

    public Application? App
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get => inst;
        [MethodImpl(MethodImplOptions.NoInlining)]
        set => inst = value;
    }

    public virtual string CatiaVersionFromApplication
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get => null;
    }

    public virtual (int Release, int ServicePack)? ReleaseAndSP
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get => null;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private static string CheckInteropAssemblyExistence()
    {
        return null;
    }

    /// <summary>
    /// Takes the running CATIA from the running object table. Without CATIA (or COM) it answers
    /// false, logs why and keeps App as it was.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool GetApp()
    {
        try
        {
            // Passing true makes an unregistered ProgID throw instead of returning null.
            var clsid = Type.GetTypeFromProgID("CATIA.Application", true)!.GUID;
            GetActiveObject(ref clsid, IntPtr.Zero, out var obj);
            // The cast queries the COM object for the Application interface and throws if it is
            // not supported, leaving App unchanged.
            App = (Application)obj;
            return true;
        }
        catch (Exception ex)
        {
            LogFailure(nameof(GetApp), ex.Message);
            return false;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public Task<bool> GetActiveApp(bool isCn)
    {
        // The native call blocks, so it runs off the caller's thread; the task's result is
        // Attach's true or false.
        return Task.Run(() => Attach(GetActiveCatia, isCn, nameof(GetActiveApp)));
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public Task<bool> GetActiveAppRotPid(bool isCn)
    {
        return Task.Run(() => Attach(GetActiveCatiaRotPid, isCn, nameof(GetActiveAppRotPid)));
    }

    /// <summary>
    /// Matches the signature of both native entry points, so Attach can take either as a method
    /// group.
    /// </summary>
    private delegate int NativeConnect(out IntPtr ppunk, string macroFilePath, bool isCn, out string errorMessage);

    /// <summary>
    /// Calls the native connector (status 0 is success) and keeps the application it returns.
    /// A failing status, a missing DLL or a failed cast answers false and is logged.
    /// </summary>
    private bool Attach(NativeConnect connect, bool isCn, string caller)
    {
        var unknown = IntPtr.Zero;
        try
        {
            // The native connector receives a script path inside this folder, so the folder is
            // created first; this does nothing if it already exists.
            Directory.CreateDirectory(Utils.TmpFolder);
            var status = connect(out unknown, Path.Combine(Utils.TmpFolder, "GetActiveCatia.CATScript"), isCn, out var errorMessage);
            // A zero status with a null pointer also counts as failure and is logged as, e.g., "0
            // " plus the message.
            if (status != 0 || unknown == IntPtr.Zero)
            {
                LogFailure(caller, $"{status} {errorMessage}");
                return false;
            }

            // The runtime wrapper holds its own reference, so the raw reference can be released
            // below without losing App.
            App = (Application)Marshal.GetObjectForIUnknown(unknown);
            return true;
        }
        catch (Exception ex)
        {
            LogFailure(caller, ex.Message);
            return false;
        }
        finally
        {
            // Runs on success and failure alike, so the reference returned by the native call is
            // released exactly once.
            if (unknown != IntPtr.Zero) Marshal.Release(unknown);
        }
    }

    private static void LogFailure(string caller, string reason) => Console.Error.WriteLine($"[Catia.{caller}] 连接CATIA失败: {reason}");
}
