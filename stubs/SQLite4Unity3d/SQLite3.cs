// Stand-in for sqlite-net's SQLite3 class: the native e_sqlite3 calls, with statements as IntPtr handles.
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace SQLite4Unity3d
{
    public static class SQLite3
    {
        const string Lib = "e_sqlite3";

        internal const int Ok = 0;
        internal const int Row = 100;
        internal const int Done = 101;
        internal const int Integer = 1;
        internal const int Float = 2;
        internal const int Null = 5;

        static readonly IntPtr Transient = new IntPtr(-1);

        [DllImport(Lib, EntryPoint = "sqlite3_open_v2")]
        static extern int OpenV2(byte[] filename, out IntPtr db, int flags, IntPtr vfs);

        [DllImport(Lib, EntryPoint = "sqlite3_close_v2")]
        internal static extern int Close(IntPtr db);

        [DllImport(Lib, EntryPoint = "sqlite3_errmsg")]
        static extern IntPtr ErrMsgPtr(IntPtr db);

        [DllImport(Lib, EntryPoint = "sqlite3_prepare_v2")]
        static extern int PrepareV2(IntPtr db, byte[] sql, int numBytes, out IntPtr stmt, IntPtr tail);

        [DllImport(Lib, EntryPoint = "sqlite3_step")]
        internal static extern int Step(IntPtr stmt);

        [DllImport(Lib, EntryPoint = "sqlite3_finalize")]
        internal static extern int Finalize(IntPtr stmt);

        [DllImport(Lib, EntryPoint = "sqlite3_changes")]
        internal static extern int Changes(IntPtr db);

        [DllImport(Lib, EntryPoint = "sqlite3_bind_null")]
        static extern int BindNull(IntPtr stmt, int index);

        [DllImport(Lib, EntryPoint = "sqlite3_bind_int64")]
        static extern int BindInt64(IntPtr stmt, int index, long value);

        [DllImport(Lib, EntryPoint = "sqlite3_bind_double")]
        static extern int BindDouble(IntPtr stmt, int index, double value);

        [DllImport(Lib, EntryPoint = "sqlite3_bind_text")]
        static extern int BindText(IntPtr stmt, int index, byte[] value, int n, IntPtr free);

        [DllImport(Lib, EntryPoint = "sqlite3_column_count")]
        internal static extern int ColumnCount(IntPtr stmt);

        [DllImport(Lib, EntryPoint = "sqlite3_column_name")]
        static extern IntPtr ColumnNamePtr(IntPtr stmt, int index);

        [DllImport(Lib, EntryPoint = "sqlite3_column_type")]
        internal static extern int ColumnType(IntPtr stmt, int index);

        [DllImport(Lib, EntryPoint = "sqlite3_column_int")]
        public static extern int ColumnInt(IntPtr stmt, int index);

        [DllImport(Lib, EntryPoint = "sqlite3_column_int64")]
        internal static extern long ColumnInt64(IntPtr stmt, int index);

        [DllImport(Lib, EntryPoint = "sqlite3_column_double")]
        public static extern double ColumnDouble(IntPtr stmt, int index);

        [DllImport(Lib, EntryPoint = "sqlite3_column_text")]
        static extern IntPtr ColumnText(IntPtr stmt, int index);

        [DllImport(Lib, EntryPoint = "sqlite3_column_bytes")]
        static extern int ColumnBytes(IntPtr stmt, int index);

        /// <summary>The column as text; null for a NULL cell.</summary>
        public static string ColumnString(IntPtr stmt, int index)
        {
            IntPtr text = ColumnText(stmt, index);
            return text == IntPtr.Zero ? null : Marshal.PtrToStringUTF8(text, ColumnBytes(stmt, index));
        }

        internal static string ColumnName(IntPtr stmt, int index)
        {
            return Marshal.PtrToStringUTF8(ColumnNamePtr(stmt, index));
        }

        /// <summary>
        /// Unlike sqlite-net, whose SQLite3.Open only returns the result code and leaves throwing
        /// to the connection, this stub closes the handle and throws SQLiteException itself on any
        /// code but Ok.
        /// </summary>
        internal static IntPtr Open(string path, SQLiteOpenFlags flags)
        {
            IntPtr db;
            int rc = OpenV2(Utf8(path), out db, (int)flags, IntPtr.Zero);
            if (rc != Ok)
            {
                string message = db == IntPtr.Zero ? "out of memory" : ErrMsg(db);
                Close(db);
                throw new SQLiteException(rc, "Could not open database file " + path + ": " + message);
            }
            return db;
        }

        internal static IntPtr Prepare(IntPtr db, string sql)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(sql);
            IntPtr stmt;
            int rc = PrepareV2(db, bytes, bytes.Length, out stmt, IntPtr.Zero);
            if (rc != Ok)
                throw new SQLiteException(rc, ErrMsg(db) + " in: " + sql);
            return stmt;
        }

        internal static string ErrMsg(IntPtr db)
        {
            return Marshal.PtrToStringUTF8(ErrMsgPtr(db));
        }

        internal static void Bind(IntPtr stmt, int index, object value)
        {
            if (value == null)
                BindNull(stmt, index);
            else if (value is string s)
            {
                byte[] bytes = Encoding.UTF8.GetBytes(s);
                BindText(stmt, index, bytes, bytes.Length, Transient);
            }
            else if (value is bool b)
                BindInt64(stmt, index, b ? 1 : 0);
            else if (value is float || value is double || value is decimal)
                BindDouble(stmt, index, Convert.ToDouble(value));
            else if (value is Enum)
                Bind(stmt, index, value.ToString());
            else
                BindInt64(stmt, index, Convert.ToInt64(value));
        }

        static byte[] Utf8(string s)
        {
            return Encoding.UTF8.GetBytes(s + "\0");
        }
    }

    public class SQLiteException : Exception
    {
        /// <summary>
        /// A raw int here, where sqlite-net exposes a SQLite3.Result enum.
        /// </summary>
        public readonly int Result;

        public SQLiteException(int result, string message) : base(message)
        {
            Result = result;
        }
    }
}
