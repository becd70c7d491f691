/*
 * Data-access methods that write exams, questions, course copies, contents and payments through
 * named mapped statements, and read files by group or key. Every transactional method calls Trans,
 * runs its statements in order, and returns a new key or row count after Commit. On a failed check
 * or an exception it calls RollBack and returns 0, so callers cannot tell a failure from an empty
 * result. Several methods depend on Insert filling a key property such as exno, qno, cmno or
 * payno, because later statements read that key. Log stands apart: it opens its own MySQL
 * connection and inserts a page-log row asynchronously, outside any transaction begun here.
 */
using MySql.Data.MySqlClient;
using GARVEDOR.Frame;
using GARVEDOR.Model;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using System.Threading.Tasks;
namespace GARVEDOR.Dao
{
    /// <summary>
    /// In each method that calls Trans, every return inside the try is preceded by Commit or
    /// RollBack, and 0 is the shared failure value.
    /// </summary>
    public class CommonDao : MyBatis.BaseDao
    {
        /// <summary>
        /// 파일 목록 가져오기
        /// </summary>
        /// <param name="FGNo"></param>
        /// <returns></returns>
        public IList<File> GetFiles(long FGNo)
        {
            // This uses the same statement as the string overload; only the parameter key differs:
            // "fgno" for one group here, "fgnos" there. For example, GetFiles(12) passes {fgno:
            // 12}.
            return Get<File>("sys.file.getbygroup", new Hashtable() { { "fgno", FGNo } });
        }
        /// <summary>
        /// 파일 목록 가져오기
        /// </summary>
        /// <param name="FGNos"></param>
        /// <returns></returns>
        public IList<File> GetFiles(string FGNos)
        {
            // The string goes through unchanged as "fgnos"; the mapped statement decides what
            // format it must have.
            return Get<File>("sys.file.getbygroup", new Hashtable() { { "fgnos", FGNos } });
        }
        /// <summary>
        /// 파일 목록 가져오기
        /// </summary>
        /// <param name="FileNo"></param>
        /// <returns></returns>
         public IList<File> GetFilesByKey(long FileNo)
         {
             // The file number goes in as a bare value rather than a Hashtable, yet the result is
             // still a list.
             return Get<File>("sys.file.getbyfileno", FileNo);
         }
         /// <summary>
         /// 시험지 저장 단건
         /// </summary>
         /// <param name="e"></param>
         /// <returns></returns>
         public long SaveExam(CMEX e)
         {
             // The transaction opens before the insert-or-update branch, so the exam row, its
             // layers and its questions commit or roll back together.
             Trans();
             try
             {
                 // An exno below 1 marks a new exam to insert; any positive exno is updated in
                 // place.
                 if (e.exno < 1)
                 {
                     base.Insert("cm.cmex.in", e);
                     // The insert is expected to fill e.exno. If it is still below 1, no exam row
                     // exists to hang questions on, so everything is undone.
                     if (e.exno < 1)
                     {
                         RollBack();
                         return 0;
                     }
                 }
                 else
                 {
                     if (base.Save("cm.cmex.up", e) < 1)
                     {
                         RollBack();
                         return 0;
                     }
                     // On update, existing questions the caller did not send back are removed.
                     // With no incoming eqno above 0, every question of the exam is deleted; with
                     // eqnos 3 and 7 kept, "3,7" is passed so the rest go. This runs before the
                     // question inserts below, so new rows are never hit by it.
                     if (e.cmexqs.Count() < 1 || e.cmexqs.Where(w => w.eqno > 0).Count() < 1)
                     {
                         base.Save("cm.cmexq.deleteall", e.exno);
                     }
                     else if (e.cmexqs.Where(w => w.eqno > 0).Count() > 0)
                     {
                         base.Save("cm.cmexq.delete", new Hashtable() { { "exno", e.exno }, { "eqnos", string.Join(",", e.cmexqs.Where(w => w.eqno > 0).Select(s => s.eqno)) } });
                     }
                 }
                 // For eqtype 1, layers are replaced wholesale: all are deleted, then re-inserted
                 // from e only when the list is non-empty.
                 if (e.eqtype == 1)
                 {
                     base.Save("cm.cmexlayer.del", e.exno);
                     if (e.cmexlayers.Count() > 0)
                     {
                         base.Save("cm.cmexlayer.in", e);
                     }
                 }
                 // Existing questions (eqno above 0) are updated through a fresh CMEX carrying
                 // only exno, the user fields and those rows. New ones (eqno below 1) follow the
                 // same pattern with the insert statement.
                 if (e.cmexqs.Where(w => w.eqno > 0).Count() > 0)
                 {
                     CMEX p = new CMEX() { exno = e.exno };
                     p.uip = e.uip;
                     p.uno = e.uno;
                     p.cmexqs = e.cmexqs.Where(w => w.eqno > 0).ToList();
                     base.Save("cm.cmexq.up", p);
                 }
                 if (e.cmexqs.Where(w => w.eqno < 1).Count() > 0)
                 {
                     CMEX p = new CMEX() { exno = e.exno };
                     p.uip = e.uip;
                     p.uno = e.uno;
                     p.cmexqs = e.cmexqs.Where(w => w.eqno < 1).ToList();
                     base.Save("cm.cmexq.in", p);
                 }
                 // The exno returned is the new key after an insert or the unchanged key after an
                 // update.
                 Commit();
                 return e.exno;
             }
             catch (Exception ex)
             {
                 RollBack();
                 Logger.TryError(ex.Message, ex);
             }
             return 0;
         }


         /// <summary>
         /// Inserts each question and its items in one transaction and returns how many questions
         /// got a qno. A row with atype 0 and no items aborts the whole batch. A row whose insert
         /// leaves qno below 1 is skipped without counting: three rows with the second unkeyed
         /// return 2.
         /// </summary>
         public int SaveQuestionBatch(IList<Question> data, long UNo, string UIP)
         {
             int cnt = 0;
             base.Trans();
             try
             {
                 Question q = new Question() { Qs = new List<Question>() };
                 q.uno = UNo;
                 q.uip = UIP;
                 foreach (Question row in data.ToList())
                 {
                     // This equals "atype is not 0, or the question has items".
                     if ((row.atype == 0 && row.QIs.Count() > 0) || row.atype != 0)
                     {
                         base.Insert("cm.question.in", row);
                         if (row.qno > 0)
                         {
                             // The items insert only runs when items exist, and it must affect at
                             // least one row or the batch is undone.
                             if (row.QIs.Count() > 0 && base.Save("cm.questionitem.in", row) < 1)
                             {
                                 RollBack();
                                 return 0;
                             }
                             cnt++;
                         }
                     }
                     else
                     {
                         RollBack();
                         return 0;
                     }
                 }
                 Commit();
                 return cnt;
             }
             catch (Exception e)
             {
                 RollBack();
                 Logger.TryError(e.Message, e);
             }
             return 0;
         }
         /// <summary>
         /// Inserts a new question with its items, or updates an existing one. An existing question
         /// has its old items updated and its new items inserted, and it succeeds only when the
         /// affected rows match the item count.
         /// </summary>
         public long SaveQuestion(Question q, int multicode)
         {
             Question Q = new Model.Question();
             // For an existing question, new items (qino below 1) are copied into Q with the
             // question's qno before the transaction opens, so one Save can insert them all later.
             if (q.qno > 0)
             {
                 Q.qno = q.qno;
                 Q.uno = q.uno;
                 Q.uip = q.uip;
                 Q.QIs = new List<QuestionItem>();
                 foreach (QuestionItem row in q.QIs.Where(w => w.qino < 1).ToList())
                 {
                     Q.QIs.Add(new QuestionItem() { qno = q.qno, fgno = row.fgno, isright = row.isright, qitext = row.qitext });
                 }
             }
             base.Trans();
             try
             {
                 if (q.qno < 1)
                 {
                     base.Insert("cm.question.in", q);
                     // A new question with items needs the item insert to return exactly QIs.Count
                     // rows: four items and a result of 3 roll back. When there are no items, or
                     // Insert left qno below 1, it commits and returns q.qno as it stands.
                     if (q.qno > 0 && q.QIs.Count() > 0)
                     {
                         if (base.Save("cm.questionitem.in", q) != q.QIs.Count())
                         {
                             RollBack();
                             return 0;
                         }
                         else
                         {
                             base.Commit();
                             return q.qno;
                         }
                     }
                     else
                     {
                         base.Commit();
                         return q.qno;
                     }
                 }
                 else
                 {
                     // A usage count above 0 switches the update statement name to
                     // "cm.question.uptop"; otherwise "cm.question.up" is used. First() reads the
                     // single count row.
                     bool isused = base.Get<int>("cm.questionusings", q.qno).First() > 0;
                     if (base.Save("cm.question.up" + (isused ? "top" : ""), q) > 0)
                     {
                         int l = 0;
                         // Existing items are updated one at a time, stamped with the question's
                         // user fields, and their affected rows are summed in l. For example, 3
                         // updated plus 2 inserted gives l = 5 for 5 items.
                         foreach (QuestionItem row in q.QIs.Where(w => w.qino > 0).ToList())
                         {
                             row.uno = q.uno;
                             row.uip = q.uip;
                             l += base.Save("cm.questionitem.up", row);
                         }
                         if (Q.QIs != null && Q.QIs.Count() > 0)
                         {
                             l += base.Save("cm.questionitem.in", Q);
                         }
                         // Success needs updated plus inserted rows to equal the total item count.
                         // Any shortfall rolls back and returns 0; success returns qno.
                         if (l == q.QIs.Count())
                         {
                             base.Commit();
                             return q.qno;
                         }
                     }
                 }
                 // Reached when the question update touched no rows or the item total fell short.
                 RollBack();
             }
             catch (Exception e)
             {
                 RollBack();
                 Logger.TryError(e.Message, e);
             }
             return 0;
         }


         /// <summary>
         /// 일정 복사
         /// </summary>
         /// <param name="cmno"></param>
         /// <param name="uno"></param>
         /// <param name="uip"></param>
         /// <param name="datas"></param>
         /// <param name="ismaster"></param>
         /// <param name="tmno"></param>
         /// <param name="cname"></param>
         /// <returns></returns>
         public int CMCopy(int cmno, int uno, string uip, List<Data> datas, int ismaster, int? tmno, string cname)
         {
             // Copies course cmno into a new course and copies its exams. File-group numbers are
             // then re-pointed from datas, all in one transaction, and the new cmno is returned.
             base.Trans();
             try
             {
                 CM p = new CM() { orgcmno = cmno };
                 p.uno = uno;
                 p.uip = uip;
                 p.tmno = tmno;
                 p.cname = cname;
                 p.ismaster = ismaster;
                 // The Insert is expected to set p.cmno. The following Save and every later
                 // statement use that new number, so the order cannot change.
                 base.Insert("cm.cmcopy0", p);
                 base.Save("cm.cmcopy", p);
                 // Rows with dtype 0 carry an original exam number in intval, and each is copied
                 // into the new course the same two-step way.
                 foreach (Data r in datas.Where(w => w.dtype == 0))
                 {
                     CMEX q = new CMEX() { orgexno = r.intval, cmno = p.cmno };
                     q.uno = uno;
                     q.uip = uip;
                     base.Insert("cm.cmcopy.ex0", q);
                     base.Save("cm.cmcopy.ex", q);
                 }
                 // dtype 1 maps intval as the original sd number, dtype 2 uses longval4 as the
                 // original inning number, and dtype 3 sets the course's own fgnocm. In each case
                 // longval3 is the new file group, and rows where it is 0 or less are skipped.
                 foreach (Data r in datas.Where(w => w.dtype == 1 && w.longval3 > 0))
                 {
                     base.Save("cm.cmsd.fgnoup", new Hashtable() { { "cmno", p.cmno }, { "orgsdno", r.intval }, { "fgno", r.longval3 } });
                 }
                 foreach (Data r in datas.Where(w => w.dtype == 2 && w.longval3 > 0))
                 {
                     base.Save("cm.cminning.fgnoup", new Hashtable() { { "cmno", p.cmno }, { "orgcmino", r.longval4 }, { "fgno", r.longval3 } });
                 }
                 foreach (Data r in datas.Where(w => w.dtype == 3 && w.longval3 > 0))
                 {
                     base.Save("cm.cm.fgnocmup", new Hashtable() { { "cmno", p.cmno }, { "fgnocm", r.longval3 } });
                 }
                 base.Commit();
                 return p.cmno;
             }
             catch(Exception e)
             {
                 // After the rollback, the message and stack trace go to sys.error. If that write
                 // throws too, the logger gets the first message with the second exception.
                 RollBack();
                 try
                 {
                     base.Save("sys.error", new Hashtable() { { "err", e.Message + e.StackTrace }, { "userno", uno } });
                 }
                 catch(Exception e2)
                 {
                     Logger.TryError(e.Message, e2);
                 }
             }
             return 0;
         }
         /// <summary>
         /// Inserts each content and its pages, counting successes. Any content without a ctno, or
         /// whose page insert affects no rows, undoes the whole batch. An empty list commits
         /// nothing and returns 0, the same value as failure.
         /// </summary>
         public int SaveContentsBatch(IList<CT> data)
         {
             int cnt = 0;
             base.Trans();
             try
             {
                 foreach (CT row in data)
                 {
                     base.Insert("cm.ct.in", row);
                     if (row.ctno > 0)
                     {
                         if (base.Save("cm.ctpage.in", row) < 1)
                         {
                             RollBack();
                             return 0;
                         }
                         cnt++;
                     }
                     else
                     {
                         RollBack();
                         return 0;
                     }
                 }
                 Commit();
                 return cnt;
             }
             catch (Exception e)
             {
                 RollBack();
                 Logger.TryError(e.Message, e);
             }
             return 0;
         }
        /// <summary>
        /// This uses its own connection, so the page-log insert is not part of any transaction
        /// opened by Trans on this object. It returns the affected rows, or 0 after printing the
        /// message to the console.
        /// </summary>
        public async Task<int> Log(PageLog log)
        {
            int rt = 0;
            using (MySqlConnection conn = new MySqlConnection(DaoFactory.Instance.DataSource.ConnectionString))
            {
                try
                {
                    await conn.OpenAsync();
                    // @uno fills userno, cno and uno alike.
                    using (MySqlCommand command = new MySqlCommand("insert into pagelog(logsite, userno, menuno, pno, loginfo, cdt, cno, udt, uno, uip) values (@logsite, @uno, @menuno, @pno, @loginfo, now(), @uno, now(), @uno, @uip)", conn))
                    {
                        command.Parameters.AddWithValue("@logsite", log.logsite);
                        command.Parameters.AddWithValue("@uno", log.uno);
                        // Null menuno and pno become DBNull, and a null loginfo is stored as an
                        // empty string.
                        command.Parameters.AddWithValue("@menuno", log.menuno == null ? (object)DBNull.Value : log.menuno);
                        command.Parameters.AddWithValue("@pno", log.pno == null ? (object)DBNull.Value : log.pno);
                        command.Parameters.AddWithValue("@loginfo", log.loginfo ?? "");
                        command.Parameters.AddWithValue("@uip", log.uip);
                        rt = await command.ExecuteNonQueryAsync();
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.Message);
                }
            }
            return rt;
        }
    


        /// <summary>
        /// 결제 저장
        /// </summary>
        /// <param name="p"></param>
        /// <returns></returns>
        public int SavePay(Pay p, bool inlect, bool inlectsedate = false)
        {
            // The pay header goes in first so its payno can be copied to every item. When inlect
            // is set, each item also gets a lecture row, and with inlectsedate the date save runs
            // once per item with the whole Pay.
            base.Trans();
            try
            {
               base.Insert("pay.pay.in", p);
               foreach (PayItem row in p.PIs)
               {
                   row.payno = p.payno;
                   base.Insert("pay.payitem.in", row);
                   if (inlect)
                   {
                       base.Insert("pay.lect.in", row);
                       if (inlectsedate)
                       {
                           base.Save("pay.lect.sedate.save", p);
                       }
                   }
               }
               base.Commit();
               return 1;
            }
            catch (Exception ex)
            {
                 RollBack();
                 Logger.TryError(ex.Message, ex);
            }
            return 0;
        }
        /// <summary>
        /// Parses datas, a list of ';' entries with ':' fields in the order noted below. It builds
        /// one payment per package-and-user or course-and-user group, with items and lecture rows,
        /// inside a single transaction.
        /// </summary>
        public int SavePayBatch(string datas, int uno, string uip)
        {
            List<PayItem> PIs = new List<Model.PayItem>();
            List<PayItem> PCs = new List<Model.PayItem>();
            string unos = "";
            foreach (string row in datas.Split(';'))
            {
                // ":40:7:1:30000" gives ptype 0, pcno null, itemno 40, userno 7, pptype 1, payamt
                // 30000 and zero cash/card. Fields 5 and 6 are only read when pptype is "5". A
                // non-empty first field sets ptype and ispc to 1.
                string[] item = row.Split(':');//pcno, itemno, userno, ptype, payamt, payamtcash, payamtcard
                // Each user number is appended with a leading comma, duplicates included.
                // Substring(1) later strips the first comma, so ",7,9" becomes "7,9".
                unos += "," + item[2];
                PayItem pi = new Model.PayItem()
                {
                    ptype = string.IsNullOrEmpty(item[0]) ? 0 : 1,
                    pcno = string.IsNullOrEmpty(item[0]) ? (int?)null : Convert.ToInt32(item[0]),
                    itemno = Convert.ToInt32(item[1]),
                    userno = Convert.ToInt32(item[2]),
                    pptype = Convert.ToInt32(item[3]),
                    status = 1,
                    ispc = string.IsNullOrEmpty(item[0]) ? 0 : 1,
                    pstatus = 1,
                    pcnt = 1,
                    payamt = Convert.ToInt32(item[4]),
                    payamtcash = item[3] == "5" ? Convert.ToInt32(item[5]) : 0,
                    payamtcard = item[3] == "5" ? Convert.ToInt32(item[6]) : 0,
                    uno = uno,
                    uip = uip,
                };
                if (pi.ptype == 0)
                {
                    PIs.Add(pi);
                }
                else
                {
                    PCs.Add(pi);
                }
            }
            // Sorting puts each group's rows next to each other, which the previous-row checks in
            // both loops rely on to handle each group once.
            PCs = PCs.OrderBy(o => o.pcno).ThenBy(t => t.userno).ToList();
            PIs = PIs.OrderBy(o => o.itemno).ThenBy(t => t.userno).ToList();
            List<CM> cmsp = new List<CM>();
            List<CM> cmsc = new List<CM>();
            if (PIs.Count() > 0)
            {
                // Course fees and users are read before Trans opens, so these lookups are not part
                // of the write transaction.
                cmsp = base.Get<CM>("cm.cms.forpay2", string.Join(",", PIs.Select(s => s.itemno).Distinct())).ToList();
            }
            if (PCs.Count() > 0)
            {
                cmsc = base.Get<CM>("cm.cms.forpaypc2", string.Join(",", PCs.Select(s => s.pcno.Value).Distinct())).ToList();
            }
            IList<Users> users = base.Get<Users>("users.byusernos", unos.Substring(1));
            base.Trans();
            try
            {
                #region 무과금저장
                int pcno = 0, userno = 0;
                foreach (PayItem pci in PCs)
                {
                    // pcno and userno start at 0, so the first row is always handled unless both
                    // of its values are 0.
                    if (pcno == pci.pcno.Value && userno == pci.userno.Value)
                    {
                        continue;
                    }
                    pcno = pci.pcno.Value;
                    userno = pci.userno.Value;
                    // First() throws when a user number has no user row; the catch then rolls back
                    // the entire batch.
                    Users user = users.Where(w => w.userno == userno).First();
                    Pay p = new Pay()
                    {
                        ptype = pci.pptype,
                        userno = pci.userno.Value,
                        pstatus = 1,
                        rstatus = 0,
                        refunding = 0,
                        orgamt = cmsc.Where(w => w.pcno == pcno).Sum(s => user.isjoin == 1 ? s.infee : s.outfee),
                        isinmoney = 1,
                        payamt = PCs.Where(w => w.pcno == pcno && w.userno == userno).Sum(s => s.payamt),
                        PIs = PCs.Where(w => w.pcno == pcno && w.userno == userno).ToList(),
                        uno = userno,
                        uip = uip
                    };
                    // The insert is expected to fill p.payno, which each item copies before its
                    // own inserts.
                    base.Insert("pay.pay.in", p);
                    foreach (PayItem row in p.PIs)
                    {
                        row.isjoin = user.isjoin;
                        row.payno = p.payno;
                        // Each item's original amount is the fee of the matching course within
                        // this package; no match throws and undoes everything.
                        row.orgamt = cmsc.Where(w => w.pcno == pcno && w.cmno == row.itemno).Select(s => user.isjoin == 1 ? s.infee : s.outfee).First();
                        base.Insert("pay.payitem.in", row);
                        base.Insert("pay.lect.in", row);
                    }
                }
                #endregion
                #region 일반
                int cmno = 0;
                userno = 0;
                // Sorted like PCs, so the previous-row check skips every repeat of a course and
                // user pair.
                foreach (PayItem pci in PIs)
                {
                    if (cmno == pci.itemno && userno == pci.userno.Value)
                    {
                        continue;
                    }
                    cmno = pci.itemno;
                    userno = pci.userno.Value;
                    Users user = users.Where(w => w.userno == userno).First();
                    Pay p = new Pay()
                    {
                        ptype = pci.pptype,
                        userno = pci.userno.Value,
                        pstatus = 1,
                        rstatus = 0,
                        refunding = 0,
                        orgamt = cmsp.Where(w => w.cmno == cmno).Sum(s => user.isjoin == 1 ? s.infee : s.outfee),
                        isinmoney = 1,
                        payamt = PIs.Where(w => w.itemno == cmno && w.userno == userno).First().payamt,
                        PIs = PIs.Where(w => w.itemno == cmno && w.userno == userno).ToList(),
                        uno = userno,
                        uip = uip
                    };
                    base.Insert("pay.pay.in", p);
                    foreach (PayItem row in p.PIs)
                    {
                        row.isjoin = user.isjoin;
                        row.payno = p.payno;
                        row.orgamt = cmsp.Where(w => w.cmno == row.itemno).Select(s => user.isjoin == 1 ? s.infee : s.outfee).First();
                        base.Insert("pay.payitem.in", row);
                        base.Insert("pay.lect.in", row);
                    }
                }
                #endregion
                base.Commit();
                return 1;
            }
            catch (Exception ex)
            {
                RollBack();
                Logger.TryError(ex.Message, ex);
            }
            return 0;
        }
        /// <summary>
        /// Records a gateway payment: the header insert must yield a payno and the item insert must
        /// affect exactly PIs.Count rows before anything commits.
        /// </summary>
        public long PayIn(Pay pay)
        {
            base.Trans();
            try
            {
                base.Insert("pay.pay.pgin", pay);
                if (pay.payno > 0)
                {
                    if (base.Save("pay.payitem.pgin", pay) == pay.PIs.Count())
                    {
                        // With isdvr 1, the delivery row is given the new payno and the payer's
                        // user fields before it is saved.
                        if (pay.isdvr == 1)
                        {
                            pay.PayDVR.payno = pay.payno;
                            pay.PayDVR.uno = pay.uno;
                            pay.PayDVR.uip = pay.uip;
                            base.Save("pay.paydvr.in", pay.PayDVR);
                        }
                        if (pay.ptype == 6) //자유결제
                        {
                            // For ptype 6, the free-payment statement runs with the new payno
                            // inside the same transaction.
                            base.Save("pay.freeok", pay.payno);
                        }
                        base.Commit();
                        return pay.payno;
                    }
                }
                base.RollBack();
            }
            catch (Exception e)
            {
                RollBack();
                Logger.TryError(e.Message, e);
                // This writes to sys.error after the rollback and the log call, outside the try. If
                // it throws, the exception propagates after the error is logged.
                base.Save("sys.error", new Hashtable() { { "err", e.StackTrace }, { "userno", pay.uno } });
            }
            return 0;
        }
    }
}
