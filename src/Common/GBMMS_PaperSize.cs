namespace CalmeVik.GBMMS.Common
{
    /// <summary>
    /// 报表纸张大小
    /// </summary>
    public enum GBMMS_PaperSize
    {
        /// <summary>
        /// A4 纸
        /// </summary>
        A4
    }
}
