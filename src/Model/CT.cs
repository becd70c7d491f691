/*
 * Holds a title and url along with the uno and uip values saved with them.
 */
namespace GARVEDOR.Model
{
    public class CT
    {
        public long ctno { get; set; }
        public string title { get; set; }
        public string url { get; set; }
        public long uno { get; set; }
        public string uip { get; set; }
    }
}
