/*
 * Reads one sheet of an Excel workbook into a DataTable through OLE DB. Import picks provider
 * settings from the file extension and builds a query template with a {0} placeholder. DataTable
 * then opens a connection, looks up a sheet name in the schema, puts it into the template and
 * fills the table. Each call opens its own connection, so calls share no state.
 */
using System.Data;
using System.Data.OleDb;
using System.IO;

namespace Imports.Excel
{
    public class ExcelMngr
    {
        public static DataTable GetDataTable(string сonnectionString, string queryFormat)
        {
            return DataTable(сonnectionString, queryFormat, new DataTable());
        }

        public static DataTable DataTable(string сonnectionString, string queryFormat, DataTable dt)
        {
            using ( var conn = new OleDbConnection(сonnectionString))
            {
                conn.Open();
                var tableName = GetTableName(conn);
                var cmd = new OleDbCommand(string.Format(queryFormat, tableName), conn);
                var adapter = new OleDbDataAdapter(cmd);
                // Fill adds rows to the table the caller passed in, and that same instance is
                // returned.
                adapter.Fill(dt);
                conn.Close();
            }
            return dt;
        }

        private static string GetTableName(OleDbConnection OleDbConn)
        {
            // Matches schema tables whose names end in "$" or "$'" and takes the first match; if
            // none match, indexing [0] throws.
            return OleDbConn.GetSchema("Tables").Select("TABLE_NAME LIKE '*$' OR TABLE_NAME LIKE '*$'''")[0].Field<string>("TABLE_NAME");
        }

        public static string GetProviderString(string savePath, string extension)
        {
            var props = ProviderProperties(extension);
            return string.Format(@"Data Source={0};{1}", savePath, props);
        }

        public static string ProviderProperties(string extension)
        {
            string props = null;

            switch (extension)
            {
                case (".xls"):
                    props = @"Provider=Microsoft.Jet.OLEDB.4.0;" + @"Extended Properties=""Excel 8.0;HDR=YES;""";
                    break;
                case (".xlsx"):
                    props = @"Provider=Microsoft.ACE.OLEDB.12.0; " + @"Extended Properties=Excel 12.0;";
                    break;
                default:
                    // The switch is case-sensitive, so ".XLS", an empty extension or any other
                    // value throws here.
                    throw new System.ArgumentException(string.Format(@"Не предвиденное расширение {0}", extension));
            }
            return props;
        }

        /// <summary>
        ///     Получить данные из первого листа в Excel
        /// </summary>
        /// <param name="savePath">полный путь к excel файлу</param>
        public static DataTable Import(string savePath)
        {
            var connectionString = GetProviderString(savePath, Path.GetExtension(savePath));
            // The doubled braces escape the placeholder, giving "SELECT *  FROM [{0}]" for the
            // later Format with the table name.
            var queryFormat = string.Format(@"SELECT {0}  FROM [{{0}}]", "*");
            return GetDataTable(connectionString, queryFormat);
        }
    }
}
