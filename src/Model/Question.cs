/*
 * Holds a question with its answer items in QIs and nested questions in Qs; qno stays 0 until
 * SaveQuestion fills it.
 */
using System.Collections.Generic;

namespace GARVEDOR.Model
{
    public class Question
    {
        public long qno { get; set; }
        public int atype { get; set; }
        public string qtext { get; set; }
        public List<QuestionItem> QIs { get; set; }
        public List<Question> Qs { get; set; }
        public long uno { get; set; }
        public string uip { get; set; }
    }
}
