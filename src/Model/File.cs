/*
 * Holds one file's number, its group number fgno and its name.
 */
namespace GARVEDOR.Model
{
    public class File
    {
        public long fileno { get; set; }
        public long fgno { get; set; }
        public string fname { get; set; }
    }
}
