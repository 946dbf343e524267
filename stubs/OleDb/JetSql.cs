// Part of the Jet OLE DB stand-in (see OleDb.cs): what the reports' queries take from Jet and
// SQLite lacks. Dates are kept as text 'yyyy-MM-dd HH:mm:ss'.
using System.Globalization;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace System.Data.OleDb
{
    /// <summary>
    /// Jet SQL 到 SQLite 的转换与 Jet 函数
    /// </summary>
    static class JetSql
    {
        /// <summary>
        /// 数据库中日期文本的格式
        /// </summary>
        internal const string DATE_FORMAT = "yyyy-MM-dd HH:mm:ss";

        /// <summary>
        /// 注册 cstr、cdate、format、Year、Month、Day 与 IsNull 的替代 JetIsNull
        /// </summary>
        internal static void RegisterFunctions()
        {
            SqliteFunction.RegisterFunction(typeof(CStrFunction));
            SqliteFunction.RegisterFunction(typeof(CDateFunction));
            SqliteFunction.RegisterFunction(typeof(FormatFunction));
            SqliteFunction.RegisterFunction(typeof(YearFunction));
            SqliteFunction.RegisterFunction(typeof(MonthFunction));
            SqliteFunction.RegisterFunction(typeof(DayFunction));
            SqliteFunction.RegisterFunction(typeof(IsNullFunction));
        }

        /// <summary>
        /// 把 Jet SQL 译为 SQLite：IsNull(x) 改称 JetIsNull(x)（ISNULL 在 SQLite 是关键字）；
        /// 函数结果与数字（带引号与否）相等比较时按数值比较，如 Jet；TOP n 改为该 SELECT 末尾的 LIMIT n
        /// </summary>
        /// <param name="sql">Jet SQL 语句</param>
        internal static string Translate(string sql)
        {
            sql = Regex.Replace(sql, @"\bIsNull\s*\(", "JetIsNull(", RegexOptions.IgnoreCase);
            sql = Regex.Replace(sql, @"\)\s*=\s*('?)(\d+)\1(?![\d'-])", ")+0=$2");
            Match top;
            while ((top = Regex.Match(sql, @"\bTOP\s+(\d+)\s+", RegexOptions.IgnoreCase)).Success)
            {
                // 该 SELECT 止于包住它的括号，或语句末尾
                int end = top.Index + top.Length;
                int depth = 0;
                bool quoted = false;
                for (; end < sql.Length; end++)
                {
                    if (sql[end] == '\'')
                    {
                        quoted = !quoted;
                    }
                    else if (!quoted && sql[end] == '(')
                    {
                        depth++;
                    }
                    else if (!quoted && sql[end] == ')' && depth-- == 0)
                    {
                        break;
                    }
                }
                sql = sql.Substring(0, top.Index) + sql.Substring(top.Index + top.Length, end - top.Index - top.Length)
                    + " LIMIT " + top.Groups[1].Value + sql.Substring(end);
            }
            return sql;
        }

        /// <summary>
        /// 不是日期的值转为文本，Null 仍为 Null
        /// </summary>
        /// <param name="value">数据库中的值</param>
        internal static object Text(object value)
        {
            return value is DBNull ? value : Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// 把日期文本读成日期
        /// </summary>
        /// <param name="value">数据库中的值</param>
        /// <param name="date">读出的日期</param>
        internal static bool TryDate(object value, out DateTime date)
        {
            return DateTime.TryParseExact(value as string, DATE_FORMAT, CultureInfo.InvariantCulture, DateTimeStyles.None, out date);
        }
    }

    /// <summary>
    /// cstr(x)：转为文本；午夜的日期只给出日期部分
    /// </summary>
    [SqliteFunction(Name = "cstr", Arguments = 1, FuncType = FunctionType.Scalar)]
    class CStrFunction : SqliteFunction
    {
        /// <summary>
        /// 计算函数值
        /// </summary>
        public override object Invoke(object[] args)
        {
            DateTime date;
            if (JetSql.TryDate(args[0], out date))
            {
                return date.ToString(date.TimeOfDay == TimeSpan.Zero ? "yyyy-MM-dd" : JetSql.DATE_FORMAT, CultureInfo.InvariantCulture);
            }
            return JetSql.Text(args[0]);
        }
    }

    /// <summary>
    /// cdate(x)：把 DateTime.ToString() 写出的文本转为日期
    /// </summary>
    [SqliteFunction(Name = "cdate", Arguments = 1, FuncType = FunctionType.Scalar)]
    class CDateFunction : SqliteFunction
    {
        /// <summary>
        /// 计算函数值
        /// </summary>
        public override object Invoke(object[] args)
        {
            return DateTime.Parse((string)args[0], CultureInfo.CurrentCulture).ToString(JetSql.DATE_FORMAT, CultureInfo.InvariantCulture);
        }
    }

    /// <summary>
    /// format(日期, 'YYYY-MM-DD')：按 Jet 的格式写出日期
    /// </summary>
    [SqliteFunction(Name = "format", Arguments = 2, FuncType = FunctionType.Scalar)]
    class FormatFunction : SqliteFunction
    {
        /// <summary>
        /// 计算函数值
        /// </summary>
        public override object Invoke(object[] args)
        {
            DateTime date;
            if (JetSql.TryDate(args[0], out date))
            {
                return date.ToString(((string)args[1]).Replace('Y', 'y').Replace('D', 'd'), CultureInfo.InvariantCulture);
            }
            return JetSql.Text(args[0]);
        }
    }

    /// <summary>
    /// Year、Month、Day 共用：取日期的一部分，不是日期时为 Null
    /// </summary>
    abstract class DatePartFunction : SqliteFunction
    {
        /// <summary>
        /// 日期的这一部分
        /// </summary>
        protected abstract int Part(DateTime date);

        /// <summary>
        /// 计算函数值
        /// </summary>
        public override object Invoke(object[] args)
        {
            DateTime date;
            return JetSql.TryDate(args[0], out date) ? (object)Part(date) : DBNull.Value;
        }
    }

    /// <summary>
    /// Year(日期)
    /// </summary>
    [SqliteFunction(Name = "Year", Arguments = 1, FuncType = FunctionType.Scalar)]
    class YearFunction : DatePartFunction
    {
        /// <summary>
        /// 年
        /// </summary>
        protected override int Part(DateTime date)
        {
            return date.Year;
        }
    }

    /// <summary>
    /// Month(日期)
    /// </summary>
    [SqliteFunction(Name = "Month", Arguments = 1, FuncType = FunctionType.Scalar)]
    class MonthFunction : DatePartFunction
    {
        /// <summary>
        /// 月
        /// </summary>
        protected override int Part(DateTime date)
        {
            return date.Month;
        }
    }

    /// <summary>
    /// Day(日期)
    /// </summary>
    [SqliteFunction(Name = "Day", Arguments = 1, FuncType = FunctionType.Scalar)]
    class DayFunction : DatePartFunction
    {
        /// <summary>
        /// 日
        /// </summary>
        protected override int Part(DateTime date)
        {
            return date.Day;
        }
    }

    /// <summary>
    /// JetIsNull(x)：Jet 的 IsNull(x)，x 为 Null 时为真
    /// </summary>
    [SqliteFunction(Name = "JetIsNull", Arguments = 1, FuncType = FunctionType.Scalar)]
    class IsNullFunction : SqliteFunction
    {
        /// <summary>
        /// 计算函数值
        /// </summary>
        public override object Invoke(object[] args)
        {
            return args[0] is DBNull ? 1 : 0;
        }
    }
}
