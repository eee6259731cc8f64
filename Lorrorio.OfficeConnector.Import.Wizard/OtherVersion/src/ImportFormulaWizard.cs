/*
 * Exposes the import wizard to COM clients and lets the wizard form reach the host spreadsheet
 * only through events the client handles. A client creates the object, which starts the Core UI,
 * then subscribes to the IWizardEvents events and calls ShowWizard. The form receives this
 * instance and calls the internal wrappers, each of which raises one event with ref arguments for
 * the client to fill. When no handler is attached, the ref values keep what the caller passed and
 * most wrappers report success. An exception from a handler is logged and turned into the
 * wrapper's result.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using Microsoft.Win32;

using Lorrorio.Core;
using Lorrorio.CoreUI;

namespace Lorrorio.OC.Import.Wizard
{
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [ComSourceInterfaces(typeof(IWizardEvents))]
    [ComDefaultInterface(typeof(IWizard))]
    [Guid("25A95499-28FA-46A1-9FE9-88A8DB212419")]
    [ProgId("OCIWizard.ImportFormulaWizard")]
    public class ImportFormulaWizard : IWizard
    {
        /// <summary>
        /// Raised back to the COM client through the IWizardEvents source interface; only the
        /// wrappers below raise them.
        /// </summary>
        public event DecodeFileDefDelegate DecodeFileDef;
        public event SelectCellReferenceDelegate SelectCellReference;
        public event GetFileFormatDelegate GetFileFormat;
        public event CheckCellDelegate CheckCell;
        public event SetActiveCellDelegate SetActiveCell;
        public event AddressesIntersectDelegate AddressesIntersect;
        internal const int ipcMaxValuesArrayIndex = 3;

        /// <summary>
        /// Every instance runs CoreHelper.Initialize, so the assembly resolver is attached and
        /// AppUI startup is attempted before ShowWizard can be called.
        /// </summary>
        public ImportFormulaWizard()
        {
            CoreHelper.Initialize("OC2", "Office Connector Import", "Office Connector Import");
        }

        /// <summary>
        /// Returns the form's result as an int. When FileFormatsDir doesn't exist, the form is not
        /// shown and the result is the ReturnCode from HandleUnexpected, with the directory passed
        /// along for the report. The form is disposed once ShowForm returns, and the ref arguments
        /// carry the user's choices back to the COM caller.
        /// </summary>
        public int ShowWizard(string FileFormatsDir, int EnabledFormats, ref string[] NamedRanges, ref string TargetCell, ref string FileFormat, ref string Parent, ref string RowType, ref string RowKey, ref string[,] ColumnValues, ref bool CreateEntryGrid)
        {
            int result;
            if (!Directory.Exists(FileFormatsDir)) {
            result = (int)Messaging.HandleUnexpected("Could not find the import file formats directory.", new DirectoryNotFoundException("Could not find the FileFormats directory."),
                "FileFormatsDir", FileFormatsDir);
            } else {
             using (var wizardForm = new frmWiz())
            result = wizardForm.ShowForm(this, FileFormatsDir, EnabledFormats, NamedRanges, ref TargetCell, ref FileFormat, ref Parent, ref RowType, ref RowKey, ref ColumnValues, ref CreateEntryGrid);
        }
        return result;
        }


        /// <summary>
        /// Copying the event into a local keeps the null check and the call on the same handler
        /// list, even if a client unsubscribes in between; every wrapper follows this pattern.
        /// Without a handler, srXML is left as passed.
        /// </summary>
        internal void DecodeDef(ref string srXML, string svFile)
        {
            DecodeFileDefDelegate decodeFileDefEvent = this.DecodeFileDef;
            if (decodeFileDefEvent != null)
            {
                decodeFileDefEvent(ref srXML, svFile);
            }
        }

        /// <summary>
        /// The handler fills srFileFormat and srMessage for the cell at svCellAddress. The result
        /// is Success whenever no exception escapes the handler; otherwise the arguments are logged
        /// and Log.Exception's code is returned.
        /// </summary>
        internal ReturnCode GetFormat(string svCellAddress, ref string srFileFormat, ref string srMessage)
        {
            ReturnCode result;
            try
            {
                GetFileFormatDelegate getFileFormatEvent = this.GetFileFormat;
                if (getFileFormatEvent != null)
                {
                    getFileFormatEvent(svCellAddress, ref srFileFormat, ref srMessage);
                }
                result = ReturnCode.Success;
            }
            catch (Exception ex)
            {
                ProjectData.SetProjectError(ex);
                Exception e;
                e = ex;
                result = Log.Exception(e, new object[]
                {
                    "svCellAddress",
                    svCellAddress,
                    "srFileFormat",
                    srFileFormat,
                    "srMessage",
                    srMessage
                });
                ProjectData.ClearProjectError();
            }
            return result;
        }

        /// <summary>
        /// irRC starts at 0 and is set by the handler: 0 gives Success and any other value gives
        /// FailureExpected. With no handler attached, irRC stays 0, so the result is Success and
        /// srAddress is unchanged.
        /// </summary>
        internal ReturnCode SelectCell(ref string srAddress, string svPromptText)
        {
            ReturnCode result;
            int irRC = default;
            try
            {
                SelectCellReferenceDelegate selectCellReferenceEvent = this.SelectCellReference;
                if (selectCellReferenceEvent != null)
                {
                    selectCellReferenceEvent(ref srAddress, svPromptText, ref irRC);
                }
                result = (ReturnCode)Conversions.ToInteger(Interaction.IIf(irRC == 0, ReturnCode.Success, ReturnCode.FailureExpected));
            }
            catch (Exception ex)
            {
                ProjectData.SetProjectError(ex);
                Exception e;
                e = ex;
                result = Log.Exception(e, new object[]
                {
                    "srAddress",
                    srAddress,
                    "irRC",
                    irRC
                });
                ProjectData.ClearProjectError();
            }
            return result;
        }

        /// <summary>
        /// The handler's ilReturnCode is not read, so the result depends only on whether the
        /// handler throws. srWhatIsThere carries back whatever the handler writes.
        /// </summary>
        internal ReturnCode CheckEntryGridTarget(string svAddress, ref string srWhatIsThere)
        {
            ReturnCode result;
            try
            {
                int ilReturnCode = 0;
                CheckCellDelegate checkCellEvent = this.CheckCell;
                if (checkCellEvent != null)
                {
                    checkCellEvent(svAddress, ref srWhatIsThere, ref ilReturnCode);
                }
                result = ReturnCode.Success;
            }
            catch (Exception ex)
            {
                ProjectData.SetProjectError(ex);
                Exception e;
                e = ex;
                result = Log.Exception(e, new object[]
                {
                    "svAddress",
                    svAddress,
                    "srWhatIsThere",
                    srWhatIsThere
                });
                ProjectData.ClearProjectError();
            }
            return result;
        }

        /// <summary>
        /// plResult defaults to false, so with no handler, or when the handler throws, the two
        /// addresses are treated as not intersecting.
        /// </summary>
        internal bool CellReferencesIntersect(string svAddress1, string svAddress2)
        {
            bool result;
            bool plResult = default;
            try
            {
                AddressesIntersectDelegate addressesIntersectEvent = this.AddressesIntersect;
                if (addressesIntersectEvent != null)
                {
                    addressesIntersectEvent(svAddress1, svAddress2, ref plResult);
                }
                result = plResult;
            }
            catch (Exception ex)
            {
                ProjectData.SetProjectError(ex);
                Exception e;
                e = ex;
                Log.Exception(e, new object[]
                {
                    "svAddress1",
                    svAddress1,
                    "svAddress2",
                    svAddress2
                });
                result = false;
                ProjectData.ClearProjectError();
            }
            return result;
        }

        /// <summary>
        /// Uses the same CheckCell event as CheckEntryGridTarget but reads its return code. The
        /// reference is judged invalid only when the handler sets exactly 1004; any other code, or
        /// no handler at all, counts as valid.
        /// </summary>
        internal bool IsValidCellReference(string svAddress)
        {
            bool result;
            string slWhatIsThere = "";
            int ilReturnCode = 0;
            try
            {
                CheckCellDelegate checkCellEvent = this.CheckCell;
                if (checkCellEvent != null)
                {
                    checkCellEvent(svAddress, ref slWhatIsThere, ref ilReturnCode);
                }
                result = ilReturnCode != 1004;
            }
            catch (Exception ex)
            {
                ProjectData.SetProjectError(ex);
                Exception e;
                e = ex;
                // After a handler exception, the result is true when Log.Exception returns
                // anything other than Success.
                result = (Log.Exception(e, new object[]
                {
                    "svAddress",
                    svAddress,
                    "slWhatIsThere",
                    slWhatIsThere,
                    "ilReturnCode",
                    ilReturnCode
                }) != ReturnCode.Success);
                ProjectData.ClearProjectError();
            }
            return result;
        }

        /// <summary>
        /// irReturnCode passes through to the handler and back to the caller; the ReturnCode result
        /// reflects only whether the handler threw.
        /// </summary>
        internal ReturnCode SetTarget(string svAddress, ref int irReturnCode)
        {
            ReturnCode result;
            try
            {
                SetActiveCellDelegate setActiveCellEvent = this.SetActiveCell;
                if (setActiveCellEvent != null)
                {
                    setActiveCellEvent(svAddress, ref irReturnCode);
                }
                result = ReturnCode.Success;
            }
            catch (Exception ex)
            {
                ProjectData.SetProjectError(ex);
                Exception e;
                e = ex;
                result = Log.Exception(e, new object[]
                {
                    "svAddress",
                    svAddress,
                    "irReturnCode",
                    irReturnCode
                });
                ProjectData.ClearProjectError();
            }
            return result;
        }

    }
}
