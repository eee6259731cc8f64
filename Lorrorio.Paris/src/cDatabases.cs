#region Using Directives. DO NOT EDIT ANYTHING IN THIS REGION if you are unsure.

using System;

using Lorrorio.Core;
using Lorrorio.Core.Collections;

#endregion

namespace Lorrorio.Paris
{    
    public class cDatabases : SimpleCollection<cDatabase>
    {
        private Data.Connection.wAdodbConnection mConnection;

        internal cApplication Application { get; set; }

        public cDatabases(Data.Connection.wAdodbConnection connection)
        {
            mConnection = connection;
        }

        ~cDatabases()
        {
        }

        internal void Add(string svKey, cDatabase ovDatabase)
        {
            ovDatabase.Parent = this;
            ovDatabase.Path = svKey;
            Add(ovDatabase);
        }

        internal void Free()
        {
            var loEnum = GetEnumerator();

            while (loEnum.MoveNext())
            {
                var loDatabase = (cDatabase)loEnum.Current;
                loDatabase.Free();
            }

            Application = null;
        }

        /// <summary>
        /// Open the database
        /// </summary>
        /// <param name="orDatabase"></param>
        /// <returns></returns>
        public ReturnCode OpenConnection(out cDatabase orDatabase)
        {
            string slKey = string.Empty;

            try
            {
                slKey = Coreless.iDirectory.Trim(mConnection.ExtractDBNameFromConnection());

                if (string.IsNullOrEmpty(slKey))
                {
                    orDatabase = null;
                    return ReturnCode.DatabaseDoesNotExist;
                }

                if (Exists(slKey, out orDatabase))
                    return ReturnCode.Successful;

                var loDatabase = new cDatabase(mConnection);
                ReturnCode llRetVal = loDatabase.InitializeDb(Application, slKey);
                if (llRetVal != ReturnCode.Successful)
                    return llRetVal;

                Add(slKey, loDatabase);
                orDatabase = loDatabase;
                return llRetVal;
            }
            catch (Exception ex)
            {
                orDatabase = null;
                return Lorrorio.Core.Log.Exception(ex, "path", slKey);
            }
        }

        internal void Remove(string key)
        {
            if (Exists(key, out cDatabase database))
            {
                database.Free();
                Remove(database);
            }
        }

    }
}
