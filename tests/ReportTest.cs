/*
 * Gives each xUnit test its own SQLite database file, built from the bundled GBMMS.sql script, and
 * points the application's static settings at that file. It also records every progress value that
 * ReportTemplate raises through Completed. A test inserts rows with Insert and calls a
 * ReportTemplate method, then reads the preview through Grid, Cell, Column and Information, and
 * can drill down with DoubleClick. The settings and the Completed event are static and shared, so
 * the assembly attribute turns off parallel runs. Dispose unsubscribes, closes every open form and
 * deletes the file.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using CalmeVik.GBMMS.Common;
using CalmeVik.GBMMS.Facade;
using CalmeVik.GBMMS.Windows.Report;
using CrystalDecisions.Windows.Forms;
using Mono.Data.Sqlite;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CalmeVik.GBMMS.Windows.Report.Tests
{
    /// <summary>
    /// 报表测试的基类：每个测试一个由 src/Database 的脚本新建的数据库，记录进度，读出预览窗口显示的内容
    /// </summary>
    public abstract class ReportTest : IDisposable
    {
        /// <summary>
        /// 本测试的数据库文件
        /// </summary>
        readonly string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".db");

        /// <summary>
        /// 报表报告的进度
        /// </summary>
        readonly List<int> progress = new List<int>();

        /// <summary>
        /// 新建数据库，设置连接与默认打印机，订阅进度
        /// </summary>
        protected ReportTest()
        {
            // Execute opens its own connection to file, so the schema exists before the
            // application is pointed at it.
            Execute(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Database", "GBMMS.sql")));
            DataBaseInfo.Server = file;
            RegisterInfo.Drugstore = "测试药店";
            SysDispositionFCD.ReportPrinter = "默认打印机";
            // Each progress value is appended in arrival order, so Grid can check the sequence.
            ReportTemplate.Completed += progress.Add;
        }

        /// <summary>
        /// 以按位置绑定的参数执行语句，返回第一个值
        /// </summary>
        protected object Execute(string sql, params object[] values)
        {
            // A new connection for each call is disposed at the end, so no connection stays open
            // between statements.
            using (SqliteConnection connection = new SqliteConnection("Data Source=" + file))
            {
                connection.Open();
                SqliteCommand command = new SqliteCommand(sql, connection);
                foreach (object value in values)
                {
                    // The parameters have no names, so they bind by position to the ? placeholders
                    // in the order of values.
                    command.Parameters.Add(new SqliteParameter { Value = value });
                }
                // ExecuteScalar gives the first column of the first row, or null when the
                // statement returns no rows, as with an insert.
                return command.ExecuteScalar();
            }
        }

        /// <summary>
        /// 插入一行，如 Insert("MdcRoom(BarCode, IsUnSell)", "690001", 0)
        /// </summary>
        protected void Insert(string table, params object[] values)
        {
            // One ? is written per value, so Insert("Consumption(ID)", "P001") runs "insert into
            // Consumption(ID) values(?)". A table given without a column list needs one value for
            // every column, in table order.
            Execute("insert into " + table + " values(" + string.Join(",", values.Select(v => "?")) + ")", values);
        }

        /// <summary>
        /// 预览的第 index 个表格（0 报表数据，1 子报表）；不给预览时取刚显示的报表，其进度须只升不降并止于 100
        /// </summary>
        protected DataGridView Grid(CrystalReportViewer viewer = null, int index = 0)
        {
            if (viewer == null)
            {
                // Sorting and removing duplicates leaves the list unchanged only if it strictly
                // increases: 10, 50, 100 passes, while 10, 50, 50 or 50, 10 fails.
                Assert.Equal(progress.OrderBy(p => p).Distinct(), progress);
                // Last throws on an empty list, so a report that raised no progress also fails
                // here.
                Assert.Equal(100, progress.Last());
                progress.Clear();
                viewer = ReportTemplate.CurReportViewer;
            }
            // ElementAt throws when the viewer holds fewer than index + 1 grids.
            return viewer.Controls.OfType<DataGridView>().ElementAt(index);
        }

        /// <summary>
        /// 预览列出的模板、参数与打印设置
        /// </summary>
        protected string Information
        {
            // Single throws unless the viewer holds exactly one TextBox.
            get { return ReportTemplate.CurReportViewer.Controls.OfType<TextBox>().Single().Text; }
        }

        /// <summary>
        /// 表格中一格的文本
        /// </summary>
        protected static string Cell(DataGridView grid, int row, string column)
        {
            // Null or DBNull converts to "", so a blank cell compares equal to an empty string.
            // Invariant culture keeps numbers and dates independent of the machine's settings.
            return Convert.ToString(grid.Rows[row].Cells[column].Value, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// 一列的全部文本
        /// </summary>
        protected static string[] Column(DataGridView grid, string column)
        {
            return grid.Rows.Cast<DataGridViewRow>().Select(r => Convert.ToString(r.Cells[column].Value, CultureInfo.InvariantCulture)).ToArray();
        }

        /// <summary>
        /// 双击表格的第一行，如用户钻取子报表
        /// </summary>
        protected static void DoubleClick(DataGridView grid)
        {
            // OnCellDoubleClick is protected, so it is called through reflection for cell (0, 0),
            // raising CellDoubleClick as a user's double-click would.
            typeof(DataGridView).GetMethod("OnCellDoubleClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(grid, new object[] { new DataGridViewCellEventArgs(0, 0) });
        }

        /// <summary>
        /// 关闭打开的预览窗口，删除数据库
        /// </summary>
        public void Dispose()
        {
            // The event is static, so unsubscribing keeps later tests' reports from writing into
            // this instance's list.
            ReportTemplate.Completed -= progress.Add;
            // ToArray takes a copy, because disposing a form removes it from OpenForms during the
            // loop.
            foreach (Form form in Application.OpenForms.Cast<Form>().ToArray())
            {
                form.Dispose();
            }
            File.Delete(file);
        }
    }
}
