// A caller's part: saves a question with two items and an exam that uses it through CommonDao, and
// prints the numbers they were stored under.
using System;
using System.Collections.Generic;
using GARVEDOR.Dao;
using GARVEDOR.Model;

CommonDao dao = new CommonDao();
Question question = new Question
{
    atype = 0, qtext = "2 + 2 = ?", uno = 1, uip = "::1",
    QIs = new List<QuestionItem> { new QuestionItem { qitext = "4", isright = 1 }, new QuestionItem { qitext = "5" } }
};
long qno = dao.SaveQuestion(question, 0);
Console.WriteLine("question qno: " + qno);

CMEX exam = new CMEX
{
    cmno = 1, eqtype = 0, exname = "Example exam", uno = 1, uip = "::1",
    cmexqs = new List<CMEXQ> { new CMEXQ { qno = qno, score = 10 } }
};
Console.WriteLine("exam exno: " + dao.SaveExam(exam));
