// Stand-in for the SQLiteExtension plugin (SQLiteExt's coroutine calls and Handle, SQLiteDB, SQLiteQuery, DBUtil,
// SQLiteAsync), handing on to Microsoft.Data.Sqlite: the connection is opened through it and statements run on its
// native handle, so "?" parameters bind by position as SQLite numbers them.
using System.Collections;
using Microsoft.Data.Sqlite;
using SQLitePCL;
using UnityEngine;

namespace SQLiteExtension
{
    public class SQLiteDB
    {
        internal SqliteConnection Connection;

        /// <summary>Opens (or creates) the file at exactly this path; false when it cannot be opened.</summary>
        public bool Open(string path)
        {
            Close();
            try
            {
                Connection = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = path, Pooling = false }.ToString());
                Connection.Open();
                return true;
            }
            catch (SqliteException)
            {
                Connection = null;
                return false;
            }
        }

        public void Close()
        {
            if (Connection != null) Connection.Close();
            Connection = null;
        }
    }

    /// <summary>One prepared statement; values bind in call order to ?1, ?2, ...; Step moves to the next row.</summary>
    public class SQLiteQuery
    {
        private sqlite3_stmt stmt;
        private int bound;

        internal SQLiteQuery(sqlite3_stmt stmt) { this.stmt = stmt; }

        public void Bind(string value) { raw.sqlite3_bind_text(stmt, ++bound, value); }

        public void Bind(byte[] value) { raw.sqlite3_bind_blob(stmt, ++bound, value); }

        /// <summary>True when a row came, or when a statement without result columns ran to its end.</summary>
        internal bool Step()
        {
            int rc = raw.sqlite3_step(stmt);
            return rc == raw.SQLITE_ROW || (rc == raw.SQLITE_DONE && raw.sqlite3_column_count(stmt) == 0);
        }

        /// <summary>The named column of the current row, or null.</summary>
        public byte[] GetBlob(string column)
        {
            for (int i = 0; i < raw.sqlite3_column_count(stmt); i++)
                if (raw.sqlite3_column_name(stmt, i).utf8_to_string() == column)
                    return raw.sqlite3_column_type(stmt, i) == raw.SQLITE_NULL ? null : raw.sqlite3_column_blob(stmt, i).ToArray();
            return null;
        }

        internal void Release() { raw.sqlite3_finalize(stmt); }

        internal static SQLiteQuery Prepare(SQLiteDB db, string sql)
        {
            if (db == null || db.Connection == null || sql == null) return null;
            if (raw.sqlite3_prepare_v2(db.Connection.Handle, sql, out sqlite3_stmt stmt) != raw.SQLITE_OK || stmt == null || stmt.IsInvalid)
            {
                if (stmt != null) raw.sqlite3_finalize(stmt);
                return null;
            }
            return new SQLiteQuery(stmt);
        }
    }

    public static class DBUtil<T>
    {
        /// <summary>No table is mapped to a type here, so there is nothing to select.</summary>
        public static SQLiteQuery SelectData(ref SQLiteDB db, T data) { return null; }
    }

    /// <summary>The coroutine form: each call does its work at once, sets Success and ends.</summary>
    public static class SQLiteExt
    {
        public class Handle
        {
            public bool Success;
            public SQLiteQuery Query;
            internal SQLiteDB DB;
        }

        public static IEnumerator SQLiteOpenDatabase(MonoBehaviour owner, string path, Handle h)
        {
            h.DB = new SQLiteDB();
            h.Success = h.DB.Open(path);
            yield break;
        }

        public static IEnumerator SQLiteCloseDatabase(MonoBehaviour owner, Handle h)
        {
            if (h.Query != null) h.Query.Release();
            h.Query = null;
            if (h.DB != null) h.DB.Close();
            h.DB = null;
            h.Success = true;
            yield break;
        }

        public static IEnumerator SQLiteQuery(MonoBehaviour owner, string sql, Handle h)
        {
            h.Query = SQLiteExtension.SQLiteQuery.Prepare(h.DB, sql);
            h.Success = h.Query != null;
            yield break;
        }

        public static IEnumerator SQLiteStep(MonoBehaviour owner, Handle h)
        {
            h.Success = h.Query != null && h.Query.Step();
            yield break;
        }

        public static IEnumerator SQLiteRelease(MonoBehaviour owner, Handle h)
        {
            if (h.Query != null) h.Query.Release();
            h.Query = null;
            yield break;
        }
    }
}

/// <summary>The plugin's asynchronous accessor; SQLiteManager only keeps instances of it by name.</summary>
public class SQLiteAsync { }
