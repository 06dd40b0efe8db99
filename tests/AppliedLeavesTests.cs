/*
 * Drives the Applied Leaves screen as emp1, whose empid is 103, and checks each row's button
 * against the stub's store. Press reads the caption of the row's button, clicks it, accepts the
 * Confirmation dialog and returns the message of the answer that follows. RowOf finds a row by its
 * status text again on every call, because each action reloads the list and rows shift or
 * disappear. The first test pulls back, asks for cancellation and deletes, checking the store and
 * the list after each step. The second test changes the store under an already shown list and
 * checks what the next reload shows.
 */
using System;
using System.Linq;
using Xunit;

namespace SmartAndroidSln.Tests
{
    public class AppliedLeavesTests
    {
        const string List = "lvfragemployeEappliedleave";

        /// <summary>
        /// Array.IndexOf gives the first row whose status cell matches, or -1 when none does, so a
        /// missing status makes the row lookups that follow fail.
        /// </summary>
        static int RowOf(TestApp app, string status) => Array.IndexOf(app.Column(List, "TextviewLeaveStatus"), status);

        /// <summary>Presses the button of the row with this status, confirms, and returns the result message.</summary>
        static string Press(TestApp app, string status, string button)
        {
            // The same buttonPullback view reads PullBack, Leave Cancellation Request or Delete
            // depending on the row's status, so checking the caption first ties each status to the
            // action the test expects.
            Assert.Equal(button, app.RowText(List, RowOf(app, status), "buttonPullback"));
            app.Device.RowClick(List, RowOf(app, status), "buttonPullback");
            Assert.Equal("Confirmation", app.Device.TopDialog().TitleText);
            app.Device.DialogButton("Yes");
            return app.Answer().message;
        }

        [Fact]
        public void PullBackCancelAndDeleteEachActAndReload()
        {
            using var app = TestApp.SignedIn("emp1", "emp@123");
            var d = app.Device;
            var mine = app.Store.Leaves.Where(l => l.empid == "103").ToList();
            d.Menu("Applied Leaves");
            Assert.Equal("Your Applied Leaves", app.Text("textviewfragfinancialLeavesheading"));
            // Both sides are built as "type from-date reason status" strings and sorted, so the
            // list's row order does not matter, while the from date must appear in yyyy-MM-dd
            // form.
            Assert.Equal(mine.Select(l => l.LeaveCode + " " + l.FromDate.ToString("yyyy-MM-dd") + " " + l.Reason + " " + l.Status).OrderBy(x => x),
                Enumerable.Range(0, app.Rows(List)).Select(i => string.Join(" ", new[] { "TextviewLeaveType", "TextviewLeaveFromDate", "TextviewLeaveReason", "TextviewLeaveStatus" }
                    .Select(id => app.RowText(List, i, id)))).OrderBy(x => x));

            // Single fails the test unless the seed for 103 holds exactly one Pending, one
            // Sanctioned and one Rejected leave.
            var (pending, sanctioned, rejected) = (mine.Single(l => l.Status == "Pending"), mine.Single(l => l.Status == "Sanctioned"), mine.Single(l => l.Status == "Rejected"));
            Assert.Equal("Leave Pulled Back Successfully", Press(app, "Pending", "PullBack"));
            Assert.DoesNotContain(pending, app.Store.Leaves);
            // A pull back removes the leave from the store, and the reloaded list is one row
            // shorter.
            Assert.Equal(mine.Count - 1, app.Rows(List));

            Assert.Equal("Leave Cancellation Request Sent Successfully", Press(app, "Sanctioned", "Leave Cancellation Request"));
            // A cancellation request keeps the status Sanctioned and only sets CancelRequest to
            // the string "True". After the reload, the button reads Pending for Cancellation and
            // is disabled.
            Assert.Equal(("Sanctioned", "True"), (sanctioned.Status, sanctioned.CancelRequest));
            Assert.Equal("Pending for Cancellation", app.RowText(List, RowOf(app, "Sanctioned"), "buttonPullback"));
            Assert.False(d.Row(List, RowOf(app, "Sanctioned")).FindViewById(d.IdOf("buttonPullback")).Enabled);

            Assert.Equal("Leave Deleted Successfully", Press(app, "Rejected", "Delete"));
            Assert.DoesNotContain(rejected, app.Store.Leaves);
            // After the pull back and the delete, only the seed's Recommended and Sanctioned
            // leaves remain.
            Assert.Equal(new[] { "Recommended", "Sanctioned" }, app.Column(List, "TextviewLeaveStatus").OrderBy(s => s));
            Assert.Empty(d.Errors);
        }

        [Fact]
        public void ALeaveRecommendedMeanwhileCannotBePulledBackAfterAReload()
        {
            using var app = TestApp.SignedIn("emp1", "emp@123");
            var d = app.Device;
            d.Menu("Applied Leaves");
            int row = RowOf(app, "Pending");
            // The store changes while the list still shows the old rows, so nothing on screen
            // changes until a reload.
            app.Store.Leaves.Single(l => l.empid == "103" && l.Status == "Pending").Status = "Recommended";   // by the recommender
            // The cancellation request serves only to trigger a reload of the whole list.
            Assert.Equal("Leave Cancellation Request Sent Successfully", Press(app, "Sanctioned", "Leave Cancellation Request"));
            Assert.Equal("Recommended", app.RowText(List, row, "TextviewLeaveStatus"));
            // After the reload, the row that read Pending now reads Recommended and its button is
            // disabled, so the leave can no longer be pulled back.
            Assert.False(d.Row(List, row).FindViewById(d.IdOf("buttonPullback")).Enabled);
            Assert.Empty(d.Errors);
        }
    }
}
