// Stand-in for the Jet OLE DB provider (System.Data.OleDb), which runs only on Windows and which
// Mono's System.Data does not implement. It is compiled into the library, where its types take
// precedence over System.Data's, and hands the work on to SQLite through Mono.Data.Sqlite. Only
// the members that ReportTemplate and SQLHelper call are here; the Jet SQL that the reports use
// is given its Jet meaning by JetSql.
using System.Collections.Generic;
using System.Data.Common;
using Mono.Data.Sqlite;

namespace System.Data.OleDb
{
    /// <summary>
    /// 数据库连接：打开连接字符串中 Data Source 所指的数据库文件
    /// </summary>
    public class OleDbConnection : IDisposable
    {
        /// <summary>
        /// 实际的 SQLite 连接
        /// </summary>
        internal readonly SqliteConnection Connection;

        /// <summary>
        /// 注册查询所用的 Jet 函数
        /// </summary>
        static OleDbConnection()
        {
            JetSql.RegisterFunctions();
        }

        /// <summary>
        /// 由 Jet OLE DB 连接字符串创建连接
        /// </summary>
        /// <param name="connectionString">连接字符串</param>
        public OleDbConnection(string connectionString)
        {
            DbConnectionStringBuilder builder = new DbConnectionStringBuilder();
            builder.ConnectionString = connectionString;
            Connection = new SqliteConnection("Data Source=" + builder["Data Source"]);
        }

        /// <summary>
        /// 打开连接
        /// </summary>
        public void Open()
        {
            Connection.Open();
        }

        /// <summary>
        /// 关闭并释放连接
        /// </summary>
        public void Dispose()
        {
            Connection.Dispose();
        }
    }

    /// <summary>
    /// 数据库命令：Jet SQL 译为 SQLite 后执行，? 参数按位置绑定
    /// </summary>
    public class OleDbCommand
    {
        /// <summary>
        /// 实际的 SQLite 命令
        /// </summary>
        readonly SqliteCommand command;

        /// <summary>
        /// 创建命令
        /// </summary>
        /// <param name="cmdText">Jet SQL 语句</param>
        /// <param name="connection">连接</param>
        public OleDbCommand(string cmdText, OleDbConnection connection)
        {
            command = new SqliteCommand(JetSql.Translate(cmdText), connection.Connection);
        }

        /// <summary>
        /// 命令类型
        /// </summary>
        public CommandType CommandType
        {
            get { return command.CommandType; }
            set { command.CommandType = value; }
        }

        /// <summary>
        /// 按位置对应 ? 的参数，参数名不起作用
        /// </summary>
        public List<OleDbParameter> Parameters = new List<OleDbParameter>();

        /// <summary>
        /// 执行不返回结果的语句
        /// </summary>
        public int ExecuteNonQuery()
        {
            BindParameters();
            return command.ExecuteNonQuery();
        }

        /// <summary>
        /// 执行查询
        /// </summary>
        public IDataReader ExecuteReader()
        {
            BindParameters();
            return command.ExecuteReader();
        }

        /// <summary>
        /// 以无名参数按位置绑定 ?
        /// </summary>
        void BindParameters()
        {
            foreach (OleDbParameter parameter in Parameters)
            {
                SqliteParameter sqliteParameter = new SqliteParameter();
                sqliteParameter.Value = parameter.Value;
                command.Parameters.Add(sqliteParameter);
            }
        }
    }

    /// <summary>
    /// 命令参数
    /// </summary>
    public class OleDbParameter
    {
        /// <summary>
        /// 创建参数；Jet 按位置绑定，名称不用
        /// </summary>
        /// <param name="name">参数名</param>
        /// <param name="value">参数值</param>
        public OleDbParameter(string name, object value)
        {
            Value = value;
        }

        /// <summary>
        /// 参数值
        /// </summary>
        public object Value { get; set; }
    }
}
