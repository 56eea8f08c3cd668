// Stand-in for the phone's database schema updater over SQLite: the schema version is the file's
// PRAGMA user_version; added columns become ALTER TABLE ADD COLUMN.
using System;
using System.Collections.Generic;
using System.Data.Linq;
using System.Globalization;
using System.Linq;

namespace Microsoft.Phone.Data.Linq
{
    public static class Extensions
    {
        public static DatabaseSchemaUpdater CreateDatabaseSchemaUpdater(this DataContext dataContext)
        {
            return new DatabaseSchemaUpdater(dataContext);
        }
    }

    /// <summary>
    /// Collects the changes asked for; Execute applies them and the version in one transaction.
    /// </summary>
    public sealed class DatabaseSchemaUpdater
    {
        private readonly DataContext _context;
        private readonly List<string> _statements = new List<string>();
        private int? _version;

        internal DatabaseSchemaUpdater(DataContext context)
        {
            _context = context;
        }

        /// <summary>
        /// The version kept in the database (0 where never set), or the one set here and not yet
        /// executed.
        /// </summary>
        public int DatabaseSchemaVersion
        {
            get
            {
                if (_version.HasValue)
                {
                    return _version.Value;
                }
                using (var connection = _context.OpenConnection())
                {
                    return Convert.ToInt32(DataContext.Execute(connection, null, "PRAGMA user_version"), CultureInfo.InvariantCulture);
                }
            }
            set { _version = value; }
        }

        public void AddColumn<T>(string columnPropertyName)
        {
            var table = MetaTable.For(typeof(T));
            var column = table.Columns.FirstOrDefault(x => x.Name == columnPropertyName)
                         ?? throw new InvalidOperationException(columnPropertyName + " is not a column of " + table.Name + ".");
            _statements.Add("ALTER TABLE " + MetaTable.Quote(table.Name) + " ADD COLUMN " + column.Definition);
        }

        public void Execute()
        {
            using (var connection = _context.OpenConnection())
            using (var transaction = connection.BeginTransaction())
            {
                foreach (var statement in _statements)
                {
                    DataContext.Execute(connection, transaction, statement);
                }
                if (_version.HasValue)
                {
                    // PRAGMA takes no parameters; the value is an int.
                    DataContext.Execute(connection, transaction, "PRAGMA user_version = " + _version.Value.ToString(CultureInfo.InvariantCulture));
                }
                transaction.Commit();
            }
            _statements.Clear();
            _version = null;
        }
    }
}
