/*
 * Holds one answer option; SaveQuestion updates the row of a set qino and adds an item whose qino
 * is 0.
 */
namespace GARVEDOR.Model
{
    public class QuestionItem
    {
        public long qino { get; set; }
        public long qno { get; set; }
        public string qitext { get; set; }
        public int isright { get; set; }
        public long? fgno { get; set; }
        public long uno { get; set; }
        public string uip { get; set; }
    }
}
