// Part of the Crystal Reports stand-in (see Engine.cs): CrystalDecisions.Shared.
using System.Collections.Generic;

namespace CrystalDecisions.Shared
{
    /// <summary>
    /// 参数字段集合
    /// </summary>
    public class ParameterFields : List<ParameterField>
    {
        /// <summary>
        /// 按名称取参数字段；名称第一次被查找时加入集合
        /// </summary>
        /// <param name="name">参数名</param>
        public ParameterField this[string name]
        {
            get
            {
                ParameterField field = Find(f => f.Name == name);
                if (field == null)
                {
                    field = new ParameterField();
                    field.Name = name;
                    Add(field);
                }
                return field;
            }
        }
    }

    /// <summary>
    /// 参数字段
    /// </summary>
    public class ParameterField
    {
        /// <summary>
        /// 参数名
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 当前值
        /// </summary>
        public ParameterValues CurrentValues { get; set; } = new ParameterValues();
    }

    /// <summary>
    /// 参数值集合
    /// </summary>
    public class ParameterValues : List<ParameterDiscreteValue>
    {
    }

    /// <summary>
    /// 单个参数值
    /// </summary>
    public class ParameterDiscreteValue
    {
        /// <summary>
        /// 值
        /// </summary>
        public object Value { get; set; }
    }

    /// <summary>
    /// 纸张大小，即打印机的纸张类型编号
    /// </summary>
    public enum PaperSize
    {
    }

    /// <summary>
    /// 数据库连接信息
    /// </summary>
    public class ConnectionInfo
    {
        /// <summary>
        /// 服务器
        /// </summary>
        public string ServerName { get; set; }

        /// <summary>
        /// 数据库名称
        /// </summary>
        public string DatabaseName { get; set; }

        /// <summary>
        /// 用户
        /// </summary>
        public string UserID { get; set; }

        /// <summary>
        /// 密码
        /// </summary>
        public string Password { get; set; }
    }

    /// <summary>
    /// 数据表登录信息
    /// </summary>
    public class TableLogOnInfo
    {
        /// <summary>
        /// 连接信息
        /// </summary>
        public ConnectionInfo ConnectionInfo { get; set; } = new ConnectionInfo();
    }
}
