// Stand-in for the Crystal Reports runtime (CrystalDecisions.CrystalReports.Engine), a renderer that
// no package registry serves and that does not run here. A document loads no layout from its
// template file: it holds the template's name, one table, one subreport, its parameter fields, its
// print options and the rows given to SetDataSource, which CrystalReportViewer shows.
using System.Collections.Generic;
using System.Data;
using System.IO;
using CrystalDecisions.Shared;

namespace CrystalDecisions.CrystalReports.Engine
{
    /// <summary>
    /// 报表文档
    /// </summary>
    public class ReportDocument
    {
        /// <summary>
        /// 模板文件名
        /// </summary>
        public string FileName { get; private set; }

        /// <summary>
        /// 打印设置
        /// </summary>
        public PrintOptions PrintOptions { get; } = new PrintOptions();

        /// <summary>
        /// 报表的数据库
        /// </summary>
        public Database Database { get; } = new Database();

        /// <summary>
        /// 子报表
        /// </summary>
        public Subreports Subreports { get; } = new Subreports();

        /// <summary>
        /// 参数字段，名称第一次被查找时加入
        /// </summary>
        public ParameterFields ParameterFields { get; } = new ParameterFields();

        /// <summary>
        /// 报表数据
        /// </summary>
        public DataTable DataSource { get; private set; }

        /// <summary>
        /// 加载报表模板，文件不存在时抛出异常
        /// </summary>
        /// <param name="filename">模板文件</param>
        public void Load(string filename)
        {
            if (!File.Exists(filename))
            {
                throw new FileNotFoundException("报表模板不存在", filename);
            }
            FileName = filename;
            Database.Tables.Add(new Table());
            Subreports.Add(new ReportDocument());
        }

        /// <summary>
        /// 设置报表数据
        /// </summary>
        /// <param name="dataTable">数据表</param>
        public void SetDataSource(DataTable dataTable)
        {
            DataSource = dataTable;
        }
    }

    /// <summary>
    /// 打印设置
    /// </summary>
    public class PrintOptions
    {
        /// <summary>
        /// 打印机名称，未设置时用模板的打印机
        /// </summary>
        public string PrinterName { get; set; }

        /// <summary>
        /// 纸张大小
        /// </summary>
        public PaperSize PaperSize { get; set; }
    }

    /// <summary>
    /// 报表的数据库
    /// </summary>
    public class Database
    {
        /// <summary>
        /// 数据表
        /// </summary>
        public Tables Tables { get; } = new Tables();
    }

    /// <summary>
    /// 数据表集合
    /// </summary>
    public class Tables : List<Table>
    {
    }

    /// <summary>
    /// 子报表集合
    /// </summary>
    public class Subreports : List<ReportDocument>
    {
    }

    /// <summary>
    /// 报表的数据表
    /// </summary>
    public class Table
    {
        /// <summary>
        /// 已应用的登录信息
        /// </summary>
        TableLogOnInfo logOnInfo = new TableLogOnInfo();

        /// <summary>
        /// 登录信息的副本，改动须经 ApplyLogOnInfo 才生效
        /// </summary>
        public TableLogOnInfo LogOnInfo
        {
            get
            {
                TableLogOnInfo copy = new TableLogOnInfo();
                copy.ConnectionInfo = logOnInfo.ConnectionInfo;
                return copy;
            }
        }

        /// <summary>
        /// 应用登录信息
        /// </summary>
        /// <param name="tableLogOnInfo">登录信息</param>
        public void ApplyLogOnInfo(TableLogOnInfo tableLogOnInfo)
        {
            logOnInfo = tableLogOnInfo;
        }
    }
}
