/*
 * Pairs a question number with a score; eqno names the stored link.
 */
namespace GARVEDOR.Model
{
    public class CMEXQ
    {
        public long eqno { get; set; }
        public long qno { get; set; }
        public int score { get; set; }
    }
}
