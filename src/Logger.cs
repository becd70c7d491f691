/*
 * Static log4net front that sends messages to five named loggers, wrapping each write in a nested
 * diagnostic context label that is popped right after that message. The DataTable and keyed-string
 * Debug overloads build text and pass it to the single-string Debug overload, which does the
 * write. The loggers are looked up once and shared by all callers.
 */
namespace GARVEDOR.Dao
{
    using System;
    using System.Data;
    using log4net;
    using MySql.Data;


    public class Logger
    {
        /// <summary>
        /// Whether and where each logger writes is set by the log4net configuration for its name.
        /// </summary>
        private static readonly ILog debugLog = LogManager.GetLogger("Debug");
        private static readonly ILog errorLog = LogManager.GetLogger("Error");
        private static readonly ILog tryErrorLog = LogManager.GetLogger("TryError");
        private static readonly ILog queryLog = LogManager.GetLogger("Query");
        private static readonly ILog warnLog = LogManager.GetLogger("Warn");

        /// <summary>
        /// Writes a title, the row count, the column list and one line per row, but only when flag
        /// is exactly "log". Any other value, including "debug" or null, writes nothing, though the
        /// strings are still built.
        /// </summary>
        public static void Debug(DataTable dt, string flag)
        {

            string title = "데이타 테이블 디버깅";

            int rowCount = 0;
            string columnString = "";

            rowCount = dt.Rows.Count;

            foreach (DataColumn dc in dt.Columns)
            {
                columnString = columnString + dc.ColumnName + ", ";
            }
            if (columnString.Length > 0)
            {
                // Drops the trailing ", " left by the loop. Columns Id and Name give "COLUMN { Id,
                // Name }", and a table with no columns gives "COLUMN {  }".
                columnString = columnString.Substring(0, columnString.Length - 2);
            }
            columnString = "COLUMN { " + columnString + " }";

            // The first == is evaluated first, so this tests that flag is not "debug". The inner
            // "log" check is what decides the output.
            if (flag == "debug" == false)
            {

                if (flag == "log")
                {
                    Logger.Debug("");
                    Logger.Debug(title);
                    Logger.Debug("");
                    Logger.Debug("ROW COUNT : " + rowCount.ToString());
                    Logger.Debug(columnString);
                }
            }

            int i = 0;
            foreach (DataRow dr in dt.Rows)
            {
                string rowString = "";

                for (int j = 0; j < dr.ItemArray.Length; j++)
                {
                    // A DBNull cell renders as empty text, so the first row holding (1, DBNull)
                    // becomes "ROW[0] { 1,  }".
                    rowString = rowString + dr.ItemArray[j].ToString() + ", ";
                }
                if (rowString.Length > 0)
                {
                    rowString = rowString.Substring(0, rowString.Length - 2);
                }
                rowString = "ROW[" + i.ToString() + "] { " + rowString + " }";

                if (flag == "debug" == false)
                {
                    if (flag == "log")
                    {
                        Logger.Debug(rowString);
                    }
                }


                i++;
            }
            return;
        }

        public static void Warn(string msg)
        {
            // The using block disposes the scope that Push returns, which removes the "Warning"
            // label before later messages are written.
            using (NDC.Push("Warning"))
            {
                warnLog.Warn(msg);
            }
        }


        public static void Warn(Object msg)
        {
            using (NDC.Push("Warning"))
            {
                // A null msg throws NullReferenceException before anything is written. The same
                // holds for every Object overload.
                warnLog.Warn(msg.ToString());
            }
        }

        
        public static void Error(Object msg, Exception e)
        {
            using (NDC.Push("Error"))
            {
                errorLog.Error(msg.ToString(), e);
            }
        }

        public static void TryError(Object msg, Exception e)
        {
            using (NDC.Push("TryError"))
            {
                tryErrorLog.Error(msg.ToString(), e);
            }
        }

        /// <summary>
        /// Writes to the same logger as Error. Only the context label differs, so ErrorPay entries
        /// can be told apart in the output.
        /// </summary>
        public static void ErrorPay(Object msg, Exception e)
        {
            using (NDC.Push("ErrorPay"))
            {
                errorLog.Error(msg.ToString(), e);
            }
        }

        public static void ErrorControll(Object msg, Exception e)
        {
            using (NDC.Push("ErrorControll"))
            {
                errorLog.Error(msg.ToString(), e);
            }
        }


        public static void Error(string msg)
        {
            using (NDC.Push("Error"))
            {
                errorLog.Error(msg);
            }
        }

        public static void Query(string str, string flag){
            // Passes an empty key, so the entry gets an empty context label.
            Logger.Query("", str, flag);
        }
        /// <summary>
        /// key becomes the context label. flag is not read, so the message is always written at
        /// Info level.
        /// </summary>
        public static void Query(string key, string str, string flag)
        {
            using (NDC.Push(key))
            {
                queryLog.Info(str);
            }
        }


        public static void Query(Object msg)
        {
            using (NDC.Push("Executed Qeury"))
            {
                queryLog.Info(msg.ToString());
            }
        }

        public static void Query(string msg)
        {
            using (NDC.Push("Executed Qeury"))
            {
                queryLog.Info(msg);
            }
        }

        /// <summary>
        /// Writes key, a fixed title and str as three Debug lines, only when flag is "log".
        /// </summary>
        public static void Debug(string key, string str, string flag)
        {

            string title = "String 디버깅";

            if (flag == "debug" == false)
            {
                if (flag == "log")
                {
                    Logger.Debug(key);
                    Logger.Debug(title);
                    Logger.Debug(str);
                }
            }


            return;
        }

        public static void Debug(string key, Object msg)
        {
            using (NDC.Push("Debug"))
            {
                // key and msg are written as two separate entries under one "Debug" label.
                debugLog.Debug(key);
                debugLog.Debug(msg.ToString());
            }
        }

        public static void Debug(string key, string msg)
        {
            using (NDC.Push("Debug"))
            {
                debugLog.Debug(key);
                debugLog.Debug(msg);
            }
        }

        public static void Debug(string msg)
        {
            using (NDC.Push("Debug"))
            {
                debugLog.Debug(msg);
            }
        }
    }
}
