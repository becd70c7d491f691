/*
 * Holds the fields of a cm row as plain settable properties; tmno alone is nullable, so it can
 * stay unset as null.
 */
namespace GARVEDOR.Model
{
    public class CM
    {
        public int cmno { get; set; }
        public int orgcmno { get; set; }
        public int? tmno { get; set; }
        public string cname { get; set; }
        public int ismaster { get; set; }
        public int pcno { get; set; }
        public int infee { get; set; }
        public int outfee { get; set; }
        public long uno { get; set; }
        public string uip { get; set; }
    }
}
