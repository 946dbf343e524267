/*
 * Runs SQL against the database named in DataBaseInfo, opening a new connection for each call and
 * disposing it before returning. ExecuteDataTable copies all rows into a DataTable while the
 * connection is still open. ExecuteNonQuery returns the affected row count. Parameters bind by
 * position to the ? marks, so their order must match the SQL.
 */
using System.Data;
using System.Data.OleDb;
using CalmeVik.GBMMS.Common;

namespace CalmeVik.GBMMS.DBUtility
{
    /// <summary>
    /// Access 数据库访问类，每次调用打开并关闭连接
    /// </summary>
    public class SQLHelper
    {
        /// <summary>
        /// 由数据库连接信息生成的 Jet OLE DB 连接字符串
        /// </summary>
        static string ConnectionString
        {
            get
            {
                // Only Server, User and Password enter the string; Server serves as the file path,
                // and DataBaseInfo.Database is not read.
                return "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + DataBaseInfo.Server + ";User Id=" + DataBaseInfo.User + ";Jet OLEDB:Database Password=" + DataBaseInfo.Password;
            }
        }

        /// <summary>
        /// 执行查询，返回结果表
        /// </summary>
        /// <param name="sql">SQL语句</param>
        /// <param name="parameters">按位置对应 ? 的参数</param>
        public static DataTable ExecuteDataTable(string sql, params OleDbParameter[] parameters)
        {
            using (OleDbConnection connection = new OleDbConnection(ConnectionString))
            {
                OleDbCommand command = new OleDbCommand(sql, connection);
                command.Parameters.AddRange(parameters);
                connection.Open();
                DataTable table = new DataTable();
                // Load reads the reader to the end, so the table is complete before the using
                // block disposes the connection.
                table.Load(command.ExecuteReader());
                return table;
            }
        }

        /// <summary>
        /// 执行不返回结果的语句，返回受影响的行数
        /// </summary>
        /// <param name="cmdType">命令类型</param>
        /// <param name="sql">SQL语句</param>
        /// <param name="parameters">按位置对应 ? 的参数</param>
        public static int ExecuteNonQuery(CommandType cmdType, string sql, params OleDbParameter[] parameters)
        {
            using (OleDbConnection connection = new OleDbConnection(ConnectionString))
            {
                OleDbCommand command = new OleDbCommand(sql, connection);
                command.CommandType = cmdType;
                command.Parameters.AddRange(parameters);
                connection.Open();
                return command.ExecuteNonQuery();
            }
        }
    }
}
