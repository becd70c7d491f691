/*
 * Inserts three users and asks UserDao's users.byusernos statement for two of them through one
 * comma-joined string, checking the third is left out.
 */
using System.Linq;
using GARVEDOR.Model;
using Xunit;

namespace GARVEDOR.Dao.Tests
{
    public class UserDaoTests
    {
        [Fact]
        public void GetsUsersByACommaListOfUsernos()
        {
            long member = Db.Exec("insert into users (isjoin) values (1)");
            long other = Db.Exec("insert into users (isjoin) values (0)");
            Db.Exec("insert into users (isjoin) values (1)");

            var users = new UserDao().Get<Users>("users.byusernos", member + "," + other).OrderBy(u => u.userno);

            // userno is cast to long to compare with the ids Db.Exec returned.
            Assert.Equal(new[] { (member, 1), (other, 0) }, users.Select(u => ((long)u.userno, u.isjoin)));
        }
    }
}
