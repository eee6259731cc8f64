// Stand-in for the accounting host's job cost add-in constants (Sage.STO.TransactionServiceJCAddin):
// the names and codes a caller needs to build a batch of job cost (JCT) transactions.
namespace Sage.STO.TransactionServiceJCAddin
{
    public static class JctConstants
    {
        public const string ParamCurrentJctFile = "CurrentJctFile";
        public const string ParamNewJctFile = "NewJctFile";
        public const string DataSetTransactionTableName = "JCT";

        public static class JctColumnNames
        {
            public const string AccountingDate = "ACCPGMTH";
            public const string Amount = "AMOUNT";
            public const string Category = "CAT";
            public const string CostCode = "PHASE";
            public const string Description = "DESCR";
            public const string Extra = "EXTRA";
            public const string Job = "JOB";
            public const string TranDate = "TRANDATE";
            public const string TransactionType = "TTYPE";
            public const string UnitCost = "UNITCST";
            public const string Units = "QUANTITY";
        }

        public static class TransactionServiceTypes
        {
            public const string MiscTransactions = "JCMiscTransactions";
        }

        public static class Security
        {
            public const long MiscTransactions = 4102;
        }

        public static class TransactionTypes
        {
            public const int EstimatedProductionUnits = 3;
            public const int ProductionUnitsInPlace = 4;
            public const int PercentComplete = 16;
            public const int ScheduledValue = 17;
            public const int MiscWorksheet1 = 18;
            public const int MiscWorksheet2 = 19;
            public const int MiscWorksheet3 = 20;
            public const int MiscWorksheet4 = 21;
            public const int MiscWorksheet5 = 22;
            public const int MiscWorksheet6 = 23;
        }
    }
}
