/*
 * Reads the machine's network hardware identity in four independent ways. It can take the raw
 * `ipconfig /all` report run through a hidden cmd.exe, the MAC of an IP-enabled adapter from WMI
 * configuration, or the first Ethernet interface's physical address from
 * System.Net.NetworkInformation. It can also list every WMI network adapter that reports a MAC.
 * The methods share no state, and only GetMacByIpConfig calls another one, ExecuteInCmd. The
 * results come in different shapes: unparsed report text, a WMI MAC string,
 * PhysicalAddress.ToString hex digits with no separators, or a list of NetworkAdapter records.
 */
using System.Collections.Generic;
using System.IO;
using System.Net.NetworkInformation;
using System.Runtime.CompilerServices;
using System.Windows.Xaml.Authorize.Models;

namespace System.Windows.Xaml.Authorize;

public class MacAddressHelper
{
    #region : IpConfig
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string GetMacByIpConfig()
    {
        // The absolute path under the system directory makes the shell run that ipconfig rather
        // than whatever PATH finds first. The caller gets the whole /all report for every adapter,
        // not just a MAC, and must parse it.
        var getmacPath = Path.Combine(Environment.SystemDirectory, "ipconfig.exe");
        return ExecuteInCmd(getmacPath + " /all");
    }
    #endregion

    #region : Wmi
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string GetMacByWmi()
    {
        var str = "";
        var cimobject1 = new System.Management.ManagementClass("Win32_NetworkAdapterConfiguration");
        var moc = cimobject1.GetInstances();

        // The loop never breaks, so when several adapters are IP-enabled the last one enumerated
        // wins. When none is, the empty string set above is returned.
        foreach (System.Management.ManagementObject mo in moc)
            if ((bool)mo["IPEnabled"] == true) str = mo["MacAddress"].ToString();
        return str;
    }
    #endregion

    #region : cmd
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string ExecuteInCmd(string cmdline)
    {
        var result = "";
        var p = new System.Diagnostics.Process();
        p.StartInfo.FileName = "cmd.exe";
        p.StartInfo.UseShellExecute = false;
        p.StartInfo.RedirectStandardInput = true;
        p.StartInfo.RedirectStandardOutput = true;
        p.StartInfo.RedirectStandardError = true;
        p.StartInfo.CreateNoWindow = true;
        p.Start();

        // Sending "exit" after the command makes cmd terminate, which closes its stdout. Without
        // it, the ReadToEnd below would block forever. The captured text also holds whatever cmd
        // writes itself, such as its banner and echoed prompt lines.
        p.StandardInput.WriteLine(cmdline);
        p.StandardInput.WriteLine("exit");
        result += p.StandardOutput.ReadToEnd();

        // By now ReadToEnd has seen stdout close, so the process has normally exited. Kill only
        // covers a shell that is still alive, and WaitForExit then lets Close release the handle
        // cleanly.
        if (p.HasExited == false) p.Kill();
        p.WaitForExit();
        p.Close();

        return result;
    }
    #endregion

    #region : NetworkInterface
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string GetMacByNetworkAdapter()
    {
        // Returns the first Ethernet-type interface in enumeration order, whether or not it is up.
        // Wireless, loopback and other types are skipped, and the method returns null when no
        // Ethernet interface exists.
        foreach (var ni in NetworkInterface.GetAllNetworkInterfaces())
            if (ni.NetworkInterfaceType == NetworkInterfaceType.Ethernet)
                return ni.GetPhysicalAddress().ToString();
        return null;
    }
    #endregion

    #region : GetNetworkAdapter
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static List<NetworkAdapter> GetNetworkAdapter()
    {
        var adapters = new List<NetworkAdapter>();
        using var searcher = new System.Management.ManagementObjectSearcher("SELECT * FROM Win32_NetworkAdapter");
        foreach (System.Management.ManagementObject mo in searcher.Get())
        {
            // Win32_NetworkAdapter also lists entries with no MAC. Skipping them means every
            // returned item has a non-null MACAddress, while the other fields may still be null
            // through the `?.` reads.
            if (mo["MACAddress"] == null) continue;
            adapters.Add(new NetworkAdapter
            {
                PNPDeviceID = mo["PNPDeviceID"]?.ToString(),
                Description = mo["Description"]?.ToString(),
                Name = mo["Name"]?.ToString(),
                Caption = mo["Caption"]?.ToString(),
                AdapterType = mo["AdapterType"]?.ToString(),
                MACAddress = mo["MACAddress"].ToString()
            });
        }
        return adapters;
    }
    #endregion
}
