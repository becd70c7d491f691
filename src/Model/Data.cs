/*
 * Untyped row of values whose meaning depends on dtype, as CMCopy's test shows.
 */
namespace GARVEDOR.Model
{
    public class Data
    {
        public int dtype { get; set; }
        public int intval { get; set; }
        public long longval3 { get; set; }
        public long longval4 { get; set; }
    }
}
