namespace WMPLib
{
	using System;
	using System.Runtime.InteropServices;

	/// <summary>
	/// Only the duration members of the COM interface are declared; the gap before them keeps
	/// their vtable slots, which the calls go through.
	/// </summary>
	[ComImport]
	[TypeIdentifier]
	[Guid("94D55E95-3FAC-11D3-B155-00C04F79FAA6")]
	public interface IWMPMedia
	{
		void _VtblGap1_9();

		double duration { [DispId(757)] get; }

		string durationString { [DispId(758)] [return: MarshalAs(UnmanagedType.BStr)] get; }
		
	}
}
