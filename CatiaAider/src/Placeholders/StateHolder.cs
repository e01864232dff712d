/*
 * Holds one WeldGunData.WeldGunDataSet and a list of KeyValueData.NameValuePair records in
 * readonly fields, but both accessor methods return null rather than those fields.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Placeholders
{
	internal sealed class StateHolder
	{
		private readonly WeldGunData.WeldGunDataSet weldGunDataSet;

		private readonly List<KeyValueData.NameValuePair> records;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public WeldGunData.WeldGunDataSet GetPrimaryRecord()
		{
			return null;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public List<KeyValueData.NameValuePair> GetRecords()
		{
			return null;
		}
	}
}
