/*
 * Holds one page log entry; menuno and pno are nullable, so either can be left unset as null.
 */
namespace GARVEDOR.Model
{
    public class PageLog
    {
        public string logsite { get; set; }
        public int? menuno { get; set; }
        public int? pno { get; set; }
        public string loginfo { get; set; }
        public long uno { get; set; }
        public string uip { get; set; }
    }
}
