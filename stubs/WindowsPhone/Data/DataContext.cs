// Stand-in for the phone's LINQ to SQL over SQLite: "isostore:/Name.sdf" is a SQLite file in the
// app's isolated storage folder; the context's public Table<T> fields read and write it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.Common;
using System.IO;
using System.Linq;
using System.Reflection;
using Microsoft.Data.Sqlite;
using WindowsPhone.Host;

namespace System.Data.Linq
{
    internal interface ITable
    {
        MetaTable Meta { get; }

        void Submit(SqliteConnection connection, SqliteTransaction transaction);
    }

    public class DataContext : IDisposable
    {
        private const string IsoStorePrefix = "isostore:/";

        private readonly string _file;
        private readonly List<ITable> _tables = new List<ITable>();
        private bool _disposed;

        public DataContext(string connectionString)
        {
            var builder = new DbConnectionStringBuilder { ConnectionString = connectionString };
            var source = (string)builder["Data Source"];
            // Only isostore:/ is accepted; the phone's LINQ to SQL also opens read-only databases
            // in the install folder through appdata:/, which throws ArgumentException here.
            if (!source.StartsWith(IsoStorePrefix, StringComparison.OrdinalIgnoreCase))
            {
                throw new ArgumentException("Only isostore:/ databases are supported: " + source);
            }
            _file = Path.Combine(PhoneHost.AppStorageFolder, source.Substring(IsoStorePrefix.Length));

            foreach (var field in GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                if (field.FieldType.IsGenericType && field.FieldType.GetGenericTypeDefinition() == typeof(Table<>))
                {
                    var table = (ITable)Activator.CreateInstance(
                        field.FieldType, BindingFlags.NonPublic | BindingFlags.Instance, null, new object[] { this }, null);
                    field.SetValue(this, table);
                    _tables.Add(table);
                }
            }
        }

        public bool DatabaseExists()
        {
            return File.Exists(_file);
        }

        /// <summary>
        /// Creates the file with a table per Table field, a column per [Column] property.
        /// </summary>
        public void CreateDatabase()
        {
            if (DatabaseExists())
            {
                throw new InvalidOperationException("The database already exists: " + _file);
            }
            Directory.CreateDirectory(Path.GetDirectoryName(_file));
            using (var connection = OpenConnection(SqliteOpenMode.ReadWriteCreate))
            using (var transaction = connection.BeginTransaction())
            {
                foreach (var meta in _tables.Select(x => x.Meta).Distinct())
                {
                    Execute(connection, transaction,
                        "CREATE TABLE " + MetaTable.Quote(meta.Name) + " (" + string.Join(", ", meta.Columns.Select(x => x.Definition)) + ")");
                }
                transaction.Commit();
            }
        }

        /// <summary>
        /// Writes the queued inserts, the changed columns of tracked objects and the queued deletes,
        /// in one transaction.
        /// </summary>
        public void SubmitChanges()
        {
            using (var connection = OpenConnection())
            using (var transaction = connection.BeginTransaction())
            {
                foreach (var table in _tables)
                {
                    table.Submit(connection, transaction);
                }
                transaction.Commit();
            }
        }

        public void Dispose()
        {
            _disposed = true;
        }

        /// <summary>
        /// A new connection, unpooled, so the file is not held open once it is disposed.
        /// </summary>
        internal SqliteConnection OpenConnection(SqliteOpenMode mode = SqliteOpenMode.ReadWrite)
        {
            if (_disposed)
            {
                throw new ObjectDisposedException(GetType().Name);
            }
            var builder = new SqliteConnectionStringBuilder { DataSource = _file, Mode = mode, Pooling = false };
            var connection = new SqliteConnection(builder.ToString());
            connection.Open();
            return connection;
        }

        internal static object Execute(SqliteConnection connection, SqliteTransaction transaction, string sql, params object[] values)
        {
            using (var command = connection.CreateCommand())
            {
                command.Transaction = transaction;
                command.CommandText = sql;
                for (var i = 0; i < values.Length; i++)
                {
                    command.Parameters.Add(new SqliteParameter("@p" + i, values[i]));
                }
                return command.ExecuteScalar();
            }
        }
    }

    /// <summary>
    /// Every enumeration reads the table; a row already loaded by this context is returned as the
    /// same object (identity map by primary key), with its in-memory values.
    /// </summary>
    public sealed class Table<T> : IEnumerable<T>, ITable where T : class
    {
        private readonly DataContext _context;
        private readonly MetaTable _meta;
        private readonly Dictionary<object, object> _identities = new Dictionary<object, object>();
        private readonly Dictionary<object, object[]> _snapshots = new Dictionary<object, object[]>(ReferenceEqualityComparer.Instance);
        private readonly List<T> _inserts = new List<T>();
        private readonly List<T> _deletes = new List<T>();

        internal Table(DataContext context)
        {
            _context = context;
            _meta = MetaTable.For(typeof(T));
        }

        MetaTable ITable.Meta
        {
            get { return _meta; }
        }

        public void InsertOnSubmit(T entity)
        {
            if (!_inserts.Contains(entity) && !_snapshots.ContainsKey(entity))
            {
                _inserts.Add(entity);
            }
        }

        public void DeleteOnSubmit(T entity)
        {
            // An entity that was never loaded or inserted is queued for deletion by the key it
            // carries; LINQ to SQL throws InvalidOperationException for an entity that is not
            // attached.
            if (!_inserts.Remove(entity) && !_deletes.Contains(entity))
            {
                _deletes.Add(entity);
            }
        }

        /// <summary>
        /// Table&lt;T&gt; is only IEnumerable here, not IQueryable as in LINQ to SQL: each
        /// enumeration selects every row, so Where, OrderBy and the like run in memory over the
        /// whole table.
        /// </summary>
        public IEnumerator<T> GetEnumerator()
        {
            var result = new List<T>();
            var keyIndex = _meta.Columns.IndexOf(_meta.Key);
            var discriminatorIndex = _meta.Columns.IndexOf(_meta.Discriminator);
            using (var connection = _context.OpenConnection())
            using (var command = connection.CreateCommand())
            {
                command.CommandText = "SELECT " + string.Join(", ", _meta.Columns.Select(x => MetaTable.Quote(x.Name)))
                                      + " FROM " + MetaTable.Quote(_meta.Name);
                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        var key = _meta.Key.FromDb(reader.GetValue(keyIndex));
                        object entity;
                        if (!_identities.TryGetValue(key, out entity))
                        {
                            var type = _meta.TypeOf(discriminatorIndex < 0 ? null : reader.GetValue(discriminatorIndex));
                            entity = Activator.CreateInstance(type, true);
                            for (var i = 0; i < _meta.Columns.Count; i++)
                            {
                                _meta.Columns[i].Write(entity, reader.GetValue(i));
                            }
                            _identities[key] = entity;
                            _snapshots[entity] = _meta.Snapshot(entity);
                        }
                        result.Add((T)entity);
                    }
                }
            }
            return result.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        void ITable.Submit(SqliteConnection connection, SqliteTransaction transaction)
        {
            var table = MetaTable.Quote(_meta.Name);
            var keyIndex = _meta.Columns.IndexOf(_meta.Key);

            foreach (var entity in _inserts)
            {
                if (_meta.Discriminator != null)
                {
                    _meta.Discriminator.Write(entity, _meta.CodeOf(entity.GetType()));
                }
                var columns = _meta.Columns.Where(x => !x.Attribute.IsDbGenerated).ToList();
                var sql = "INSERT INTO " + table + " (" + string.Join(", ", columns.Select(x => MetaTable.Quote(x.Name)))
                          + ") VALUES (" + string.Join(", ", columns.Select((x, i) => "@p" + i))
                          + ") RETURNING " + MetaTable.Quote(_meta.Key.Name);
                var key = DataContext.Execute(connection, transaction, sql, columns.Select(x => x.Read(entity)).ToArray());
                _meta.Key.Write(entity, key);
                _identities[_meta.Key.FromDb(key)] = entity;
                _snapshots[entity] = _meta.Snapshot(entity);
            }
            _inserts.Clear();

            foreach (var pair in _snapshots.ToList())
            {
                if (_deletes.Contains(pair.Key))
                {
                    continue;
                }
                var current = _meta.Snapshot(pair.Key);
                var changed = Enumerable.Range(0, current.Length).Where(i => i != keyIndex && !Equals(current[i], pair.Value[i])).ToList();
                if (changed.Count > 0)
                {
                    // The row is matched on its key alone, and the count of rows changed is not
                    // checked; LINQ to SQL by default also compares the original column values and
                    // throws ChangeConflictException when no row matches.
                    var sql = "UPDATE " + table + " SET " + string.Join(", ", changed.Select((c, i) => MetaTable.Quote(_meta.Columns[c].Name) + " = @p" + i))
                              + " WHERE " + MetaTable.Quote(_meta.Key.Name) + " = @p" + changed.Count;
                    DataContext.Execute(connection, transaction, sql, changed.Select(c => current[c]).Concat(new[] { pair.Value[keyIndex] }).ToArray());
                    _snapshots[pair.Key] = current;
                }
            }

            foreach (var entity in _deletes)
            {
                object[] snapshot;
                var key = _snapshots.TryGetValue(entity, out snapshot) ? snapshot[keyIndex] : _meta.Key.Read(entity);
                DataContext.Execute(connection, transaction,
                    "DELETE FROM " + table + " WHERE " + MetaTable.Quote(_meta.Key.Name) + " = @p0", key);
                _identities.Remove(_meta.Key.FromDb(key));
                _snapshots.Remove(entity);
            }
            _deletes.Clear();
        }
    }
}
