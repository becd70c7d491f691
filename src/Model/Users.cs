/*
 * Holds a user number and isjoin, which picks infee or outfee in payment batches.
 */
namespace GARVEDOR.Model
{
    public class Users
    {
        public int userno { get; set; }
        public int isjoin { get; set; }
    }
}
