/*
 * Loads the result of a text command run over an OLE DB connection into a DataSet table named
 * EVENTS, with every column stored as a string, and then reads it back one row at a time.
 * OpenFromFile opens a Jet connection to a file and closes it once OpenFromConnection has copied
 * every row, so the rows stay readable after the connection is gone. Callers pick a table with
 * SetActiveTable, reset the cursor with BeginScan, read fields with GetItem and advance with
 * NextRow. OpenExisting lets the same cursor walk a DataSet built elsewhere.
 */
using System;
using System.Data;
using System.Data.OleDb;

namespace BrilaTix
{
	public class DataSetManager : IDisposable
	{
        DataSet dataSet;
        DataTable activeTable;
        /// <summary>
        /// Index of the row that GetItem reads in activeTable. Only BeginScan and NextRow change
        /// it, and it is never checked against the row count.
        /// </summary>
        int currentRow;

		public DataSetManager()
		{
			dataSet = null;
			activeTable = null;
		}
        public void Dispose() {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        private void Cleanup() {
            activeTable = null;
            dataSet = null;
        }

        public void OpenFromConnection(OleDbConnection conn, string commandToExecute)
        {
            System.Data.OleDb.OleDbDataReader reader;
            System.Data.OleDb.OleDbCommand command = new System.Data.OleDb.OleDbCommand();

            command.CommandType = System.Data.CommandType.Text;
            command.CommandText = commandToExecute;
            command.Connection = conn;
            reader = command.ExecuteReader();

            System.Data.DataRow dataRow;
            dataSet = new System.Data.DataSet();
            DataTable schemaTable = reader.GetSchemaTable();
            DataTable userTable = dataSet.Tables.Add("EVENTS");

            int i;

            // Create the table with all the columns
            for (i=0 ; i<schemaTable.Rows.Count ; i++) {
                // Column 0 of each schema row holds the source column's name. Every column is
                // added with type string so that any source type fits.
                string name = System.Convert.ToString(schemaTable.Rows[i][0]);
                userTable.Columns.Add(name, System.Type.GetType("System.String"));
            }

            // Now, read all rows from the database
            int nFields = schemaTable.Rows.Count;
            while (reader.Read()) {
                dataRow = userTable.NewRow();
                for (i=0 ; i<nFields ; i++) {

                    // Each value is stored in its string form; a null reader value becomes an
                    // empty string.
                    if (reader[i]!=null) {
                        dataRow[i] = System.Convert.ToString(reader[i]);
                    } else {
                        dataRow[i] = "";
                    }
                }
                userTable.Rows.Add(dataRow);
            }
            reader.Close();
            command.Dispose();
        }

        public void OpenFromFile(string filename, string commandToExecute)
        {
            String connectionString;
            System.Data.OleDb.OleDbConnection conn = new System.Data.OleDb.OleDbConnection();

            connectionString = "Provider=Microsoft.Jet.OLEDB.4.0;" + "Data Source=" + filename;
            conn.ConnectionString = connectionString;
            conn.Open();

            // The finally block closes the connection even if running the command or copying the
            // rows throws.
            try {
                OpenFromConnection(conn, commandToExecute);
            } finally {
                conn.Close();
            }
        }

        /// <summary>
        /// Link this manager to the existing data set.
        /// </summary>
        /// <param name="_dataSet">The data set to share this manager onto</param>
        public void OpenExisting(DataSet _dataSet)
        {
            dataSet = _dataSet;
        }

        public void SetActiveTable(int index)
        {
            activeTable = dataSet.Tables[index];
        }
        public void SetActiveTable(string tableName)
        {
            activeTable = dataSet.Tables[tableName];
        }

        public void BeginScan()
        {
            currentRow = 0;
        }

        /// <summary>
        /// After BeginScan, row 0 is current. Each call moves one row on and reports whether that
        /// row exists: with 3 rows, successive calls return true, true, then false at index 3.
        /// </summary>
        public bool NextRow()
        {
            currentRow++;
            return currentRow<activeTable.Rows.Count;
        }

        public string GetItem(string field)
        {
            // Search for the right column
            int i;
            // Names are matched with case-sensitive String.Compare. A missing column yields an
            // empty string instead of an exception.
            for (i=0 ; i<activeTable.Columns.Count ; i++) {
                if (String.Compare(activeTable.Columns[i].ColumnName, field) == 0) {
                    return Convert.ToString(activeTable.Rows[currentRow][field]);
                }
            }
            return "";
        }

        public string GetItem(int column)
        {
            // An out-of-range column index returns an empty string; the row index is not checked.
            if ((column>=0) && (column<activeTable.Columns.Count)) {
                return Convert.ToString(activeTable.Rows[currentRow][column]);
            } else {
                return "";
            }
        }

        public DataSet GetDataSet()
        {
            return dataSet;
        }
        protected virtual void Dispose(bool disposing) {
            if (disposing) {
              Cleanup();
            }
          }
        }
}
