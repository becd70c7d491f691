using System.Collections.Concurrent;
using GARVEDOR.Frame;

namespace GARVEDOR.Dao.MyBatis
{
    /// <summary>
    /// Shared base for data-access classes; currently passes everything through from
    /// GARVEDOR.Frame.Dao unchanged.
    /// </summary>
    public class BaseDao : GARVEDOR.Frame.Dao
    {
        public BaseDao()
        {
        }
    }
}
