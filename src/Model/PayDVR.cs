/*
 * Holds the delivery address stored with a payment under its payno.
 */
namespace GARVEDOR.Model
{
    public class PayDVR
    {
        public long payno { get; set; }
        public string addr { get; set; }
        public long uno { get; set; }
        public string uip { get; set; }
    }
}
