using System;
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


    private INFITF.Application? inst;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public Catia()
    {
        Utils.CleanTmp();
    }

    /// <summary>
    /// The I4 return is the native status code. The I1 marshalling passes isCn as a one-byte bool,
    /// so the native side must not expect a four-byte BOOL. The BStr error text is copied into a
    /// managed string and the BSTR is freed by the marshaller.
    /// </summary>
    [DllImport("EX\\CATIAVersionControl\\CatInterop.dll", CallingConvention = CallingConvention.StdCall,
        CharSet = CharSet.Unicode)]
    [return: MarshalAs(UnmanagedType.I4)]
    public static extern int GetActiveCatia(out IntPtr ppunk, [MarshalAs(UnmanagedType.LPWStr)] string macroFilePath,
        [MarshalAs(UnmanagedType.I1)] bool isCn,
        [MarshalAs(UnmanagedType.BStr)] out string errorMessage);


    /// <summary>
    /// Same marshalling rules as GetActiveCatia.
    /// </summary>
    [DllImport("EX\\CATIAVersionControl\\CatInterop.dll", CallingConvention = CallingConvention.StdCall,
        CharSet = CharSet.Unicode)]
    [return: MarshalAs(UnmanagedType.I4)]
    public static extern int GetActiveCatiaRotPid(out IntPtr ppunk, [MarshalAs(UnmanagedType.LPWStr)] string macroFilePath,
        [MarshalAs(UnmanagedType.I1)] bool isCn,
        [MarshalAs(UnmanagedType.BStr)] out string errorMessage);

    /// <summary>
    /// PreserveSig is false, so a failing HRESULT is thrown as an exception instead of returned,
    /// and obj is only usable when no exception occurs. lpv is reserved and must be IntPtr.Zero.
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
        get => null;
        [MethodImpl(MethodImplOptions.NoInlining)]
        set { }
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

    [MethodImpl(MethodImplOptions.NoInlining)]
    public bool GetApp()
    {
        return true;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public Task<bool> GetActiveApp(bool isCn)
    {
        return null;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public Task<bool> GetActiveAppRotPid(bool isCn)
    {
        return null;
    }
}
