/*
 * Describes one disk drive as string properties: identity fields such as caption, model, interface
 * type, size, serial number and PNP device ID, plus hex and encrypted forms of the serial number
 * and PNP ID. A static factory returns a list of such records and takes a StringBuilder parameter.
 * As shown, each getter returns null, each setter keeps nothing and the factory returns null.
 * Callers must therefore treat every property, and the list itself, as possibly null.
 */
using System.Collections.Generic;
using System.Management;
using System.Runtime.CompilerServices;
using System.Text;

namespace System.Windows.Xaml.Authorize.Models
{
    public class DriveInfoModel
    {
        private string _caption;

        private string _description;

        private string _deviceId;

        private string _interfaceType;

        private string _model;

        private string _name;

        private string _pnpDeviceId;

        private string _serialNumber;

        /// <summary>
        /// Size is held as text rather than a number, so any arithmetic or comparison on it needs
        /// parsing first.
        /// </summary>
        private string _size;

        /// <summary>
        /// The next four fields pair a hex form and an encrypted form for each of the serial number
        /// and the PNP device ID. They match the four properties at the end of the class.
        /// </summary>
        private string _serialNumberToHex;

        private string _serialNumberToHexEncry;

        private string _pnpDeviceIdToHex;

        private string _pnpDeviceIdToHexEncry;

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
        public string DeviceID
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
        public string InterfaceType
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
        public string Model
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
        /// <summary>
        /// SerialNumber reads null here whatever was assigned, so code building identifiers from it
        /// must handle null.
        /// </summary>
        public string SerialNumber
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
        public string Size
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
        public string SerialNumberToHex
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
        public string SerialNumberToHexEncry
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
        public string PNPDeviceIDToHEX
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
        public string PNPDeviceIDToHEXEncry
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
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<DriveInfoModel> GetDriveInfoModels(Text.StringBuilder logsb)
        {
            return null;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public DriveInfoModel()
        {
        }
    }
}
