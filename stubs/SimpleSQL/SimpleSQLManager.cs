// Stand-in for the SimpleSQL kit's SimpleSQLManager: queries handed on to sqlite-net over an in-memory copy of data/game.sql.
using System;
using System.Collections.Generic;
using System.IO;
using SQLite;
using UnityEngine;

namespace SimpleSQL
{
    public class SimpleSQLManager : MonoBehaviour
    {
        private static readonly object mLock = new object();
        private static SQLiteConnection mConnection;

        /// <summary>
        /// Runs _sql with its ? parameters bound to _args and maps each row onto a new T by column name.
        /// </summary>
        public List<T> Query<T>(string _sql, params object[] _args) where T : new()
        {
            lock (mLock)
            {
                return GetConnection().Query<T>(_sql, _args);
            }
        }

        /// <summary>
        /// The working database, built once from the shipped script as the kit builds its working copy.
        /// </summary>
        private static SQLiteConnection GetConnection()
        {
            if (mConnection == null)
            {
                string script = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "data", "game.sql"));
                SQLiteConnection connection = new SQLiteConnection(":memory:");
                int result = SQLitePCL.raw.sqlite3_exec(connection.Handle, script);
                if (result != SQLitePCL.raw.SQLITE_OK)
                {
                    string message = SQLitePCL.raw.sqlite3_errmsg(connection.Handle).utf8_to_string();
                    connection.Dispose();
                    throw new InvalidOperationException("data/game.sql failed: " + message);
                }
                mConnection = connection;
            }
            return mConnection;
        }
    }
}
