// Stand-in for Mono.Android (Android.Database): only the members WELVIZO calls.
using System;
using System.Collections.Generic;

namespace Android.Database
{
    public interface ICursor : Android.Runtime.IJavaObject
    {
        int Count { get; }

        int Position { get; }

        bool MoveToFirst();

        bool MoveToNext();

        int GetColumnIndex(string columnName);

        string GetString(int columnIndex);

        long GetLong(int columnIndex);

        int GetInt(int columnIndex);

        void Close();
    }

    public partial class MatrixCursor : Java.Lang.Object, ICursor
    {
        private readonly string[] columns;
        private readonly List<object[]> rows = new List<object[]>();

        public MatrixCursor(string[] columnNames)
        {
            columns = columnNames;
        }

        public void AddRow(object[] columnValues) => rows.Add(columnValues);

        public int Count => rows.Count;

        public int Position { get; private set; } = -1;

        public bool MoveToFirst()
        {
            Position = 0;
            return rows.Count > 0;
        }

        public bool MoveToNext()
        {
            Position++;
            return Position < rows.Count;
        }

        public int GetColumnIndex(string columnName) => Array.IndexOf(columns, columnName);

        /// <summary>
        /// A position before the first row or past the last throws ArgumentOutOfRangeException from
        /// the list here, where Android's MatrixCursor throws CursorIndexOutOfBoundsException.
        /// </summary>
        public string GetString(int columnIndex) => rows[Position][columnIndex]?.ToString();

        public long GetLong(int columnIndex) => Convert.ToInt64(rows[Position][columnIndex]);

        public int GetInt(int columnIndex) => Convert.ToInt32(rows[Position][columnIndex]);

        public void Close()
        {
        }
    }
}
