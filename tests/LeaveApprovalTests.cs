/*
 * Runs the two-stage leave approval through the app as the recommender rec1 (empid 102) and the
 * HOD hod1 (empid 101). A recommender's approval turns a Pending leave Recommended and passes it
 * to the HOD. The HOD's per-row Approve or Reject makes it Sanctioned or Rejected and stamps the
 * HOD's action date. Each action reloads the list it was taken from. AssertMonth and LeaveCell
 * rebuild from the store what the consolidated month view must show. Several tests edit app.Store
 * directly to set up the states the server then serves.
 */
using System;
using System.Linq;
using SmartMISApiStub;
using Xunit;

namespace SmartAndroidSln.Tests
{
    public class LeaveApprovalTests
    {
        const string RecList = "listviewApprovalList", HodList = "listviewHodApprovalLeaves";
        static string MonthTitle => DateTime.Today.ToString("MMMM-yyyy");

        /// <summary>A row per employee under empid, with cell(employee, day) in each day column of this month.</summary>
        internal static void AssertMonth(TestApp app, string list, string empid, Func<Employee, DateTime, string> cell)
        {
            // The walk starts at the 1st of the current month.
            var month = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1);
            // An employee is under empid when that id is their HOD or their recommender, and each
            // such employee must have exactly one row.
            var under = app.Store.Employees.Where(e => e.HodId == empid || e.RecommenderId == empid).ToList();
            // Names are compared after sorting, so rows may come in any order. Each row is then
            // matched to its employee by the employee code cell.
            Assert.Equal(under.Select(e => e.Name).OrderBy(n => n), app.Column(list, "textviewLeaveEmpName").OrderBy(n => n));
            for (int row = 0; row < under.Count; row++)
            {
                // Single fails if a row's code matches no employee under empid, or more than one.
                var e = under.Single(x => x.Empcode == app.RowText(list, row, "textviewLeaveEmpCode"));
                // The loop covers every day of the month and checks the columns textview01,
                // textview02 and so on. In a 30-day month, the 30th is textview30, and the loop
                // stops when AddDays reaches the next month.
                for (var d = month; d.Month == month.Month; d = d.AddDays(1))
                    Assert.Equal(cell(e, d), app.RowText(list, row, "textview" + d.Day.ToString("00")));
            }
        }

        // Each day column: the codes of that day's leaves, rejected ones left out.
        static string LeaveCell(TestApp app, Employee e, DateTime d) => string.Join("/", app.Store.Leaves
            .Where(l => l.empid == e.empid && l.Status != "Rejected" && l.FromDate <= d && d <= l.ToDate).Select(l => l.LeaveCode).Distinct());

        [Fact]
        public void RecommendedLeaveLeavesThePendingListAndReachesTheHod()
        {
            using var app = TestApp.SignedIn("rec1", "rec@123");
            var d = app.Device;
            d.Menu("Leave Approval");
            Assert.Equal("Select to Approve/Reject Leave", app.Text("textviewRECabsreport"));
            // The seed gives rec1 three pending leaves, and the count must survive a rotation.
            Assert.Equal(3, app.Rows(RecList));
            d.Rotate();
            Assert.Equal(3, app.Rows(RecList));
            string name = app.RowText(RecList, 0, "TextviewEmpName");
            // The leave is found through the employee's name, so the seed must have exactly one
            // Pending leave for the employee shown in row 0.
            var leave = app.Store.Leaves.Single(l => l.Status == "Pending" && app.Store.Emp(l.empid).Name == name);

            d.Item(RecList, 0);
            Assert.Equal("Confirm Leave Approval", d.TopDialog().TitleText);
            d.DialogButton("Approve");
            // The answer's title and message are checked together, and approving stamps
            // ActionDate_Rec with today's date.
            Assert.Equal(("Sanction Update", "Leave Recommended Successfully"), app.Answer());
            Assert.Equal(("Recommended", DateTime.Today), (leave.Status, leave.ActionDate_Rec));
            Assert.Equal(2, app.Rows(RecList));
            Assert.DoesNotContain(name, app.Column(RecList, "TextviewEmpName"));

            app.SwitchUser("hod1", "hod@123");
            d.Menu("Leave Approval");
            d.Click("buttonApproveleave");
            // The HOD's list shows the empid in its code column, so the empid and the reason
            // together identify the recommended leave.
            Assert.Contains(leave.empid + " " + leave.Reason, app.Column(HodList, "TextviewLeaveEmpCode").Zip(app.Column(HodList, "TextviewLeaveReason"), (a, b) => a + " " + b));
            Assert.Empty(d.Errors);
        }

        [Fact]
        public void RecommenderSeesTheMonthsConsolidatedLeavesAndGoesBack()
        {
            using var app = TestApp.SignedIn("rec1", "rec@123");
            var d = app.Device;
            d.Menu("Leave Approval");
            d.Click("View Consolidated Leaves");
            // The last entry of the year selector must be the current year.
            Assert.Equal(DateTime.Today.Year.ToString(), app.Column("lvFragmenthYearSelection", "textviewsecltor").Last());
            app.PickMonth(DateTime.Today);

            Assert.Null(d.TopDialog());
            Assert.Equal("Consolidated Leaves for : " + MonthTitle, app.Text("textviewRECabsreport"));
            Assert.False(app.Shown(RecList));
            // Each cell joins the distinct codes of that day's non-rejected leaves with a slash.
            // For example, two overlapping leaves with codes A and B show "A/B".
            AssertMonth(app, "listviewRECConsolidatedLeaveView", "102", (e, day) => LeaveCell(app, e, day));

            d.Click("View Leave Approval List");
            Assert.Equal("Select to Approve/Reject Leave", app.Text("textviewRECabsreport"));
            Assert.Equal(3, app.Rows(RecList));
            Assert.False(app.Shown("listviewRECConsolidatedLeaveView"));
            Assert.Empty(d.Errors);
        }

        /// <summary>The leave in this row of the HOD's list (it shows the empid in the code column).</summary>
        static LeaveEntry HodRow(TestApp app, int row) => app.Store.Leaves.Single(l =>
            l.empid == app.RowText(HodList, row, "TextviewLeaveEmpCode") && l.Reason == app.RowText(HodList, row, "TextviewLeaveReason"));

        [Fact]
        public void HodSanctionsAndRejectsPerRowThenSeesTheMonth()
        {
            using var app = TestApp.SignedIn("hod1", "hod@123");
            var d = app.Device;
            d.Menu("Leave Approval");
            d.Click("buttonApproveleave");
            // The header states the count of leaves waiting for the HOD, which is 4 in the seed.
            Assert.Equal("4 leaves to be approved !", app.Text("textviewHeader"));
            Assert.Equal(4, app.Rows(HodList));

            var first = HodRow(app, 0);
            // A reason is typed into row 1 and then row 0 is approved. This checks that the reload
            // clears the typed text instead of leaving it on whichever leave moves into row 1.
            d.RowType(HodList, 1, "meditTextRejReason", "Typed for the leave in row 1");
            d.RowClick(HodList, 0, "buttonLeaveApproveReject");
            Assert.Equal("Select APPROVE / REJECT", d.TopDialog().TitleText);
            d.DialogButton("Approve");
            Assert.Equal("Leave Sanctioned Successfully", app.Answer().message);
            Assert.Equal(("Sanctioned", DateTime.Today), (first.Status, first.ActionDate_HOD));
            Assert.Equal(3, app.Rows(HodList));
            Assert.Equal("", app.RowText(HodList, 1, "meditTextRejReason"));   // row 1 shows another leave now

            var second = HodRow(app, 1);
            d.RowType(HodList, 1, "meditTextRejReason", "No cover that week");
            d.RowClick(HodList, 1, "buttonLeaveApproveReject");
            d.DialogButton("Reject");
            Assert.Equal("Leave Rejected Successfully", app.Answer().message);
            // Rejecting stores the text typed in that row as the leave's ActionReason.
            Assert.Equal(("Rejected", "No cover that week"), (second.Status, second.ActionReason));
            Assert.Equal(2, app.Rows(HodList));
            // Neither the sanctioned nor the rejected leave may remain among the two rows left.
            Assert.DoesNotContain(Enumerable.Range(0, 2).Select(i => HodRow(app, i)), l => l == first || l == second);
            Assert.All(app.Column(HodList, "meditTextRejReason"), Assert.Empty);

            d.Click("buttonConsolidatedLeaveView");
            app.PickMonth(DateTime.Today);
            Assert.Equal("Consolidated Leaves for : " + MonthTitle, app.Text("textviewHeader"));
            Assert.False(app.Shown(HodList));
            AssertMonth(app, "listviewHodConsolidatedLeaveView", "101", (e, day) => LeaveCell(app, e, day));
            // The approve button stays enabled in the month view, so the HOD can return to the
            // list.
            Assert.True(d.Find("buttonApproveleave").Enabled);
            Assert.Empty(d.Errors);
        }

        [Fact]
        public void RejectWithoutAReasonIsRefusedOnEveryApprovalScreen()
        {
            using var app = TestApp.SignedIn("rec1", "rec@123");
            var d = app.Device;
            // Concatenating every leave's and every regularization's status and reason lets the
            // final check prove that no rejection changed anything.
            string Snapshot() => string.Join(",", app.Store.Leaves.Select(l => l.Status + l.ActionReason).Concat(app.Store.Regularizations.Select(r => r.Status + r.ActionReason)));
            string before = Snapshot();
            // On the recommender's two screens, tapping an item opens the dialog, and Reject with
            // no reason entered must be refused.
            foreach (var (menu, list) in new[] { ("Leave Approval", RecList), ("Regularization Approval", "listview_RECListView") })
            {
                d.Menu(menu);
                d.Item(list, 0);
                d.DialogButton("Reject");
                Assert.Equal(("Reason Required", "Please enter reason for Rejection"), app.Answer());
                // The refused reject leaves the list at its three rows.
                Assert.Equal(3, app.Rows(list));
            }

            app.SwitchUser("hod1", "hod@123");
            // Each tuple holds a HOD screen's menu entry, its load button, list, row button, and
            // the name and date columns used to build the expected message.
            foreach (var (menu, load, list, button, name, date) in new[] {
                ("Leave Approval", "buttonApproveleave", HodList, "buttonLeaveApproveReject", "TextviewLeaveEmpName", "TextviewLeaveAppliedDate"),
                ("Regularization Approval", "frg_main_hod_btn_regularizationapproval", "frg_main_listview_hodapproval", "buttonApproveReject", "tvRegHodApprovalempName", "tvRegHodApprovalAppliedFor") })
            {
                d.Menu(menu);
                d.Click(load);
                int rows = app.Rows(list);
                // The expected message reads "Employee : <name>, for Date :<date>" taken from row
                // 0's own cells.
                string row = "Employee : " + app.RowText(list, 0, name) + ", for Date :" + app.RowText(list, 0, date);
                d.RowClick(list, 0, button);
                d.DialogButton("Reject");
                Assert.Equal(("Fill Rejection Reason for ", row), app.Answer());
                Assert.Equal(rows, app.Rows(list));
            }
            Assert.Equal(before, Snapshot());
            Assert.Empty(d.Errors);
        }

        [Fact]
        public void NothingPendingIsSaidOnBothLeaveScreens()
        {
            using var app = TestApp.SignedIn("rec1", "rec@123");
            var d = app.Device;
            // One Pending leave is kept aside so it can be added back later.
            var pending = app.Store.Leaves.First(l => l.Status == "Pending");
            // Removing every Pending and Recommended leave empties both the recommender's list and
            // the HOD's list.
            app.Store.Leaves.RemoveAll(l => l.Status == "Pending" || l.Status == "Recommended");
            d.Menu("Leave Approval");
            Assert.Equal("No items left to Approve", app.Text("textviewRECabsreport"));
            Assert.False(app.Shown(RecList));

            // A leave that comes in later is listed on the way back from the month view; once it
            // is recommended, nothing is left again.
            app.Store.Leaves.Add(pending);
            d.Click("View Consolidated Leaves");
            app.PickMonth(DateTime.Today);
            // Returning from the month view reloads the list, which now shows the leave that was
            // added back.
            d.Click("View Leave Approval List");
            Assert.Equal("Select to Approve/Reject Leave", app.Text("textviewRECabsreport"));
            d.Item(RecList, 0);
            d.DialogButton("Approve");
            // The answer dialog is dismissed without checking it; recommending the only leave
            // empties the list again.
            app.Answer();
            Assert.Equal("No items left to Approve", app.Text("textviewRECabsreport"));
            Assert.False(app.Shown(RecList));
            // The now Recommended leave is removed, so the HOD also has nothing to approve.
            app.Store.Leaves.Remove(pending);

            app.SwitchUser("hod1", "hod@123");
            d.Menu("Leave Approval");
            d.Click("buttonApproveleave");
            Assert.Equal("No leaves to be approved !!!", app.Text("textviewHeader"));
            Assert.False(app.Shown(HodList));
            Assert.Null(d.TopDialog());
            Assert.Empty(d.Errors);
        }
    }
}
