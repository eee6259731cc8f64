namespace Lorrorio.OC.Import.JCTran
{
	/// <summary>
	/// Loads the Sage.AOF.WorkingSet type used when creating
	/// transaction batches.
	/// </summary>
	internal class wWorkingSet : AssemblyLoader
	{
        #region --- Sage.AOF.WorkingSet


        /// <summary>
        /// This relies on the base loader to create an instance of this type. wTransactionService
        /// reads that instance through Instance.
        /// </summary>
        protected override string AssemblyName
        {
            get { return "Sage.AOF.dll"; }
        }

        protected override string TypeName
        {
            get { return "Sage.AOF.WorkingSet"; }
        }
        #endregion
	}
}
