/*
 * Data context that exposes one table of T stored in a database file named after T.
 */
using System.Data.Linq;

namespace Veldenor.Infra.Data.ObjectStores.Database
{
    public class ObjectDataContext<T> : DataContext where T : class
    {
        #region Constructor

        public ObjectDataContext(string connectionString)
            : base(connectionString)
        {
        }

        #endregion

        /// <summary>
        /// For a type Note this gives Data Source=isostore:/Notes.sdf.
        /// </summary>
        public static string DbConnectionString = string.Format(
            "Data Source=isostore:/{0}s.sdf",
            typeof(T).Name);

        #region Table

        public Table<T> Objects;

        #endregion
    }
}
