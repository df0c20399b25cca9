using System.Data.Common;
using DradeLin.Common.Exceptions;

namespace DradeLin.Common.Db
{
    /// <summary>
    /// A ConnectionManager that runs a transaction. A transaction the caller supplied is used as
    /// it is and left to the caller to end.
    /// </summary>
    public class TransactionManager : ConnectionManager
    {
        /// <summary>Whether the running transaction was begun here.</summary>
        private bool ownTransaction;

        /// <summary>
        /// Manages the given connection; null uses the project's default connection.
        /// </summary>
        public TransactionManager(DbConnect dbConnect) : base(dbConnect)
        {
        }

        /// <summary>
        /// Opens the connection and begins a transaction unless one is running.
        /// </summary>
        /// <exception cref="ListApplicationException">E40001 when the database refuses it</exception>
        public override void Begin()
        {
            base.Begin();
            if (DbConnect.Transaction == null)
            {
                try
                {
                    DbConnect.Transaction = DbConnect.Connection.BeginTransaction();
                }
                catch (DbException ex)
                {
                    throw new ListApplicationException(ex, "E40001");
                }
                ownTransaction = true;
            }
        }

        /// <summary>Commits the transaction begun here; Begin starts the next one.</summary>
        /// <exception cref="ListApplicationException">E40003 when the commit fails</exception>
        public void Commit()
        {
            End(true);
        }

        /// <summary>Rolls back the transaction begun here.</summary>
        /// <exception cref="ListApplicationException">E40004 when the rollback fails</exception>
        public void Rollback()
        {
            End(false);
        }

        /// <summary>
        /// Rolls back a transaction begun here that is still running, then closes the connection.
        /// </summary>
        public override void Dispose()
        {
            if (ownTransaction)
            {
                Release();
            }
            base.Dispose();
        }

        /// <summary>Commits or rolls back the transaction begun here.</summary>
        private void End(bool commit)
        {
            if (!ownTransaction)
            {
                return;
            }
            try
            {
                if (commit)
                {
                    DbConnect.Transaction.Commit();
                }
                else
                {
                    DbConnect.Transaction.Rollback();
                }
            }
            catch (DbException ex)
            {
                throw new ListApplicationException(ex, commit ? "E40003" : "E40004");
            }
            finally
            {
                Release();
            }
        }

        /// <summary>Disposes the transaction begun here (rolling back what is not ended).</summary>
        private void Release()
        {
            DbConnect.Transaction.Dispose();
            DbConnect.Transaction = null;
            ownTransaction = false;
        }
    }
}
