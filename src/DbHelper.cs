/*
 * Appends one row holding the given bytes to the "log" table of the Terminal.mdb file in the
 * application's startup folder. A data adapter loads the table, and a command builder derives the
 * INSERT command from the SELECT query. Update then sends only the new row.
 */
using System.Data.OleDb;
using System.Data;

namespace IpSearch
{
    class DbHelper
    {

        public static void Insert(byte[] byt)
        {
            string conn = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + System.Windows.Forms.Application.StartupPath + @"\Terminal.mdb;Persist Security Info=False";

            DataSet ds = new DataSet();

            DataRow dr = null;
            DataTable table = null;

            OleDbConnection connOleDb = new OleDbConnection(conn);

            string strCmd = "SELECT * FROM log";

            OleDbDataAdapter adapterOle = new OleDbDataAdapter(strCmd, connOleDb);

            OleDbCommandBuilder oleDbCmdBuilder = new OleDbCommandBuilder(adapterOle);

            adapterOle.InsertCommand = oleDbCmdBuilder.GetInsertCommand();

            adapterOle.Fill(ds, "log");

            table = ds.Tables["log"];



            dr = table.NewRow();

            dr["data"] = byt;

            table.Rows.Add(dr);

            // Update returns the number of rows written. A result of 1 commits the row locally;
            // any other count discards it from the DataSet.
            if (adapterOle.Update(ds, "log") == 1)
            {
                ds.AcceptChanges();              
            }
            else
            {
                ds.RejectChanges();
            }
        }
    }
}
