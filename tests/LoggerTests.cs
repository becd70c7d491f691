/*
 * Writes a unique mark through Logger.TryError and Logger.Query, then reads garvedor.log from the
 * test output folder and checks both labelled lines.
 */
using System;
using System.IO;
using Xunit;

namespace GARVEDOR.Dao.Tests
{
    public class LoggerTests
    {
        [Fact]
        public void TryErrorAndQueryWriteTheirLabelledLinesToTheLogFile()
        {
            string mark = "mark" + Db.Unique();
            Logger.TryError(mark, new Exception("boom"));
            Logger.Query(mark);

            // FileShare.ReadWrite lets the read open the log even while another handle still has
            // it open for writing.
            using (StreamReader reader = new StreamReader(new FileStream(Path.Combine(AppContext.BaseDirectory, "garvedor.log"), FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
            {
                string log = reader.ReadToEnd();
                Assert.Contains("ERROR TryError [TryError] " + mark, log);
                Assert.Contains("INFO  Query [Executed Qeury] " + mark, log);
            }
        }
    }
}
