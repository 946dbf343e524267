using System.Configuration;

namespace CalmeVik.GBMMS.Common
{
    /// <summary>
    /// 数据库连接信息，取自运行程序的配置文件
    /// </summary>
    public class DataBaseInfo
    {
        /// <summary>
        /// 数据库服务器，即 Access 数据库文件
        /// </summary>
        public static string Server = ConfigurationManager.AppSettings["Server"];

        /// <summary>
        /// 数据库名称
        /// </summary>
        public static string Database = ConfigurationManager.AppSettings["Database"];

        /// <summary>
        /// 数据库用户
        /// </summary>
        public static string User = ConfigurationManager.AppSettings["User"];

        /// <summary>
        /// 数据库密码
        /// </summary>
        public static string Password = ConfigurationManager.AppSettings["Password"];
    }
}
