/*
 * Holds one network adapter's identity as strings. MacAddressHelper.GetNetworkAdapter fills one
 * record per Win32_NetworkAdapter row that reports a MAC, setting every property except
 * MACAddressHex. As shown, each getter returns null and each setter stores nothing, so readers get
 * null whatever was assigned.
 */
using System.Management;
using System.Runtime.CompilerServices;

namespace System.Windows.Xaml.Authorize.Models
{
    public class NetworkAdapter
    {
        private string _pnpDeviceId;

        private string _description;

        private string _name;

        private string _caption;

        private string _adapterType;

        private string _macAddress;

        private string _macAddressHex;
        /// <summary>
        /// The parameterless constructor is what lets GetNetworkAdapter use an object initializer.
        /// It sets no fields.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public NetworkAdapter()
        {
        }
        public string PNPDeviceID
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return null;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }
        public string Description
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return null;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }
        public string Name
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return null;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }
        public string Caption
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return null;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }
        public string AdapterType
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return null;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }
        /// <summary>
        /// This is the one property for which GetNetworkAdapter guarantees a non-null input,
        /// because rows without a MAC are skipped before construction.
        /// </summary>
        public string MACAddress
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return null;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }
        /// <summary>
        /// GetNetworkAdapter never assigns MACAddressHex, so whatever sets it lies outside that
        /// method.
        /// </summary>
        public string MACAddressHex
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return null;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }
    }
}
