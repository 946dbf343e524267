using System.Configuration;

namespace CalmeVik.GBMMS.Common
{
    /// <summary>
    /// 注册信息，取自运行程序的配置文件
    /// </summary>
    public class RegisterInfo
    {
        /// <summary>
        /// 注册的药店名称
        /// </summary>
        public static string Drugstore = ConfigurationManager.AppSettings["Drugstore"];
    }
}
