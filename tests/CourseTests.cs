/*
 * Exercises CommonDao's exam, question, course copy and content saves against the database, then
 * reads the stored rows back through Db. Rows come back as colon-joined column values in select
 * order, so an expectation like "q2:9" is qno then score. Values the tests look rows up by come
 * from Db.Unique, so rows left by earlier runs do not collide with them.
 */
using System.Collections.Generic;
using System.Linq;
using GARVEDOR.Model;
using Xunit;

namespace GARVEDOR.Dao.Tests
{
    public class CourseTests
    {
        private readonly CommonDao dao = new CommonDao();

        /// <summary>
        /// Builds an unsaved question under uno 7 with one item per given text; each item has qino
        /// 0 and isright 0, and no texts gives an empty item list.
        /// </summary>
        private static Question NewQuestion(string qtext, int atype, params string[] items)
        {
            return new Question { qtext = qtext, atype = atype, uno = 7, uip = "::1", QIs = items.Select(i => new QuestionItem { qitext = i }).ToList() };
        }

        /// <summary>
        /// Saves a new exam, then saves it again with q1 left out, q2 kept by its eqno with a new
        /// score, q3 added, and one new layer; afterwards only q2 and q3 remain and the only layer
        /// is C.
        /// </summary>
        [Fact]
        public void SaveExamInsertsThenKeepsUpdatesAndAddsQuestionsAndReplacesLayers()
        {
            long q1 = Db.Unique(), q2 = Db.Unique(), q3 = Db.Unique();
            CMEX e = new CMEX
            {
                cmno = 1, eqtype = 1, exname = "mid", uno = 7, uip = "::1",
                cmexqs = new List<CMEXQ> { new CMEXQ { qno = q1, score = 5 }, new CMEXQ { qno = q2, score = 5 } },
                cmexlayers = new List<CMEXLayer> { new CMEXLayer { lname = "A" }, new CMEXLayer { lname = "B" } }
            };
            long exno = dao.SaveExam(e);
            List<string> saved = Db.Rows("select eqno, qno, score from cmexq where exno = @0 order by eqno", exno);
            // Each saved row reads eqno:qno:score, so cutting at the first colon leaves qno:score.
            Assert.Equal(new[] { q1 + ":5", q2 + ":5" }, saved.Select(r => r.Substring(r.IndexOf(':') + 1)));
            Assert.Equal(new[] { "A", "B" }, Db.Rows("select lname from cmexlayer where exno = @0 order by elno", exno));

            e.exname = "final";
            // The second saved row's eqno marks q2's link as existing; q3's eqno of 0 marks a new
            // link.
            e.cmexqs = new List<CMEXQ> { new CMEXQ { eqno = long.Parse(saved[1].Split(':')[0]), qno = q2, score = 9 }, new CMEXQ { qno = q3, score = 1 } };
            e.cmexlayers = new List<CMEXLayer> { new CMEXLayer { lname = "C" } };
            Assert.Equal(exno, dao.SaveExam(e));
            Assert.Equal(new[] { "final" }, Db.Rows("select exname from cmex where exno = @0", exno));
            Assert.Equal(new[] { q2 + ":9", q3 + ":1" }, Db.Rows("select qno, score from cmexq where exno = @0 order by eqno", exno));
            Assert.Equal(new[] { "C" }, Db.Rows("select lname from cmexlayer where exno = @0", exno));
        }

        [Fact]
        public void SaveQuestionBatchStoresEveryQuestionOrNone()
        {
            string kept = "kept" + Db.Unique(), dropped = "dropped" + Db.Unique();
            // Both questions have items, so the batch returns 2 and the items a, b, c are all
            // stored.
            Assert.Equal(2, dao.SaveQuestionBatch(new List<Question> { NewQuestion(kept, 0, "a", "b"), NewQuestion(kept, 1, "c") }, 7, "::1"));
            Assert.Equal(new[] { "a", "b", "c" }, Db.Rows("select i.qitext from question q join questionitem i on i.qno = q.qno where q.qtext = @0 order by i.qino", kept));

            // The second question has an empty item list; the batch returns 0 and the first
            // question, though it has an item, is not stored either.
            Assert.Equal(0, dao.SaveQuestionBatch(new List<Question> { NewQuestion(dropped, 1, "x"), NewQuestion(dropped, 0) }, 7, "::1"));
            Assert.Empty(Db.Rows("select qno from question where qtext = @0", dropped));
        }

        [Fact]
        public void SaveQuestionReturnsItsQnoWhenInsertedAndWhenUpdated()
        {
            Question q = NewQuestion("q", 0, "a", "b");
            // The insert writes the new number into q.qno as well as returning it.
            long qno = dao.SaveQuestion(q, 0);
            Assert.Equal(q.qno, qno);
            List<string> qinos = Db.Rows("select qino from questionitem where qno = @0 order by qino", qno);
            Assert.Equal(2, qinos.Count);

            Question update = NewQuestion("q2", 1, "a2", "b", "c");
            update.qno = qno;
            // The first two items update their rows; the third, left at qino 0, is added, giving
            // a2, b, c.
            update.QIs[0].qino = long.Parse(qinos[0]);
            update.QIs[1].qino = long.Parse(qinos[1]);
            Assert.Equal(qno, dao.SaveQuestion(update, 0));
            Assert.Equal(new[] { "1:q2" }, Db.Rows("select atype, qtext from question where qno = @0", qno));
            Assert.Equal(new[] { "a2", "b", "c" }, Db.Rows("select qitext from questionitem where qno = @0 order by qino", qno));
        }

        [Fact]
        public void SaveQuestionInUseLeavesItsAtype()
        {
            long qno = dao.SaveQuestion(NewQuestion("q", 0, "a"), 0);
            // A cmexq row referencing the question puts it in use by an exam.
            Db.Exec("insert into cmexq (exno, qno) values (1, @0)", qno);

            Question update = NewQuestion("changed", 1, "a2");
            update.qno = qno;
            update.QIs[0].qino = long.Parse(Db.Rows("select qino from questionitem where qno = @0", qno)[0]);
            Assert.Equal(qno, dao.SaveQuestion(update, 0));
            // qtext and the item change, but atype stays 0 instead of the requested 1.
            Assert.Equal(new[] { "0:changed" }, Db.Rows("select atype, qtext from question where qno = @0", qno));
            Assert.Equal(new[] { "a2" }, Db.Rows("select qitext from questionitem where qno = @0", qno));
        }

        [Fact]
        public void CMCopyCopiesTheCourseWithItsExamsSchedulesAndInnings()
        {
            long cmno = Db.Exec("insert into cm (cname, infee, outfee, fgnocm) values ('org', 100, 200, 3)");
            long sdno = Db.Exec("insert into cmsd (cmno, fgno) values (@0, 1)", cmno);
            long cmino = Db.Exec("insert into cminning (cmno, fgno) values (@0, 2)", cmno);
            long exno = Db.Exec("insert into cmex (cmno, eqtype, exname) values (@0, 1, 'ex')", cmno);
            long qno = Db.Unique();
            Db.Exec("insert into cmexq (exno, qno, score) values (@0, @1, 3), (@0, @1 + 1, 4)", exno, qno);
            Db.Exec("insert into cmexlayer (exno, lname) values (@0, 'L')", exno);
            // dtype 0 picks the exam by intval; dtype 1 picks the schedule by intval and dtype 2
            // the inning by longval4, each with a new fgno in longval3; dtype 3 gives the copy's
            // fgnocm.
            List<Data> datas = new List<Data>
            {
                new Data { dtype = 0, intval = (int)exno },
                new Data { dtype = 1, intval = (int)sdno, longval3 = 31 },
                new Data { dtype = 2, longval4 = cmino, longval3 = 32 },
                new Data { dtype = 3, longval3 = 33 }
            };

            // The 1 and 4 end up as the copy's ismaster and tmno, and "copy" as its cname.
            int copy = dao.CMCopy((int)cmno, 7, "::1", datas, 1, 4, "copy");

            Assert.True(copy > cmno);
            // infee 100 and outfee 200 come from the original, while fgnocm 33 comes from the
            // dtype 3 entry.
            Assert.Equal(new[] { "4:copy:1:100:200:33" }, Db.Rows("select tmno, cname, ismaster, infee, outfee, fgnocm from cm where cmno = @0", copy));
            // Copied schedule and inning rows keep the original's number in orgsdno and orgcmino.
            Assert.Equal(new[] { "31:" + sdno }, Db.Rows("select fgno, orgsdno from cmsd where cmno = @0", copy));
            Assert.Equal(new[] { "32:" + cmino }, Db.Rows("select fgno, orgcmino from cminning where cmno = @0", copy));
            // Both question links, qno with score 3 and qno+1 with score 4, are copied under the
            // new exam.
            Assert.Equal(new[] { "ex:" + qno + ":3", "ex:" + (qno + 1) + ":4" }, Db.Rows("select e.exname, q.qno, q.score from cmex e join cmexq q on q.exno = e.exno where e.cmno = @0 order by q.qno", copy));
            Assert.Equal(new[] { "L" }, Db.Rows("select l.lname from cmex e join cmexlayer l on l.exno = e.exno where e.cmno = @0", copy));
        }

        [Fact]
        public void SaveContentsBatchStoresContentsWithTheirPages()
        {
            string title = "ct" + Db.Unique();
            List<CT> data = new List<CT> { new CT { title = title, url = "/a" }, new CT { title = title, url = "/b" } };
            // Both contents share one title, so the join finds one page url per saved CT.
            Assert.Equal(2, dao.SaveContentsBatch(data));
            Assert.Equal(new[] { "/a", "/b" }, Db.Rows("select p.url from ct c join ctpage p on p.ctno = c.ctno where c.title = @0 order by p.cpno", title));
        }
    }
}
