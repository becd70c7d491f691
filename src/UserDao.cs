/*
 * UserDao declares no members of its own, so it behaves exactly like GARVEDOR.Frame.Dao through
 * BaseDao.
 */
using GARVEDOR.Dao.MyBatis;

namespace GARVEDOR.Dao
{
    public class UserDao: BaseDao
    {
        public UserDao()
        {
        }
    }
}
