/*
 * Seeds three files in three fresh groups before each test, since xUnit builds a new instance per
 * test, then checks GetFiles for one group or a comma list of groups and GetFilesByKey for one
 * file number.
 */
using System.Linq;
using GARVEDOR.Model;
using Xunit;

namespace GARVEDOR.Dao.Tests
{
    public class FileTests
    {
        private readonly long g1 = Db.Unique(), g2 = Db.Unique(), g3 = Db.Unique();
        private readonly long a, b, c;

        public FileTests()
        {
            a = Db.Exec("insert into file (fgno, fname) values (@0, 'a.pdf')", g1);
            b = Db.Exec("insert into file (fgno, fname) values (@0, 'b.pdf')", g2);
            c = Db.Exec("insert into file (fgno, fname) values (@0, 'c.pdf')", g3);
        }

        [Fact]
        public void GetFilesOfOneGroup()
        {
            Assert.Equal(new[] { a }, new CommonDao().GetFiles(g1).Select(f => f.fileno));
        }

        [Fact]
        public void GetFilesOfACommaListOfGroups()
        {
            // g2's file b is left out, so only the listed groups match.
            Assert.Equal(new[] { a, c }, new CommonDao().GetFiles(g1 + "," + g3).Select(f => f.fileno));
        }

        [Fact]
        public void GetFilesByKey()
        {
            File file = Assert.Single(new CommonDao().GetFilesByKey(b));
            Assert.Equal(g2, file.fgno);
            Assert.Equal("b.pdf", file.fname);
        }
    }
}
