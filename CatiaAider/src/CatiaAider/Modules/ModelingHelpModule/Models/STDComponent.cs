/*
 * Models an STD component entry as a selection flag, a name, a type, a part path, two WPF bitmap
 * images and a list of parameter strings. Every getter returns a constant (true or null), and
 * every setter discards the value it is given.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Windows.Media.Imaging;

namespace CatiaAider.Modules.ModelingHelpModule.Models
{
	public class STDComponent
	{
		/// <summary>
		/// Reads true on every call, even after false is assigned, because the setter stores
		/// nothing.
		/// </summary>
		public bool IsItemSelected
		{
			// NoInlining stops the JIT from inlining this accessor into its callers; every
			// accessor in the class carries the same attribute.
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return true;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		/// <summary>
		/// Returns null whatever was assigned, so callers reading the name must handle null.
		/// </summary>
		public string STDComponentName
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

		public string STDType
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

		public string PartPath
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

		public BitmapImage PartImage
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

		public BitmapImage PartImageDim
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

		public List<string> ParameterSetting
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

		private bool isItemSelected;

		private string stdComponentName;

		private string stdType;

		private string partPath;

		private BitmapImage partImage;

		private BitmapImage partImageDim;

		private List<string> parameterSetting;
	}
}
