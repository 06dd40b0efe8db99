/*
 * Tests of the time card screens. Each row is compared with what the stub's
 * ApiHandlers.TimecardDay computes from the same store. The first test covers an employee's own
 * card, before and after a rotation. The second covers a recommender filtering their employees,
 * picking one and seeing that employee's card.
 */
using System;
using System.Linq;
using SmartMISApiStub;
using Xunit;

namespace SmartAndroidSln.Tests
{
    public class TimecardTests
    {
        /// <summary>
        /// The eight row fields, in the order they are compared with the server's day values.
        /// </summary>
        static readonly string[] Columns = { "tv_timecard_date_value", "tv_timecard_shift_value", "tv_timecard_intime_value", "tv_timecard_outtime_value",
            "tv_timecard_late_value", "tv_timecard_early_value", "tv_timecard_workhours_value", "tv_timecard_status_value" };

        /// <summary>A row per day from the 1st to today, each as the server computes it from empid's punches.</summary>
        static void AssertTimecardOf(TestApp app, string empid)
        {
            var first = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1);
            var server = new ApiHandlers(app.Store);
            // There is one row per day from the 1st through today, so on the 1st of a month there
            // is exactly one row.
            Assert.Equal(DateTime.Today.Day, app.Rows("lvTimeCardView"));
            for (int i = 0; i < DateTime.Today.Day; i++)
            {
                var day = server.TimecardDay(app.Store.Emp(empid), first.AddDays(i));
                // The date is formatted as dd-MMM-yyyy, and the other fields are compared as the
                // server returns them.
                Assert.Equal(new[] { first.AddDays(i).ToString("dd-MMM-yyyy"), day.Shiftcode, day.Intime, day.Outtime, day.Late, day.Early, day.WorkHrs, day.Status },
                    Columns.Select(c => app.RowText("lvTimeCardView", i, c)));
            }
        }

        [Fact]
        public void MyTimeCardHasADayARowFromTheFirstToToday()
        {
            using var app = TestApp.SignedIn("emp1", "emp@123");
            var d = app.Device;
            d.Menu("Time Card");
            AssertTimecardOf(app, "103");
            d.Rotate();
            AssertTimecardOf(app, "103");
            // The employee-name label stays empty on one's own card.
            Assert.Equal("", app.Text("textViewsubempname"));
            Assert.Null(d.TopDialog());
            Assert.Empty(d.Errors);
        }

        [Fact]
        public void PickedEmployeesTimeCardShowsTheirNameAndPunches()
        {
            using var app = TestApp.SignedIn("rec1", "rec@123");
            var d = app.Device;
            d.Menu("Employee Time Card");
            Assert.Equal(new[] { "Anil Kumar (E103)", "Bina Shah (E104)", "Chetan Rao (E105)" }, app.Column("lvEmployeeDetailTimeCard", "TextviewEmplname"));

            // The lookup matches case-insensitively: "SHAH" leaves only "Bina Shah (E104)".
            d.Type("txtTimeCardEmpNameLookup", "SHAH");
            Assert.Equal(new[] { "Bina Shah (E104)" }, app.Column("lvEmployeeDetailTimeCard", "TextviewEmplname"));
            d.Item("lvEmployeeDetailTimeCard", 0);

            Assert.Null(d.TopDialog());
            Assert.Equal("Bina Shah (E104)", app.Text("textViewsubempname"));
            AssertTimecardOf(app, "104");
            Assert.Empty(d.Errors);
        }
    }
}
