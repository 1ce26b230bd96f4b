using System;

namespace Dorvitec.Commons
{
    public class Convert
    {

        public static bool ConvertToBool(object obj)
        {
            if ((obj==DBNull.Value) || obj == null) return false;

            string s=obj.ToString().Trim();
            // Database bit columns often arrive as "1", which bool.TryParse would reject, so it is
            // matched first after trimming.
            if (s == "1") return true;

            bool result=false;
            // bool.TryParse only accepts "true" or "false" in any case, so "0", "yes" or
            // unparseable text all yield false; leading and trailing spaces are tolerated.
            bool.TryParse(obj.ToString(), out result);
            return result;
        }

        public static Guid ConvertToGuid(object obj)
        {
            string s=Guid.Empty.ToString();

            if (obj==DBNull.Value || obj==null) return Guid.Empty;

            // Empty text leaves s at the text of Guid.Empty, so it gives Guid.Empty like DBNull and
            // null.
            if (!string.IsNullOrEmpty(obj.ToString())) s = obj.ToString();
            return new Guid(s);
        }

        public static string ConvertToString(object obj)
        {
            if ((obj==DBNull.Value) || obj==null) return string.Empty;
            return obj.ToString();
        }

        /// <summary>
        /// 将表达式的值转换为32位整数
        /// </summary>
        /// <param name="obj">表达式</param>
        /// <returns>32位整数</returns>
        public static int ConvertToInt(object obj)
        {
            // Passing -1 as start and count cuts from position zero to the end, so the whole text is
            // parsed.
            return ConvertToInt(obj, -1, -1);
        }

        /// <summary>
        /// 将表达式的值转换为32位整数
        /// </summary>
        /// <param name="obj">表达式</param>
        /// <param name="start">要从此实例截取的子字符串从零开始的起使索引位置, 小于0判定为从第0位开始</param>
        /// <param name="count">要截取的子字符个数</param>
        /// <returns>32位整数</returns>
        public static int ConvertToInt(object obj, int start, int count)
        {

            if ((obj == DBNull.Value) || obj == null) return 0;

            string source = obj.ToString();
            // A start below zero cuts from position zero; one beyond the text length skips the cut
            // and parses the whole string; a count running past the end makes Substring throw.
            if (start < 0) start = 0;
            if (source.Length >= start && start >= 0)
            {
                if (count <= -1) source = source.Substring(start);
                else source = source.Substring(start, count);
            }

            int result = 0;
            // Unparseable or overflowing text yields 0, the same as DBNull or null, so callers
            // cannot tell them apart.
            int.TryParse(source, out result);
            return result;
        }

        public static T ConvertToEnum<T>(object obj)
        {
            if ((obj == DBNull.Value) || obj == null) return default(T);
            // Accepts names or numeric text; unknown names throw instead of falling back to
            // default(T).
            return (T)Enum.Parse(typeof(T), obj.ToString());
        }


        /// <summary>
        /// 将表达式转换为DateTime类型
        /// </summary>
        public static DateTime ConvertToDateTime(object obj)
        {
            DateTime result = DateTime.MinValue;
            if ((obj == DBNull.Value) || obj == null) return result;
            // A failed parse leaves result at DateTime.MinValue, matching the DBNull and null
            // case.
            DateTime.TryParse(obj.ToString(), out result);
            return result;
        }


        public static void ParseTime(string time, out int hour, out int minute)
        {
            string[] parts = time.Split(new Char[] { ':' });

            hour = 0;
            minute = 0;
            // "8" gives hour 8 and minute 0; "8:30:15" ignores the seconds; non-numeric parts
            // become 0.
            if (parts.Length >= 1) int.TryParse(parts[0], out hour);
            if (parts.Length >= 2) int.TryParse(parts[1], out minute);
        }




        /// <summary>
        /// 将表达式的值转化为decimal类型
        /// </summary>
        /// <param name="obj">表达式</param>
        /// <returns>transformed value</returns>
        public static decimal ConvertToDecimal(object obj)
        {
            return ConvertToDecimal(obj, -1, -1);
        }

        /// <summary>
        /// 将表达式的值转化为decimal类型
        /// </summary>
        /// <param name="obj">表达式</param>
        /// <param name="start">要从此实例截取的子字符串从零开始的起使索引位置, 小于0判定为从第0位开始</param>
        /// <param name="count">要截取的子字符个数</param>
        /// <returns>transform value</returns>
        public static decimal ConvertToDecimal(object obj, int start, int count)
        {
            if ((obj == DBNull.Value) || obj == null) return 0;

            string source = obj.ToString();
            // Same range rules as ConvertToInt: a start below zero cuts from position zero, one
            // beyond the text length parses the whole text.
            if (start < 0) start = 0;
            if (source.Length >= start && start >= 0)
            {
                if (count <= -1) source = source.Substring(start);
                else source = source.Substring(start, count);
            }

            decimal result = 0.0M;
            decimal.TryParse(source, out result);
            return result;
        }
    }
}
