// Stand-in for the ADODB COM library: the enumerations (values as ADO defines them) that
// Lorrorio.Data's wAdodbConnection names.
namespace ADODB
{
	public enum ObjectStateEnum { adStateClosed = 0, adStateOpen = 1 }

	/// <summary>
	/// ADO also defines adParamUnknown = 0, adParamInputOutput = 3 and adParamReturnValue = 4,
	/// which this stub lacks.
	/// </summary>
	public enum ParameterDirectionEnum { adParamInput = 1, adParamOutput = 2 }

	public enum ParameterAttributesEnum { adParamNullable = 64 }

	public enum CommandTypeEnum { adCmdText = 1, adCmdStoredProc = 4, adCmdTableDirect = 512 }

	public enum CursorTypeEnum { adOpenUnspecified = -1 }

	public enum LockTypeEnum { adLockUnspecified = -1 }

	public enum SchemaEnum { adSchemaColumns = 4, adSchemaIndexes = 12, adSchemaTables = 20, adSchemaForeignKeys = 27, adSchemaPrimaryKeys = 28 }

	public enum DataTypeEnum
	{
		adSmallInt = 2, adInteger = 3, adSingle = 4, adDouble = 5, adCurrency = 6, adDate = 7, adIDispatch = 9,
		adBoolean = 11, adIUnknown = 13, adDecimal = 14, adTinyInt = 16, adUnsignedTinyInt = 17,
		adUnsignedSmallInt = 18, adUnsignedInt = 19, adBigInt = 20, adUnsignedBigInt = 21, adFileTime = 64,
		adGUID = 72, adBinary = 128, adChar = 129, adWChar = 130, adNumeric = 131, adDBDate = 133, adDBTime = 134,
		adDBTimeStamp = 135, adVarNumeric = 139, adVarChar = 200, adLongVarChar = 201, adVarWChar = 202,
		adLongVarWChar = 203, adVarBinary = 204, adLongVarBinary = 205
	}
}
