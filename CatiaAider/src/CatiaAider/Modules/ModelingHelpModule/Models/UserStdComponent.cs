/*
 * Holds a user-defined STD component as mutable data: a name, a type, a part path, one preview
 * image, a break-link flag, a string-to-string property map and a list of parameter strings. Each
 * property reads and writes its own private field directly, with no validation or change
 * notification.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Windows.Media.Imaging;

namespace CatiaAider.Modules.ModelingHelpModule.Models
{
	public class UserStdComponent
	{
		public string STDComponentName
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return stdComponentName;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				stdComponentName = value;
			}
		}

		public string STDType
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return stdType;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				stdType = value;
			}
		}

		public string PartPath
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return partPath;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				partPath = value;
			}
		}

		public BitmapImage PartImage
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return partImage;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				partImage = value;
			}
		}

		/// <summary>
		/// False until set, because the backing field is a plain bool with no initializer.
		/// </summary>
		public bool IsBreakLink
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return isBreakLink;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				isBreakLink = value;
			}
		}

		/// <summary>
		/// Null until assigned; the dictionary reference is stored as given, so later edits through
		/// either reference are seen by both.
		/// </summary>
		public Dictionary<string, string> Properties
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return properties;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				properties = value;
			}
		}

		/// <summary>
		/// Also null until assigned, because no empty list is created on first read.
		/// </summary>
		public List<string> ParameterSetting
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return parameterSetting;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				parameterSetting = value;
			}
		}

		private string stdComponentName;

		private string stdType;

		private string partPath;

		private BitmapImage partImage;

		private bool isBreakLink;

		private Dictionary<string, string> properties;

		private List<string> parameterSetting;
	}
}
