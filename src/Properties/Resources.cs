/*
 * Loads the report viewer's icon from an embedded resource; each read of Report_Bound creates a
 * new Icon from a fresh stream.
 */
using System.Drawing;

namespace CalmeVik.GBMMS.Windows.Report.Properties
{
    /// <summary>
    /// 程序集资源
    /// </summary>
    internal class Resources
    {
        /// <summary>
        /// 报表预览窗口图标
        /// </summary>
        internal static Icon Report_Bound
        {
            get
            {
                return new Icon(typeof(Resources).Assembly.GetManifestResourceStream("CalmeVik.GBMMS.Windows.Report.Properties.Report_Bound.ico"));
            }
        }
    }
}
