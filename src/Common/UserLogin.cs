namespace CalmeVik.GBMMS.Common
{
    /// <summary>
    /// 当前登录用户，由登录的程序设置
    /// </summary>
    public class UserLogin
    {
        /// <summary>
        /// 用户编号
        /// </summary>
        public static string UserID;

        /// <summary>
        /// 用户名称
        /// </summary>
        public static string UserName;
    }
}
