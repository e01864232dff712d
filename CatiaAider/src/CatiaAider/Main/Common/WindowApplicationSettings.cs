/*
 * Stores a window's location and height and an initialization time as per-user settings, each read
 * and written through the ApplicationSettingsBase indexer under a key taken from TextLang.
 */
using System;
using System.Configuration;
using System.Drawing;

namespace CatiaAider.Main.Common
{
    internal class WindowApplicationSettings : ApplicationSettingsBase
    {
        [UserScopedSettingAttribute()]
        [DefaultSettingValue("0,0")]
        public Point WinLocation
        {
            get
            {
                // ApplicationSettingsBase registers settings by property name, so this key must
                // equal WinLocation, or the indexer throws.
                return ((Point)this[TextLang.KeyAppWin]);
            }
            set
            {
                this[TextLang.KeyAppWin] = value;
            }
        }

        /// <summary>
        /// A height of 0 is what reads back before any value has been stored.
        /// </summary>
        [UserScopedSettingAttribute()]
        [DefaultSettingValue("0")]
        public double WinHeight
        {
            get
            {
                return ((double)this[TextLang.KeyAppWinHeight]);
            }
            set
            {
                this[TextLang.KeyAppWinHeight] = value;
            }
        }

        /// <summary>
        /// This default parses to DateTime.MinValue, which is what reads back until a value is
        /// stored.
        /// </summary>
        [UserScopedSettingAttribute()]
        [DefaultSettingValue("01/01/0001 00:00:00")]
        public DateTime InitTime
        {
            get
            {
                return ((DateTime)this[TextLang.KeyInitTime]);
            }
            set
            {
                this[TextLang.KeyInitTime] = value;
            }
        }
    }
}
