/*
 * Mirrors a native source record for interop: sequential layout keeps this field order, and IntPtr
 * fields hold native pointers.
 */
using System;
using System.Runtime.InteropServices;

namespace Elias
{
		[Serializable]
		[StructLayout (LayoutKind.Sequential, CharSet = CharSet.Unicode)]
		public struct Source
		{
				public IntPtr theme;
				public int track_type;
				public int track_id;
				public int key;
				public int source;
				public IntPtr filename;
				public ulong length_in_samples;
				public uint source_user_data;
				public int dummy;
		}

}
