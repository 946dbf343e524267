/*
 * Runs one public static ReportTemplate method named by the first command-line argument, building
 * its argument list by reflection from the remaining arguments. Paper-size parameters get A4
 * without using an argument. DateTime, ReportDocument and all other parameters each take the next
 * argument in order. When a ReportDocument was passed, the program prints each table's server and
 * database after the call and returns. Otherwise it runs the form that holds
 * ReportTemplate.CurReportViewer.
 */
using System;
using System.Configuration;
using System.Globalization;
using System.Reflection;
using System.Windows.Forms;
using CrystalDecisions.CrystalReports.Engine;
using CalmeVik.GBMMS.Common;
using CalmeVik.GBMMS.Windows.Report;

namespace CalmeVik.GBMMS.Example
{
    /// <summary>
    /// 报表示例程序：做宿主程序的部分，按第一个参数调用 ReportTemplate 的方法
    /// </summary>
    static class Program
    {
        /// <summary>
        /// 程序入口，如 Example.exe CheckMdcStorageReport 2026-12-01 2026-12-31
        /// </summary>
        /// <param name="args">方法名及其余参数，日期写作 yyyy-MM-dd</param>
        [STAThread]
        static void Main(string[] args)
        {
            UserLogin.UserID = ConfigurationManager.AppSettings["UserID"];
            UserLogin.UserName = ConfigurationManager.AppSettings["UserName"];
            ReportTemplate.Completed += delegate(int percent) { Console.WriteLine("进度 " + percent); };
            // GetMethod matches the exact, case-sensitive public name; a name with overloads makes
            // it throw AmbiguousMatchException.
            MethodInfo method = typeof(ReportTemplate).GetMethod(args[0]);
            ParameterInfo[] parameters = method.GetParameters();
            object[] values = new object[parameters.Length];
            ReportDocument document = null;
            // 纸张以外的参数依次取命令行第 0 项（方法名）之后的各项
            int next = 1;
            // For CheckMdcStorageReport(paper, start, end), the paper takes no argument, args[1]
            // and args[2] become the two dates, and next ends at 3.
            for (int i = 0; i < parameters.Length; i++)
            {
                Type type = parameters[i].ParameterType;
                if (type == typeof(GBMMS_PaperSize))
                {
                    values[i] = GBMMS_PaperSize.A4;
                }
                else if (type == typeof(DateTime))
                {
                    values[i] = DateTime.ParseExact(args[next++], "yyyy-MM-dd", CultureInfo.InvariantCulture);
                }
                else if (type == typeof(ReportDocument))
                {
                    document = new ReportDocument();
                    document.Load(args[next++]);
                    values[i] = document;
                }
                else
                {
                    // Remaining parameters receive the raw text, so Invoke throws
                    // ArgumentException unless they are strings.
                    values[i] = args[next++];
                }
            }
            method.Invoke(null, values);
            if (document != null)
            {
                foreach (Table table in document.Database.Tables)
                {
                    Console.WriteLine("服务器 " + table.LogOnInfo.ConnectionInfo.ServerName + ", 数据库 " + table.LogOnInfo.ConnectionInfo.DatabaseName);
                }
                return;
            }
            Application.Run(ReportTemplate.CurReportViewer.FindForm());
        }
    }
}
