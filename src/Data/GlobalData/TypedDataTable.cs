using System;
using System.Collections;
using System.Data;
using System.Reflection;

namespace Torrimex.Navsuite.Data.GlobalData
{
    /// <summary>
    /// Base of the typed tables: their rows are of type TRow, so Select returns TRow arrays.
    /// </summary>
    public abstract class TypedDataTable<TRow> : DataTable, IEnumerable where TRow : DataRow
    {
        /// <summary>
        /// Creates the table with its columns, given as name and type pairs.
        /// </summary>
        protected TypedDataTable(string tableName, params object[] columns)
            : base(tableName)
        {
            for (int i = 0; i < columns.Length; i += 2)
            {
                Columns.Add((string)columns[i], (Type)columns[i + 1]);
            }
        }

        /// <summary>
        /// The number of rows.
        /// </summary>
        public int Count
        {
            get { return Rows.Count; }
        }

        /// <summary>
        /// The row at the index.
        /// </summary>
        public TRow this[int index]
        {
            get { return (TRow)Rows[index]; }
        }

        /// <summary>
        /// Enumerates the rows.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            return Rows.GetEnumerator();
        }

        /// <summary>
        /// The type of the rows.
        /// </summary>
        protected override Type GetRowType()
        {
            return typeof(TRow);
        }

        /// <summary>
        /// Creates a row of type TRow.
        /// </summary>
        protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
        {
            return (TRow)Activator.CreateInstance(typeof(TRow), BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public, null, new object[] { builder }, null);
        }
    }
}
