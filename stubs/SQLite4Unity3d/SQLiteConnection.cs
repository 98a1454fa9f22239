// Stand-in for sqlite-net's connection, command and table query: SQL over one database file, rows as objects of mapped classes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace SQLite4Unity3d
{
    public class SQLiteConnection : IDisposable
    {
        readonly Dictionary<Type, TableMapping> m_mappings = new Dictionary<Type, TableMapping>();

        internal IntPtr Handle { get; private set; }

        public string DatabasePath { get; private set; }

        /// <summary>
        /// storeDateTimeAsTicks is ignored, while sqlite-net keeps it to choose how DateTime values
        /// are stored.
        /// </summary>
        public SQLiteConnection(string databasePath, SQLiteOpenFlags openFlags, bool storeDateTimeAsTicks = false)
        {
            DatabasePath = databasePath;
            Handle = SQLite3.Open(databasePath, openFlags);
        }

        /// <summary>
        /// createFlags is ignored, while sqlite-net passes it on to the TableMapping.
        /// </summary>
        public TableMapping GetMapping(Type type, CreateFlags createFlags = CreateFlags.None)
        {
            TableMapping map;
            if (!m_mappings.TryGetValue(type, out map))
            {
                map = new TableMapping(type);
                m_mappings.Add(type, map);
            }
            return map;
        }

        public SQLiteCommand CreateCommand(string cmdText, params object[] args)
        {
            return new SQLiteCommand(this, cmdText, args);
        }

        public int Execute(string query, params object[] args)
        {
            return CreateCommand(query, args).ExecuteNonQuery();
        }

        public int CreateTable<T>()
        {
            TableMapping map = GetMapping(typeof(T));
            string columns = string.Join(", ", map.Columns.Select(c => c.Declaration));
            // Only this statement runs: unlike sqlite-net, an existing table gets no new columns
            // and no indexes are created.
            return Execute(string.Format("create table if not exists \"{0}\" ({1})", map.TableName, columns));
        }

        public int DropTable<T>()
        {
            return Execute(string.Format("drop table if exists \"{0}\"", GetMapping(typeof(T)).TableName));
        }

        public TableQuery<T> Table<T>() where T : new()
        {
            return new TableQuery<T>(this, GetMapping(typeof(T)));
        }

        public int Insert(object obj)
        {
            // A null obj throws here, where sqlite-net returns 0, and no auto-increment key is
            // skipped or written back to obj.
            TableMapping map = GetMapping(obj.GetType());
            string sql = string.Format("insert into \"{0}\" ({1}) values ({2})", map.TableName,
                string.Join(", ", map.Columns.Select(c => "\"" + c.Name + "\"")), string.Join(", ", map.Columns.Select(c => "?")));
            return Execute(sql, map.Columns.Select(c => c.StoredValue(obj)).ToArray());
        }

        public int Update(object obj)
        {
            TableMapping map = GetMapping(obj.GetType());
            TableMapping.Column[] columns = map.Columns.Where(c => !c.IsPK).ToArray();
            string sql = string.Format("update \"{0}\" set {1}{2}", map.TableName,
                string.Join(", ", columns.Select(c => "\"" + c.Name + "\" = ?")), map.WherePK);
            object[] args = columns.Select(c => c.StoredValue(obj)).Concat(new[] { map.PK.GetValue(obj) }).ToArray();
            return Execute(sql, args);
        }

        public int Delete(object obj)
        {
            TableMapping map = GetMapping(obj.GetType());
            return DeleteByKey(map, map.PK.GetValue(obj));
        }

        public int Delete<T>(object primaryKey)
        {
            return DeleteByKey(GetMapping(typeof(T)), primaryKey);
        }

        int DeleteByKey(TableMapping map, object primaryKey)
        {
            return Execute(string.Format("delete from \"{0}\"{1}", map.TableName, map.WherePK), primaryKey);
        }

        /// <summary>The row with the key as a new object of the mapped type, or null.</summary>
        public object Find(object pk, TableMapping map)
        {
            return CreateCommand(map.SelectSql + map.WherePK, pk).ExecuteQuery(map).FirstOrDefault();
        }

        /// <summary>Lets an object that reads its own columns fill itself from the row with the key; on a missing row, an IQueryTarget is reset.</summary>
        public bool QueryByPK2(object obj, object pk)
        {
            TableMapping map = GetMapping(obj.GetType());
            IDirectSQLiteData direct = (IDirectSQLiteData)obj;
            if (CreateCommand(map.SelectSql + map.WherePK, pk).Step(direct.OnGetValue) > 0)
                return true;
            if (obj is IQueryTarget target)
                target.Reset();
            return false;
        }

        /// <summary>Copies the row with the key into obj, column by column; on a missing row, an IQueryTarget is reset.</summary>
        public bool QueryByPk<T>(ref T obj, object pk)
        {
            TableMapping map = GetMapping(obj.GetType());
            object found = Find(pk, map);
            if (found == null)
            {
                if (obj is IQueryTarget target)
                    target.Reset();
                return false;
            }
            foreach (TableMapping.Column column in map.Columns)
                column.SetValue(obj, column.GetValue(found));
            return true;
        }

        public void BeginTransaction()
        {
            // No nesting check: sqlite-net throws InvalidOperationException on a second begin,
            // while here SQLite rejects it and Step throws SQLiteException.
            Execute("begin transaction");
        }

        public void Commit()
        {
            Execute("commit");
        }

        public void Close()
        {
            if (Handle != IntPtr.Zero)
            {
                SQLite3.Close(Handle);
                Handle = IntPtr.Zero;
            }
        }

        public void Dispose()
        {
            Close();
        }
    }

    public class SQLiteCommand
    {
        readonly SQLiteConnection m_connection;
        readonly string m_text;
        readonly object[] m_args;

        internal SQLiteCommand(SQLiteConnection connection, string text, object[] args)
        {
            m_connection = connection;
            m_text = text;
            m_args = args ?? new object[0];
        }

        public int ExecuteNonQuery()
        {
            Step(null);
            return SQLite3.Changes(m_connection.Handle);
        }

        public T ExecuteScalar<T>()
        {
            object value = null;
            Step(stmt =>
            {
                // A NULL in the first row doesn't stop the search: the first non-NULL cell of
                // column 0 in any row is kept, where sqlite-net reads only the first row.
                if (value == null && SQLite3.ColumnType(stmt, 0) != SQLite3.Null)
                    value = SQLite3.ColumnType(stmt, 0) == SQLite3.Integer ? SQLite3.ColumnInt64(stmt, 0)
                        : SQLite3.ColumnType(stmt, 0) == SQLite3.Float ? SQLite3.ColumnDouble(stmt, 0) : (object)SQLite3.ColumnString(stmt, 0);
            });
            return value == null ? default(T) : (T)Convert.ChangeType(value, typeof(T));
        }

        internal List<object> ExecuteQuery(TableMapping map)
        {
            List<object> rows = new List<object>();
            Step(stmt => rows.Add(map.Read(stmt)));
            return rows;
        }

        /// <summary>Runs the statement, calling onRow for each result row; returns the number of rows.</summary>
        internal int Step(Action<IntPtr> onRow)
        {
            IntPtr stmt = SQLite3.Prepare(m_connection.Handle, m_text);
            try
            {
                for (int i = 0; i < m_args.Length; i++)
                    SQLite3.Bind(stmt, i + 1, TableMapping.ToStored(m_args[i]));
                int rows = 0;
                int rc;
                while ((rc = SQLite3.Step(stmt)) == SQLite3.Row)
                {
                    rows++;
                    if (onRow != null)
                        onRow(stmt);
                }
                if (rc != SQLite3.Done)
                    throw new SQLiteException(rc, SQLite3.ErrMsg(m_connection.Handle) + " in: " + m_text);
                return rows;
            }
            finally
            {
                SQLite3.Finalize(stmt);
            }
        }
    }

    public class TableQuery<T> : IEnumerable<T>
    {
        readonly SQLiteConnection m_connection;
        readonly TableMapping m_map;

        internal TableQuery(SQLiteConnection connection, TableMapping map)
        {
            m_connection = connection;
            m_map = map;
        }

        public int Count()
        {
            return m_connection.CreateCommand(string.Format("select count(*) from \"{0}\"", m_map.TableName)).ExecuteScalar<int>();
        }

        public IEnumerator<T> GetEnumerator()
        {
            // All rows are loaded into a list, and LINQ operators run in memory, unlike
            // sqlite-net's TableQuery, which turns Where, OrderBy and Take into SQL.
            return m_connection.CreateCommand(m_map.SelectSql).ExecuteQuery(m_map).Cast<T>().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
