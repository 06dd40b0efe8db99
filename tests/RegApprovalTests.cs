/*
 * End-to-end tests of the regularization approval screens. Each test signs in a fresh TestApp as a
 * recommender or an HOD, approves and rejects rows on the device, then checks both the list and
 * the stub store's records. RecRow and HodRow map a visible row back to its store record by the
 * employee name, and for the HOD also by the reason. Each test then opens the month view through
 * PickMonth and checks every day column against the store with AssertMonth. AssertMonth hands
 * LeaveApprovalTests.AssertMonth a regularization-specific cell function.
 */
using System;
using System.Linq;
using SmartMISApiStub;
using Xunit;

namespace SmartAndroidSln.Tests
{
    public class RegApprovalTests
    {
        const string RecList = "listview_RECListView", HodList = "frg_main_listview_hodapproval";
        /// <summary>
        /// Today's full month name, a hyphen and the four-digit year, matching the suffix of the
        /// month view's title; it is recomputed on each use.
        /// </summary>
        static string MonthTitle => DateTime.Today.ToString("MMMM-yyyy");

        /// <summary>Each day column: the types of that day's regularizations, rejected ones left out.</summary>
        static void AssertMonth(TestApp app, string list, string empid)
        {
            // Each day's cell is the distinct operation types of the employee's non-rejected
            // records covering that day, with both ends inclusive, joined by "/". Two OUTTIME
            // records on one day give "OUTTIME", and a day with none gives "".
            LeaveApprovalTests.AssertMonth(app, list, empid, (e, day) => string.Join("/", app.Store.Regularizations
                .Where(r => r.empid == e.empid && r.Status != "Rejected" && r.FromDate <= day && day <= r.ToDate).Select(r => r.OprType).Distinct()));
            // Every row of the month list must be tagged "REG".
            Assert.All(app.Column(list, "empType"), t => Assert.Equal("REG", t));
        }

        /// <summary>The regularization in this row of the recommender's list: each employee has one pending.</summary>
        static Regularization RecRow(TestApp app, int row) =>
            app.Store.Regularizations.Single(r => r.Status == "Pending" && app.Store.Emp(r.empid).Name == app.RowText(RecList, row, "TextviewEmpName"));

        /// <summary>
        /// rec1 starts with three pending rows. Approving one marks it Recommended and rejecting
        /// another stores the typed reason, leaving one row. The month view and the way back must
        /// both show that state.
        /// </summary>
        [Fact]
        public void RecommenderApprovesAndRejectsThenSeesTheMonth()
        {
            using var app = TestApp.SignedIn("rec1", "rec@123");
            var d = app.Device;
            d.Menu("Regularization Approval");
            Assert.Equal("Select to Approve/Reject Regularized items", app.Text("textViewREC_RegularizationApproval"));
            Assert.Equal(3, app.Rows(RecList));
            // The three rows must survive a rotation.
            d.Rotate();
            Assert.Equal(3, app.Rows(RecList));

            // The record is fetched before acting on it, so its status can be read from the same
            // object after its row has gone.
            var first = RecRow(app, 0);
            d.Item(RecList, 0);
            d.DialogButton("Approve");
            Assert.Equal(("Sanction Update", "Regularization Recommended Successfully"), app.Answer());
            Assert.Equal("Recommended", first.Status);
            Assert.Equal(2, app.Rows(RecList));

            var second = RecRow(app, 0);
            d.Item(RecList, 0);
            // Text typed in the dialog before Reject becomes the record's ActionReason.
            d.DialogType("Punched at the wrong gate");
            d.DialogButton("Reject");
            Assert.Equal(("Reject Update", "Regularization Rejected Successfully"), app.Answer());
            Assert.Equal(("Rejected", "Punched at the wrong gate"), (second.Status, second.ActionReason));
            Assert.Equal(1, app.Rows(RecList));
            // The one row left must not be the rejected record.
            Assert.NotEqual(second, RecRow(app, 0));

            d.Click("Go to Consolidated Regularization View");
            app.PickMonth(DateTime.Today);
            Assert.Equal("Consolidated Regularization View  : " + MonthTitle, app.Text("textViewREC_RegularizationApproval"));
            Assert.False(app.Shown(RecList));
            // The month view replaces the pending list and is checked for employee "102".
            AssertMonth(app, "lv_REC_EmployeesUnderHODConsolidatedvalues", "102");

            d.Click("Go to Regularization Approval/Rejection List");
            Assert.Equal("Select to Approve/Reject Regularized items", app.Text("textViewREC_RegularizationApproval"));
            // Coming back reloads the pending list, and the records acted on do not return.
            Assert.Equal(1, app.Rows(RecList));
            Assert.False(app.Shown("lv_REC_EmployeesUnderHODConsolidatedvalues"));
            // The device must have recorded no error during the whole run.
            Assert.Empty(d.Errors);
        }

        /// <summary>The regularization in this row of the HOD's list.</summary>
        static Regularization HodRow(TestApp app, int row) => app.Store.Regularizations.Single(r =>
            app.Store.Emp(r.empid).Name == app.RowText(HodList, row, "tvRegHodApprovalempName") && r.Reason == app.RowText(HodList, row, "tvRegHodApprovalReason"));

        /// <summary>
        /// hod1 acts per row through a button that opens an APPROVE / REJECT chooser. An HOD
        /// approval marks the record Sanctioned.
        /// </summary>
        [Fact]
        public void HodSanctionsAndRejectsPerRowThenSeesTheMonth()
        {
            using var app = TestApp.SignedIn("hod1", "hod@123");
            var d = app.Device;
            d.Menu("Regularization Approval");
            d.Click("frg_main_hod_btn_regularizationapproval");
            Assert.Equal("3 approvals pending !", app.Text("frg_main_hod_fragmenttitle"));
            Assert.Equal(3, app.Rows(HodList));

            var first = HodRow(app, 0);
            // Text is typed into row 1 before row 0 is approved. After the list reloads, the
            // record that moves into row 1 must show an empty box.
            d.RowType(HodList, 1, "edittextregReject", "Typed for the record in row 1");
            d.RowClick(HodList, 0, "buttonApproveReject");
            Assert.Equal("Select APPROVE / REJECT", d.TopDialog().TitleText);
            d.DialogButton("Approve");
            Assert.Equal("Regularization Sanctioned Successfully", app.Answer().message);
            Assert.Equal("Sanctioned", first.Status);
            Assert.Equal(2, app.Rows(HodList));
            Assert.Equal("", app.RowText(HodList, 1, "edittextregReject"));   // row 1 shows another record now

            var second = HodRow(app, 1);
            d.RowType(HodList, 1, "edittextregReject", "Not at the site that day");
            d.RowClick(HodList, 1, "buttonApproveReject");
            d.DialogButton("Reject");
            Assert.Equal("Regularization Rejected Successfully", app.Answer().message);
            Assert.Equal(("Rejected", "Not at the site that day"), (second.Status, second.ActionReason));
            Assert.Equal(1, app.Rows(HodList));
            Assert.NotEqual(second, HodRow(app, 0));

            // The consolidated view is checked for employee "101", and its approval button must
            // stay enabled.
            d.Click("frg_main_hod_btn_consolidatedview");
            app.PickMonth(DateTime.Today);
            Assert.Equal(" Regularization View  : " + MonthTitle, app.Text("frg_main_hod_fragmenttitle"));
            Assert.False(app.Shown(HodList));
            AssertMonth(app, "frg_main_listview_hodconsolidatedview", "101");
            Assert.True(d.Find("frg_main_hod_btn_regularizationapproval").Enabled);

            // Once the stub answers 503, asking for the pending list only changes the title, with
            // no error recorded.
            app.ServerUnavailable();
            d.Click("frg_main_hod_btn_regularizationapproval");
            Assert.Equal("No new Regularizations to be approved !!!", app.Text("frg_main_hod_fragmenttitle"));
            Assert.Empty(d.Errors);
        }
    }
}
