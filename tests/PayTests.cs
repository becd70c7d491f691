/*
 * Drives CommonDao's payment calls and checks the pay, payitem, lect, paydvr, syserror and pagelog
 * rows through Db. Amount expectations follow the seeded course fees, and a failing call is
 * checked both by its 0 result and by rows being absent.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using GARVEDOR.Model;
using Xunit;

namespace GARVEDOR.Dao.Tests
{
    public class PayTests
    {
        private readonly CommonDao dao = new CommonDao();

        [Fact]
        public void SavePayStoresItemsAndLecturesWithTheirDates()
        {
            // The course dates are what SavePay copies into the lect row, as the last assertion
            // shows.
            long cmno = Db.Exec("insert into cm (cname, sdate, edate) values ('c', '2026-03-02', '2026-06-30')");
            PayItem item = new PayItem { itemno = (int)cmno, userno = 5, payamt = 100, uno = 5, uip = "::1" };
            Pay p = new Pay { ptype = 1, userno = 5, payamt = 100, uno = 5, uip = "::1", PIs = new List<PayItem> { item } };

            // SavePay returns 1 and writes the new number into p.payno, which the queries below
            // use.
            Assert.Equal(1, dao.SavePay(p, true, true));
            Assert.Equal(new[] { "5:100" }, Db.Rows("select userno, payamt from pay where payno = @0", p.payno));
            Assert.Equal(new[] { cmno + ":100" }, Db.Rows("select itemno, payamt from payitem where payno = @0", p.payno));
            Assert.Equal(new[] { cmno + ":5:2026-03-02/2026-06-30" }, Db.Rows("select cmno, userno, concat(sdate, '/', edate) from lect where payno = @0", p.payno));
        }

        [Fact]
        public void SavePayBatchStoresOnePayPerCourseOrPackageAndUser()
        {
            long member = Db.Exec("insert into users (isjoin) values (1)");
            long other = Db.Exec("insert into users (isjoin) values (0)");
            long c1 = Db.Exec("insert into cm (cname, infee, outfee) values ('c1', 100, 200)");
            long c2 = Db.Exec("insert into cm (cname, infee, outfee) values ('c2', 10, 20)");
            long c3 = Db.Exec("insert into cm (cname, infee, outfee) values ('c3', 30, 40)");
            long pcno = c2; // a package number no other test uses
            Db.Exec("insert into pccm (pcno, cmno) values (@0, @1), (@0, @2)", pcno, c2, c3);
            // Each ';' entry reads pcno:cmno:userno:ptype:payamt, with an empty pcno for a single
            // course; the last entry repeats the first.
            string datas = $":{c1}:{member}:1:90;:{c1}:{other}:2:180;{pcno}:{c2}:{member}:3:5;{pcno}:{c3}:{member}:3:25;:{c1}:{member}:1:90";

            Assert.Equal(1, dao.SavePayBatch(datas, 7, "::1"));
            string pays = "select p.ptype, p.orgamt, p.payamt, count(l.lno) from pay p join lect l on l.payno = p.payno where p.userno = @0 group by p.payno order by p.payno";
            // member gets two pays: the package at ptype 3 with orgamt 40 from infees 10+30 and
            // payamt 5+25, and c1 at ptype 1 with two lect rows but orgamt 100 and payamt 90.
            Assert.Equal(new[] { "3:40:30:2", "1:100:90:2" }, Db.Rows(pays, member));
            // other has isjoin 0, so its orgamt is c1's outfee 200 rather than the infee 100.
            Assert.Equal(new[] { "2:200:180:1" }, Db.Rows(pays, other));
            // Each member item records its course's infee as orgamt, and only the package items
            // carry pcno.
            Assert.Equal(new[] { $"{c2}:{pcno}:10:1", $"{c3}:{pcno}:30:1", $"{c1}::100:1", $"{c1}::100:1" },
                Db.Rows("select itemno, pcno, orgamt, isjoin from payitem where userno = @0 order by pino", member));

            long unpaid = Db.Exec("insert into users (isjoin) values (1)");
            // The line for userno int.MaxValue makes the batch return 0, and unpaid's valid line
            // is not stored either.
            Assert.Equal(0, dao.SavePayBatch($":{c1}:{unpaid}:1:90;:{c1}:{int.MaxValue}:1:90", 7, "::1"));
            Assert.Empty(Db.Rows("select payno from pay where userno = @0", unpaid));
        }

        [Fact]
        public void PayInStoresAFreePaymentWithItsDeliveryRowAndMarksItPaid()
        {
            // ptype 6 with payamt left at 0 is the free payment; isdvr 1 with PayDVR set asks for
            // a delivery row.
            Pay p = new Pay
            {
                ptype = 6, userno = 5, isdvr = 1, uno = 5, uip = "::1", PayDVR = new PayDVR { addr = "Seoul" },
                PIs = new List<PayItem> { new PayItem { itemno = 1, userno = 5 }, new PayItem { itemno = 2, userno = 5 } }
            };

            long payno = dao.PayIn(p);
            Assert.Equal(p.payno, payno);
            // pstatus reads 1 though the model left it at 0.
            Assert.Equal(new[] { "1" }, Db.Rows("select pstatus from pay where payno = @0", payno));
            Assert.Equal(new[] { "1", "2" }, Db.Rows("select itemno from payitem where payno = @0 order by pino", payno));
            // paydvr's uno reads 5 although PayDVR.uno was left at 0.
            Assert.Equal(new[] { "Seoul:5" }, Db.Rows("select addr, uno from paydvr where payno = @0", payno));
        }

        [Fact]
        public void PayInWhoseItemsCannotBeStoredLeavesNoPayAndStoresTheError()
        {
            long uno = Db.Unique();
            // Its one item has no userno; uno is unique so the error row can be found by it.
            Pay p = new Pay { ptype = 1, userno = 5, uno = uno, uip = "::1", PIs = new List<PayItem> { new PayItem { itemno = 1 } } };

            Assert.Equal(0, dao.PayIn(p));
            Assert.Empty(Db.Rows("select payno from pay where uno = @0", uno));
            // The syserror row is stored with userno equal to the pay's uno.
            Assert.Single(Db.Rows("select errno from syserror where userno = @0", uno));
        }

        [Fact]
        public async Task LogStoresAPageLogRow()
        {
            long uno = Db.Unique();
            PageLog log = new PageLog { logsite = "web", uno = uno, menuno = 3, pno = 4, uip = "::1" };

            Assert.Equal(1, await dao.Log(log));
            // The row holds uno in both userno and cno, and loginfo, left unset, reads as empty.
            Assert.Equal(new[] { $"web:3:4:{uno}:{uno}:" }, Db.Rows("select logsite, menuno, pno, userno, cno, loginfo from pagelog where uno = @0", uno));
        }
    }
}
