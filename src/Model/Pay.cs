/*
 * Holds a payment with its lines in PIs and an optional delivery record in PayDVR; the amount and
 * status fields are plain ints, so any left unset reach SavePay or PayIn as 0.
 */
using System.Collections.Generic;

namespace GARVEDOR.Model
{
    public class Pay
    {
        public long payno { get; set; }
        public int ptype { get; set; }
        public int userno { get; set; }
        public int pstatus { get; set; }
        public int rstatus { get; set; }
        public int refunding { get; set; }
        public int orgamt { get; set; }
        public int isinmoney { get; set; }
        public int payamt { get; set; }
        public int isdvr { get; set; }
        public List<PayItem> PIs { get; set; }
        public PayDVR PayDVR { get; set; }
        public long uno { get; set; }
        public string uip { get; set; }
    }
}
