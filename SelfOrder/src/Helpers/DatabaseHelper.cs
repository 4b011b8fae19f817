/*
 * Keeps one lazily opened SQLite connection to dbSoft.db3 in the documents folder, and every
 * caller of db() shares it. CloseConnection disposes the connection and clears the field, so the
 * next db() call opens a new one.
 */
using System;
using System.IO;
using SQLite;
using Xamarin.Forms;
using Xamarin.Essentials;

namespace SelfOrder.Helpers
{
    class DatabaseHelper
    {
        static SQLiteConnection instance;

        public static SQLiteConnection db()
        {
            if (instance == null)
            {
                instance = new SQLiteConnection(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "dbSoft.db3"), true);
            }

            return instance;
        }

        public static void CloseConnection()
        {
            if (instance != null)
            {
                instance.Close();
                instance.Dispose();
                instance = null;
            }
        }
    }
}
