using System;

namespace Lorrorio.Data.Connection
{
	/// <summary>
	/// Bits of the COLUMN_FLAGS value in an ADO/OLE DB columns schema.
	/// </summary>
	[Flags]
	public enum ADOColumnFlags
	{
		IsLong = 0x80
	}
}
