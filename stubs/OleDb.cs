// Stand-in for the Windows OLE DB Excel providers (Jet 4.0, ACE 12.0): ExcelDataReader reads the workbook.
using System.Data.Common;
using System.IO;
using System.Linq;
using System.Text;
using ExcelDataReader;

namespace System.Data.OleDb
{
    public class OleDbConnection : IDisposable
    {
        private readonly string path;
        internal DataSet Sheets;

        public OleDbConnection(string connectionString)
        {
            path = (string)new DbConnectionStringBuilder { ConnectionString = connectionString }["Data Source"];
        }

        public void Open()
        {
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
            Sheets = new DataSet();
            using (var reader = ExcelReaderFactory.CreateReader(File.OpenRead(path)))
            {
                do
                {
                    var sheet = Sheets.Tables.Add(reader.Name + "$");
                    var header = reader.Read();
                    for (var i = 0; header && i < reader.FieldCount; i++)
                    {
                        sheet.Columns.Add(Convert.ToString(reader.GetValue(i)), typeof(object));
                    }
                    while (reader.Read())
                    {
                        sheet.Rows.Add(Enumerable.Range(0, reader.FieldCount).Select(reader.GetValue).ToArray());
                    }
                } while (reader.NextResult());
            }
        }

        /// <summary>
        /// collectionName is ignored; unlike OleDb, the result has only a TABLE_NAME column, one
        /// row per sheet.
        /// </summary>
        public DataTable GetSchema(string collectionName)
        {
            var tables = new DataTable();
            tables.Columns.Add("TABLE_NAME");
            foreach (DataTable sheet in Sheets.Tables)
            {
                tables.Rows.Add(sheet.TableName);
            }
            return tables;
        }

        public void Close()
        {
            Sheets = null;
        }

        public void Dispose()
        {
            Close();
        }
    }

    public class OleDbCommand
    {
        public string CommandText { get; }
        public OleDbConnection Connection { get; }

        public OleDbCommand(string cmdText, OleDbConnection connection)
        {
            CommandText = cmdText;
            Connection = connection;
        }
    }

    public class OleDbDataAdapter
    {
        private readonly OleDbCommand command;

        public OleDbDataAdapter(OleDbCommand selectCommand)
        {
            command = selectCommand;
        }

        public void Fill(DataTable dataTable)
        {
            // Unlike OleDb, the SQL is not run: only the text between the first square brackets
            // picks a whole sheet.
            var sheet = command.Connection.Sheets.Tables[command.CommandText.Split('[', ']')[1]];
            dataTable.Load(sheet.CreateDataReader());
        }
    }
}
