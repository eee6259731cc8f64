/*
 * Creates a transaction batch of type MiscTransactions in the Sage transaction service, reached
 * through loaded assemblies and dynamic dispatch. CreateTransactionBatch opens a wCRESession and
 * passes its session to the service factory. It then builds a WorkingSet and calls the service's
 * CreateTransactionBatch with the batch type and security values from wJctConstants. The working
 * set is handed back through the out parameter together with the returned batch. A separate static
 * TransactionService loader, built once, serves only EntityParametersKey.
 */
using System;
using Lorrorio.Core;

namespace Lorrorio.OC.Import.JCTran
{
	/// <summary>
	/// The Service class is responsible for creating an invoice
	/// batch with a series of transactions. When all transactions
	/// are loaded the attach commit method is invoked to perform
	/// the actual transaction import. This uses the standard Sage
	/// import method defined in the Sage.STO.TransactionService
	/// assembly.
	/// </summary>
	internal class wTransactionService
	{
        #region Factory methods

        private static TransactionService mService;
        #endregion

        #region Constructors
        
        /// <summary>
        /// Static constructor
        /// </summary>
        static wTransactionService()
        {
            mService = new TransactionService();
        }
        #endregion

        #region Properties

        internal static string EntityParametersKey
        {
            get { return mService.EntityParametersKey; }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Order matters here. The session must be connected before the factory receives it, and
        /// the working set must exist before the batch call. An exception in any step, such as bad
        /// credentials during connection, propagates to the caller and no batch is returned.
        /// </summary>
        internal static object CreateTransactionBatch
           (string dataFolder,
            string userName,
            string password,
            out dynamic workingSet,
            string appOfOrigin,
            string batchDesc,
            DateTime batchDate)
        {
            // Instance the CRE object
			wCRESession session = new wCRESession(dataFolder, userName, password);

            // Instance the transaction service
            Log.Trace("Creating transaction service");
			dynamic transactionService = wTransactionServiceFactory.CreateTransactionService(session);
            Log.Trace("Creating WorkingSet");
			workingSet = new wWorkingSet().Instance;

			// Required by Sage Transaction Service
            Log.Trace("CreateTransactionBatch");
            
            // Reading these two constants also loads the add-in assembly and resolves its nested
            // types, so a failure there shows up before the service call.
            Log.Trace("MiscTransactions", wJctConstants.wTransactionServiceTypes.MiscTransactions);
            Log.Trace("MiscTransactions", wJctConstants.wSecurity.MiscTransactions);
            Log.Trace("service", transactionService, "workingSet", workingSet, "appOfOrigin", appOfOrigin, "batchDesc", batchDesc, "batchDate", batchDate);
			// Dispatched at run time on the dynamic service; the dynamic result is returned as
			// object.
			return transactionService.CreateTransactionBatch
				(
                wJctConstants.wTransactionServiceTypes.MiscTransactions,
                wJctConstants.wSecurity.MiscTransactions, 
				workingSet, 
				appOfOrigin,
				batchDesc, 
				batchDate
				);

		}
        #endregion

        #region --- Sage.STO.TransactionService ---

        class TransactionService : AssemblyLoader
        {
            protected override string AssemblyName
            {
                get { return "Sage.STO.TransactionService.dll"; }
            }

            protected override string TypeName
            {
                get { return "Sage.STO.TransactionService.TransactionService"; }
            }

            internal string EntityParametersKey
            {
                // Read from a static property of the loaded TransactionService type and cast to
                // string, so a non-string value throws InvalidCastException.
                get { return (string) GetStaticProperty("EntityParametersKey"); }
            }
        }

        static class wTransactionServiceFactory
        {
            static private TransactionServiceFactory mFactory;

            static wTransactionServiceFactory()
            {
                mFactory = new TransactionServiceFactory();
            }

            internal static object CreateTransactionService(wCRESession wCreSession)
            {
                // Passes the wrapper's dynamic Session, not the wCRESession itself, together with
                // a fixed devId string.
                return mFactory.CreateTransactionService(wCreSession.Session, "00000000-0000-0000-0000-000000000000");
            }
            
            class TransactionServiceFactory : AssemblyLoader
            {
                protected override string AssemblyName
                {
                    get
                    {
                        return "Sage.STO.TransactionService.dll";
                    }
                }

                protected override string TypeName
                {
                    get { return "Sage.STO.TransactionService.TransactionServiceFactory"; }
                }

                internal object CreateTransactionService(
                    object creSession, 
                    string devId)
                {
                    Log.Trace("Invoking CreateTransactionService");
                    return InvokeStaticMethod("CreateTransactionService", creSession, devId);
                }
            }
        }

       
		#endregion
	}
}
