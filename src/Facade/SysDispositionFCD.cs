using System;
using System.Configuration;

namespace CalmeVik.GBMMS.Facade
{
    /// <summary>
    /// 系统配置，取自运行程序的配置文件
    /// </summary>
    public class SysDispositionFCD
    {
        /// <summary>
        /// 报表打印机，“默认打印机”保留报表模板自己的打印机
        /// </summary>
        public static string ReportPrinter = ConfigurationManager.AppSettings["ReportPrinter"];

        /// <summary>
        /// A4 纸的纸张类型编号（RawKind）
        /// </summary>
        public static int A4_RawKind = Convert.ToInt32(ConfigurationManager.AppSettings["A4_RawKind"]);
    }
}
