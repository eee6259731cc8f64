/*
 * Exposes constant values from the Sage.STO.TransactionServiceJCAddin assembly without a
 * compile-time reference to it. The private JctConstants loader names the assembly and the
 * top-level type. The wrappers read public static fields by name through reflection and return
 * them as string, int or Int64. Each nested wrapper resolves one nested type of JctConstants in
 * its static constructor, then re-reads that type's fields on every property access, so no value
 * is cached.
 */
using System;
using Lorrorio.Core;

namespace Lorrorio.OC.Import.JCTran
{
	/// <summary>
	/// Summary description for wJctConstants.
	/// </summary>
    internal sealed class wJctConstants
    {
        /// <summary>
        /// Single loader shared by the properties below and by every nested wrapper; it is set once
        /// in the static constructor and never replaced.
        /// </summary>
        private static JctConstants mJctConstants;

        /// <summary>
        /// Runs before the first use of any member, including the GetSubType calls made by the
        /// nested wrappers' static constructors; if creating the loader throws, every later access
        /// throws TypeInitializationException.
        /// </summary>
        static wJctConstants()
        {
            mJctConstants = new JctConstants();
        }
        
        #region --- Constants ---

        /// <summary>
        /// These three read fields of the top-level JctConstants type itself, while the nested
        /// wrappers read fields of its nested types.
        /// </summary>
        public static string ParamCurrentJctFile
        {
            get { return mJctConstants.ParamCurrentJctFile; }
        }
        public static string ParamNewJctFile
        {
            get { return mJctConstants.ParamNewJctFile; }
        }
        public static string DataSetTransactionTableName
        {
            get { return mJctConstants.DataSetTransactionTableName; }
        }
        #endregion

        #region --- Private methods ---

        /// <summary>
        /// These private helpers stay callable from the nested classes below. A cast is used rather
        /// than a conversion, so a non-string field throws InvalidCastException.
        /// </summary>
        private static string GetString(Type type, string key)
        {
            return (string)GetField(type, key);
        }
        /// <summary>
        /// Convert.ToInt32 accepts any IConvertible value, such as an enum member or a long; a
        /// value outside the Int32 range throws OverflowException.
        /// </summary>
        private static int GetFieldValueAsInt(Type type, string key)
        {
            return Convert.ToInt32(GetField(type, key));
        }
        /// <summary>
        /// GetValue(null) works only for static fields. Type.GetField returns null when no public
        /// field has that name, and a null type cannot be queried either; both cases surface as a
        /// NullReferenceException after the trace has recorded the type and key.
        /// </summary>
        private static object GetField(Type type, string key)
        {
            Log.Trace("type", type, "key", key);
            return type.GetField(key).GetValue(null);
        }

        private static Type GetSubType(string subTypeName)
        {
            return mJctConstants.GetSubType(subTypeName);
        }
        #endregion

        #region --- Sage.STO.TransactionServiceJCAddin ---

        class JctConstants : AssemblyLoader
        {
            protected override string AssemblyName
            {
                get { return "Sage.STO.TransactionServiceJCAddin.dll"; }
            }

            protected override string TypeName
            {
                get { return "Sage.STO.TransactionServiceJCAddin.JctConstants"; }
            }

            public string ParamCurrentJctFile
            {
                get { return wJctConstants.GetString(MyType, "ParamCurrentJctFile"); }
            }
            public string ParamNewJctFile
            {
                get { return wJctConstants.GetString(MyType, "ParamNewJctFile"); }
            }
            public string DataSetTransactionTableName
            {
                get { return wJctConstants.GetString(MyType, "DataSetTransactionTableName"); }
            }

            /// <summary>
            /// Example: for "JctColumnNames" the name built below is
            /// "Sage.STO.TransactionServiceJCAddin.JctConstants+JctColumnNames". Assembly.GetType
            /// returns null when no such type exists, and each later field read on that null then
            /// throws.
            /// </summary>
            public Type GetSubType(string subTypeName)
            {
                Log.Trace("subTypeName", subTypeName);

                // For nested types / static classes we need to embed the '+'
                // in the name as if it's a different namespace.
                string typeName = TypeName + "+" + subTypeName;

                return MyAssembly.GetType(typeName);
            }
        }

        #endregion

        #region --- nested structures ---

        /// <summary>
        /// This supports fetching the constants from the SageWare class
        /// structure locically without having to write a huge set of 
        /// convenience methods. 
        /// 
        /// This is certainly the pattern for a reflection-based invocation.
        /// 
        /// </summary>
        public sealed class wJctColumnNames
        {
            /// <summary>
            /// Resolved once for the life of the process; every property below reads its field from
            /// this type.
            /// </summary>
            private static Type mType;

            #region --- static ---

            /// <summary>
            /// Touching any property runs this first, which forces wJctConstants' own static
            /// constructor, so the loader exists before GetSubType runs.
            /// </summary>
            static wJctColumnNames()
            {
                mType = wJctConstants.GetSubType("JctColumnNames");
            }

            #endregion

            #region --- instance ---

            /// <summary>
            /// Each property returns the string in the same-named field of the nested type, fetched
            /// by reflection on every call.
            /// </summary>
            public static string AccountingDate
            {
                get { return wJctConstants.GetString(mType, "AccountingDate"); }
            }

            public static string Amount
            {
                get { return wJctConstants.GetString(mType, "Amount"); }
            }

            public static string Category
            {
                get { return wJctConstants.GetString(mType, "Category"); }
            }

            public static string CostCode
            {
                get { return wJctConstants.GetString(mType, "CostCode"); }
            }

            public static string Description
            {
                get { return wJctConstants.GetString(mType, "Description"); }
            }

            public static string Extra
            {
                get { return wJctConstants.GetString(mType, "Extra"); }
            }

            public static string Job
            {
                get { return wJctConstants.GetString(mType, "Job"); }
            }

            public static string TranDate
            {
                get { return wJctConstants.GetString(mType, "TranDate"); }
            }

            public static string TransactionType
            {
                get { return wJctConstants.GetString(mType, "TransactionType"); }
            }

            public static string UnitCost
            {
                get { return wJctConstants.GetString(mType, "UnitCost"); }
            }

            public static string Units
            {
                get { return wJctConstants.GetString(mType, "Units"); }
            }

            #endregion

        } 

        /// <summary>
        /// Support classes follow the pattern above.
        /// </summary>
        public sealed class wTransactionServiceTypes
        {
            static private Type mType;

            #region --- static ---

            static wTransactionServiceTypes()
            {
                mType = wJctConstants.GetSubType("TransactionServiceTypes");
            }

            #endregion

            #region --- instance ---

            /// <summary>
            /// Passed as the batch type when wTransactionService creates a transaction batch.
            /// </summary>
            public static string MiscTransactions
            {
                get { return wJctConstants.GetString(mType, "MiscTransactions"); }
            }

            #endregion

        }

        /// <summary>
        /// Support classes follow the pattern above.
        /// </summary>
        public sealed class wSecurity
        {
            static private Type mType;

            #region --- static ---

            static wSecurity()
            {
                mType = wJctConstants.GetSubType("Security");
            }

            #endregion
            
            #region --- instance ---

            /// <summary>
            /// Widened with Convert.ToInt64 rather than cast, so an int, long or enum field all
            /// work; this goes to the batch creation call alongside the string of the same name
            /// above.
            /// </summary>
            public static Int64 MiscTransactions
            {
                get
                {
                    object o = wJctConstants.GetField(mType, "MiscTransactions");
                    return Convert.ToInt64(o);
                }
            }

            #endregion

        }
        
        /// <summary>
        /// Support classes follow the pattern above.
        /// </summary>
        public sealed class wTransactionTypes
        {
            private static Type mType;

            #region --- static ---
            
            static wTransactionTypes()
            {
                mType = wJctConstants.GetSubType("TransactionTypes");
            }
            
            #endregion

            #region --- instance ---

            /// <summary>
            /// Each of these is fetched and converted again on every read, one reflection lookup
            /// per access.
            /// </summary>
            public static int EstimatedProductionUnits
            {
                get { return wJctConstants.GetFieldValueAsInt(mType, "EstimatedProductionUnits"); }
            }
            public static int MiscWorksheet1
            {
                get { return wJctConstants.GetFieldValueAsInt(mType, "MiscWorksheet1"); }
            }
            public static int MiscWorksheet2
            {
                get { return wJctConstants.GetFieldValueAsInt(mType, "MiscWorksheet2"); }
            }
            public static int MiscWorksheet3
            {
                get { return wJctConstants.GetFieldValueAsInt(mType, "MiscWorksheet3"); }
            }
            public static int MiscWorksheet4
            {
                get { return wJctConstants.GetFieldValueAsInt(mType, "MiscWorksheet4"); }
            }
            public static int MiscWorksheet5
            {
                get { return wJctConstants.GetFieldValueAsInt(mType, "MiscWorksheet5"); }
            }
            public static int MiscWorksheet6
            {
                get { return wJctConstants.GetFieldValueAsInt(mType, "MiscWorksheet6"); }
            }
            public static int PercentComplete
            {
                get { return wJctConstants.GetFieldValueAsInt(mType, "PercentComplete"); }
            }
            public static int ProductionUnitsInPlace
            {
                get { return wJctConstants.GetFieldValueAsInt(mType, "ProductionUnitsInPlace"); }
            }
            public static int ScheduledValue
            {
                get { return wJctConstants.GetFieldValueAsInt(mType, "ScheduledValue"); }
            }

            #endregion
        }

        #endregion
    }
}
