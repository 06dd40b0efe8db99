/*
 * Checks the dashboard's panels against counts recomputed from the stub's store, and checks that
 * screens cope with an admin user and with a server that is down. The theory runs once per user
 * and checks again after a rotation. Holidays count from today to the end of the year, and the
 * time card count asks ApiHandlers.TimecardDay for each day of the month so far. The other tests
 * check the admin's menu and panels, and that each screen opens empty, with no dialog or error,
 * when the server is unavailable.
 */
using System;
using System.Linq;
using SmartMISApiStub;
using Xunit;

namespace SmartAndroidSln.Tests
{
    public class DashboardTests
    {
        // Pending leave / regularization counts as the seed has them; null: the server sends "-1", the panel is hidden.
        [Theory]
        [InlineData("emp1", "emp@123", "103", null, null)]
        [InlineData("hod1", "hod@123", "101", "4", "3")]
        public void PanelsShowTheServersCountsAndHideTheOnesNotCounted(string user, string password, string empid, string leaves, string regs)
        {
            using var app = TestApp.SignedIn(user, password);
            var d = app.Device;
            var today = DateTime.Today;
            // An ApiHandlers built on the same store yields the same per-day timecard status that
            // the server sends.
            var server = new ApiHandlers(app.Store);

            // Shown as loaded, and again after a rotation.
            for (int turn = 0; turn < 2; turn++, d.Rotate())
            {
                Assert.Equal(app.Store.Holidays.Count(h => h.Date >= today && h.Date.Year == today.Year).ToString(), app.Text("fagmet_dashboard_info_HL_count"));
                Assert.Equal("Upcoming Holidays", app.Text("fagmet_dashboard_info_HL_Description"));
                // i + 1 - today.Day walks from the 1st of the month to today. On the 10th, for
                // example, i runs from 0 to 9 and the dates are the 1st to the 10th. Only days
                // with status "P" count.
                Assert.Equal(Enumerable.Range(0, today.Day).Count(i => server.TimecardDay(app.Store.Emp(empid), today.AddDays(i + 1 - today.Day)).Status == "P").ToString(),
                    app.Text("fagmet_dashboard_info_TC_count"));
                // A hidden panel yields null, so a null in InlineData means the panel must be
                // hidden. For emp1 both panels are hidden.
                Assert.Equal(leaves, app.Shown("fagmet_dashboard_LL_PL_layout") ? app.Text("fagmet_dashboard_info_PL_count") : null);
                Assert.Equal(regs, app.Shown("fagmet_dashboard_LL_Reg_layout") ? app.Text("fagmet_dashboard_info_Reg_count") : null);
            }
            Assert.Null(d.TopDialog());
            Assert.Empty(d.Errors);
        }

        [Fact]
        public void AdminGetsNoPanelsNoRegularizedListAndNoApprovalMenu()
        {
            using var app = TestApp.SignedIn("admin", "admin@123");
            var d = app.Device;
            Assert.IsType<Activities.DashboardActivity>(d.CurrentActivity);
            // Passing app.Shown as the predicate asserts that none of the four dashboard layouts
            // is shown for the admin.
            Assert.DoesNotContain(new[] { "fagmet_dashboard_ll_HolidatList_layout", "fagmet_dashboard_LL_TC_layout", "fagmet_dashboard_LL_PL_layout", "fagmet_dashboard_LL_Reg_layout" }, app.Shown);
            // The admin's menu has exactly these three entries in this order, with neither
            // approval screen.
            Assert.Equal(new[] { "Time Card", "Regularization", "Applied Leaves" }, d.MenuItems());

            d.Menu("Regularization");
            Assert.True(app.Shown("btnRegularize"));
            Assert.False(app.Shown("btnViewRegularizedDays"));
            Assert.Null(d.TopDialog());
            Assert.Empty(d.Errors);
        }

        [Fact]
        public void WithTheServerDownEachScreenOpensEmptyWithoutCrashing()
        {
            using var app = TestApp.SignedIn("rec1", "rec@123");
            var d = app.Device;
            // The server goes down only after sign-in, so each screen's own load is the call that
            // fails.
            app.ServerUnavailable();

            d.Menu("Time Card");
            Assert.Equal(0, app.Rows("lvTimeCardView"));

            d.Menu("Regularization");
            Assert.False(app.Shown("btnViewRegularizedDays"));

            d.Menu("Leave Approval");
            Assert.Equal("No items left to Approve", app.Text("textviewRECabsreport"));
            Assert.False(app.Shown("listviewApprovalList"));

            d.Menu("Regularization Approval");
            Assert.Equal("No more regularized items to Approve", app.Text("textViewREC_RegularizationApproval"));
            Assert.Null(d.TopDialog());
            Assert.Empty(d.Errors);
        }
    }
}
