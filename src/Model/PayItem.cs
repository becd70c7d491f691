/*
 * Holds one line of a payment, with its amount also split into cash and card parts; pcno and
 * userno are nullable, and in the batch test lines outside a package are stored with an empty
 * pcno.
 */
namespace GARVEDOR.Model
{
    public class PayItem
    {
        public long payno { get; set; }
        public int ptype { get; set; }
        public int? pcno { get; set; }
        public int itemno { get; set; }
        public int? userno { get; set; }
        public int pptype { get; set; }
        public int status { get; set; }
        public int ispc { get; set; }
        public int pstatus { get; set; }
        public int pcnt { get; set; }
        public int payamt { get; set; }
        public int payamtcash { get; set; }
        public int payamtcard { get; set; }
        public int orgamt { get; set; }
        public int isjoin { get; set; }
        public long uno { get; set; }
        public string uip { get; set; }
    }
}
