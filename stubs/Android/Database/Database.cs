// Stand-in for Android.Database (ICursor, MatrixCursor, DataSetObserver, ContentObserver) (Mono.Android is not on this machine).
using System;
using System.Collections.Generic;
using System.Linq;

namespace Android.Database
{
    public enum FieldType
    {
        Null = 0,
        Integer = 1,
        Float = 2,
        String = 3,
        Blob = 4,
    }

    public interface ICursor : IDisposable
    {
        int Count { get; }
        int Position { get; }
        int ColumnCount { get; }
        bool IsFirst { get; }
        bool IsLast { get; }
        bool IsBeforeFirst { get; }
        bool IsAfterLast { get; }
        bool IsClosed { get; }
        string[] GetColumnNames();
        int GetColumnIndex(string columnName);
        int GetColumnIndexOrThrow(string columnName);
        string GetColumnName(int columnIndex);
        bool Move(int offset);
        bool MoveToPosition(int position);
        bool MoveToFirst();
        bool MoveToLast();
        bool MoveToNext();
        bool MoveToPrevious();
        string GetString(int columnIndex);
        int GetInt(int columnIndex);
        long GetLong(int columnIndex);
        short GetShort(int columnIndex);
        float GetFloat(int columnIndex);
        double GetDouble(int columnIndex);
        byte[] GetBlob(int columnIndex);
        bool IsNull(int columnIndex);
        FieldType GetType(int columnIndex);
        void Close();
    }

    /// <summary>A cursor over rows given in code.</summary>
    public class MatrixCursor : Java.Lang.Object, ICursor
    {
        private readonly string[] _columns;
        private readonly List<object[]> _rows = new List<object[]>();

        public MatrixCursor(string[] columnNames)
        {
            _columns = columnNames ?? new string[0];
        }

        /// <summary>
        /// Any number of values is accepted here, and null adds a row of nulls; Android's
        /// MatrixCursor throws IllegalArgumentException when the value count differs from the
        /// column count.
        /// </summary>
        public void AddRow(object[] columnValues) => _rows.Add(columnValues ?? new object[_columns.Length]);
        public void AddRow(IEnumerable<Java.Lang.Object> columnValues) => _rows.Add(columnValues.Select(Java.Lang.Object.ToManaged).ToArray());

        public int Count => _rows.Count;
        public int Position { get; private set; } = -1;
        public int ColumnCount => _columns.Length;
        public bool IsFirst => Position == 0 && Count > 0;
        public bool IsLast => Position == Count - 1 && Count > 0;
        public bool IsBeforeFirst => Position < 0 || Count == 0;
        public bool IsAfterLast => Position >= Count || Count == 0;
        public bool IsClosed { get; private set; }

        public string[] GetColumnNames() => _columns.ToArray();
        /// <summary>
        /// Only an exact, case-sensitive match counts here, unlike Android's cursor, which compares
        /// names ignoring case and drops a table prefix up to the last dot.
        /// </summary>
        public int GetColumnIndex(string columnName) => Array.IndexOf(_columns, columnName);

        public int GetColumnIndexOrThrow(string columnName)
        {
            var index = GetColumnIndex(columnName);
            if (index < 0) throw new Java.Lang.IllegalArgumentException("column '" + columnName + "' does not exist");
            return index;
        }

        public string GetColumnName(int columnIndex) => _columns[columnIndex];

        public bool MoveToPosition(int position)
        {
            if (position >= Count) { Position = Count; return false; }
            if (position < 0) { Position = -1; return false; }
            Position = position;
            return true;
        }

        public bool Move(int offset) => MoveToPosition(Position + offset);
        public bool MoveToFirst() => MoveToPosition(0);
        public bool MoveToLast() => MoveToPosition(Count - 1);
        public bool MoveToNext() => MoveToPosition(Position + 1);
        public bool MoveToPrevious() => MoveToPosition(Position - 1);

        private object Value(int columnIndex)
        {
            if (Position < 0 || Position >= Count) throw new CursorIndexOutOfBoundsException($"Index {Position} requested, with a size of {Count}");
            var row = _rows[Position];
            // An index past the row's end gives null and is never checked against ColumnCount,
            // whereas Android throws CursorIndexOutOfBoundsException for any column outside the
            // cursor.
            return columnIndex < row.Length ? row[columnIndex] : null;
        }

        public string GetString(int columnIndex) => Value(columnIndex)?.ToString();
        public int GetInt(int columnIndex) => Convert.ToInt32(Value(columnIndex) ?? 0);
        public long GetLong(int columnIndex) => Convert.ToInt64(Value(columnIndex) ?? 0L);
        public short GetShort(int columnIndex) => Convert.ToInt16(Value(columnIndex) ?? 0);
        public float GetFloat(int columnIndex) => Convert.ToSingle(Value(columnIndex) ?? 0f);
        public double GetDouble(int columnIndex) => Convert.ToDouble(Value(columnIndex) ?? 0d);
        public byte[] GetBlob(int columnIndex) => Value(columnIndex) as byte[];
        public bool IsNull(int columnIndex) => Value(columnIndex) == null;

        public FieldType GetType(int columnIndex)
        {
            switch (Value(columnIndex))
            {
                case null: return FieldType.Null;
                case string _: return FieldType.String;
                case byte[] _: return FieldType.Blob;
                case float _:
                case double _: return FieldType.Float;
                // Values of any other type report Integer here; Android reports String for objects
                // that are not numbers, byte arrays or null.
                default: return FieldType.Integer;
            }
        }

        public void Close() => IsClosed = true;

        protected override void Dispose(bool disposing)
        {
            Close();
            base.Dispose(disposing);
        }
    }

    public class CursorIndexOutOfBoundsException : Java.Lang.RuntimeException
    {
        public CursorIndexOutOfBoundsException(string message) : base(message) { }
    }

    public abstract class DataSetObserver : Java.Lang.Object
    {
        public virtual void OnChanged() { }
        public virtual void OnInvalidated() { }
    }

    public abstract class ContentObserver : Java.Lang.Object
    {
        protected ContentObserver(Android.OS.Handler handler) { }
        public virtual void OnChange(bool selfChange) { }
    }

    public class SQLException : Java.Lang.RuntimeException
    {
        public SQLException() { }
        public SQLException(string message) : base(message) { }
    }
}
