/*
 * Holds a cmex row together with its CMEXQ question links and CMEXLayer names, which SaveExam
 * receives as one object in the tests.
 */
using System.Collections.Generic;

namespace GARVEDOR.Model
{
    public class CMEX
    {
        public long exno { get; set; }
        public int cmno { get; set; }
        public int eqtype { get; set; }
        public string exname { get; set; }
        public int orgexno { get; set; }
        public List<CMEXQ> cmexqs { get; set; }
        public List<CMEXLayer> cmexlayers { get; set; }
        public long uno { get; set; }
        public string uip { get; set; }
    }
}
