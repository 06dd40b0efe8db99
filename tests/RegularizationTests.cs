/*
 * Tests of the employee's own regularization screen, signed in as emp1, whose records carry empid
 * "103". The tests cover applying, field-by-field validation, pulling back or deleting, and server
 * refusals. The Pick overloads open a date or time picker through its button and set it.
 * Regularize submits the form and returns the text of the resulting "Message" dialog, closing it
 * with OK through Answer. Each test checks the device and also the stub store's records and mail
 * outbox.
 */
using System;
using System.Linq;
using Xunit;

namespace SmartAndroidSln.Tests
{
    public class RegularizationTests
    {
        /// <summary>
        /// The list of the employee's own regularized records.
        /// </summary>
        const string List = "lvRegularizedEntryList";

        static void Pick(TestApp app, string button, DateTime date) { app.Device.Click(button); app.Device.Date(date); }
        /// <summary>
        /// Only whole hours are picked, so 19 becomes 19:00:00.
        /// </summary>
        static void Pick(TestApp app, string button, int hour) { app.Device.Click(button); app.Device.Time(new TimeSpan(hour, 0, 0)); }

        /// <summary>Regularize: returns the text of the "Message" dialog that comes back, closing it.</summary>
        static string Regularize(TestApp app)
        {
            // Success, validation failures and server refusals all come back as a dialog titled
            // "Message".
            app.Device.Click("btnRegularize");
            var (title, message) = app.Answer();
            Assert.Equal("Message", title);
            return message;
        }

        [Fact]
        public void AppliedRegularizationIsSavedMailedToTheHodAndListed()
        {
            using var app = TestApp.SignedIn("emp1", "emp@123");
            var d = app.Device;
            var today = DateTime.Today;
            d.Menu("Regularization");
            // Spinner index 2 is the out-time type: the record is then saved with OprType
            // "OUTTIME" and only an out time.
            d.Select("spinnerRegTimeType", 2);
            Pick(app, "btnRegularizeFromdate", today);
            Pick(app, "btnRegularizeTodate", today);
            Pick(app, "btnRegularizeOutTime", 19);
            d.Type("EditTextRegReason", "Left by the side gate");

            Assert.Equal("Regularization Saved Successfully", Regularize(app));
            var saved = app.Store.Regularizations.Single(r => r.empid == "103" && r.FromDate == today);
            // The unused in time is saved empty, the out time as "19:00", and a new record starts
            // Pending.
            Assert.Equal(("OUTTIME", "", "19:00", "Left by the side gate", "Pending", today), (saved.OprType, saved.Intime, saved.Outtime, saved.Reason, saved.Status, saved.ToDate));
            // Exactly one mail is queued, to the HOD's address, carrying the applicant's empid.
            var mail = Assert.Single(app.Store.Outbox);
            Assert.Equal(("hod1@smartmis.local", "103"), (mail.To, mail.empid));

            // After saving, the list holds every record of the employee, with the new one in row
            // 0.
            Assert.Equal(app.Store.Regularizations.Count(r => r.empid == "103"), app.Rows(List));
            Assert.Equal((today.ToString("dd-MMM-yyyy"), "Pending"), (app.RowText(List, 0, "tv_reg_fromdate"), app.RowText(List, 0, "tv_reg_status")));
            Assert.Empty(d.Errors);
        }

        [Fact]
        public void PendingIsPulledBackAndRejectedDeletedAndTheListReloads()
        {
            using var app = TestApp.SignedIn("emp1", "emp@123");
            var d = app.Device;
            d.Menu("Regularization");
            // The screen is rotated before the list is opened, so the button and list must still
            // work afterwards.
            d.Rotate();
            d.Click("btnViewRegularizedDays");
            Assert.Equal("Your Regularized Records", app.Text("textviewfragfinancialLeavesheading"));
            Assert.Equal(app.Store.Regularizations.Count(r => r.empid == "103"), app.Rows(List));

            // A Pending row's button reads PullBack and a Rejected row's reads Delete. Both go
            // through a Yes confirmation and remove the record. Single requires exactly one record
            // of each status for "103".
            foreach (var (status, button) in new[] { ("Pending", "PullBack"), ("Rejected", "Delete") })
            {
                var record = app.Store.Regularizations.Single(r => r.empid == "103" && r.Status == status);
                // The row is found by its status text, since the list order is not assumed.
                int row = Array.IndexOf(app.Column(List, "tv_reg_status"), status);
                Assert.Equal(button, app.RowText(List, row, "btn_regularize_pullback"));
                d.RowClick(List, row, "btn_regularize_pullback");
                Assert.Equal("Confirmation", d.TopDialog().TitleText);
                d.DialogButton("Yes");

                Assert.Equal("Removed Successfully", app.Answer().message);
                Assert.DoesNotContain(record, app.Store.Regularizations);
                // The list reloads: its count follows the store and the removed status is gone.
                Assert.Equal(app.Store.Regularizations.Count(r => r.empid == "103"), app.Rows(List));
                Assert.DoesNotContain(status, app.Column(List, "tv_reg_status"));
            }
            Assert.Empty(d.Errors);
        }

        [Fact]
        public void PullingBackAnEntryRecommendedMeanwhileShowsTheServersRefusal()
        {
            using var app = TestApp.SignedIn("emp1", "emp@123");
            var d = app.Device;
            d.Menu("Regularization");
            d.Click("btnViewRegularizedDays");
            int row = Array.IndexOf(app.Column(List, "tv_reg_status"), "Pending");
            var record = app.Store.Regularizations.Single(r => r.empid == "103" && r.Status == "Pending");
            // Changing the store directly stands for the recommender acting while the list still
            // shows Pending. The server then refuses, and its reply, starting "False-", is shown
            // as it is.
            record.Status = "Recommended";   // by the recommender, while the list still shows it Pending
            d.RowClick(List, row, "btn_regularize_pullback");
            d.DialogButton("Yes");
            Assert.Equal("False-A Recommended regularization cannot be removed", app.Answer().message);
            Assert.Contains(record, app.Store.Regularizations);
            Assert.Empty(d.Errors);
        }

        [Fact]
        public void EachMissingOrWrongFieldIsNamedInTurnAndNothingIsSent()
        {
            using var app = TestApp.SignedIn("emp1", "emp@123");
            var d = app.Device;
            var today = DateTime.Today;
            // This count and the empty outbox show at the end that no failed attempt saved or
            // mailed anything.
            int before = app.Store.Regularizations.Count;
            d.Menu("Regularization");

            // Checks run in a fixed order: from date, to date, a future from date, a future to
            // date, from after to, the time type, the times the type needs, and the reason. Each
            // step fixes only the field just named, so the next message appears.
            Assert.Equal("Please Select From Date", Regularize(app));
            Pick(app, "btnRegularizeFromdate", today.AddDays(1));
            Assert.Equal("Please Select To Date", Regularize(app));
            Pick(app, "btnRegularizeTodate", today);
            Assert.Equal("Cannot set future date in From Date", Regularize(app));
            Pick(app, "btnRegularizeFromdate", today);
            Pick(app, "btnRegularizeTodate", today.AddDays(1));
            Assert.Equal("Cannot set future date in To Date", Regularize(app));
            Pick(app, "btnRegularizeTodate", today.AddDays(-1));
            Assert.Equal("Cannot set From Date greater than To Date", Regularize(app));
            Pick(app, "btnRegularizeTodate", today);
            Assert.Equal("Please Select Intime/Outtime", Regularize(app));
            // Index 1 needs an in time, 2 an out time and 3 both, with the in time asked for
            // first.
            d.Select("spinnerRegTimeType", 1);
            Assert.Equal("Please Select InTime", Regularize(app));
            d.Select("spinnerRegTimeType", 2);
            Assert.Equal("Please Select OutTime", Regularize(app));
            d.Select("spinnerRegTimeType", 3);
            Assert.Equal("Please Select InTime", Regularize(app));
            Pick(app, "btnRegularizeInTime", 9);
            Assert.Equal("Please Select OutTime", Regularize(app));
            Pick(app, "btnRegularizeOutTime", 18);
            Assert.Equal("Please Enter Reason", Regularize(app));

            Assert.Equal(before, app.Store.Regularizations.Count);
            Assert.Empty(app.Store.Outbox);
            Assert.Empty(d.Errors);
        }

        [Fact]
        public void AClashShowsTheServersReasonAndSavesNothing()
        {
            using var app = TestApp.SignedIn("emp1", "emp@123");
            var d = app.Device;
            // A date already used by a pending record of the employee, so applying for it clashes
            // on the server.
            var taken = app.Store.Regularizations.First(r => r.empid == "103" && r.Status == "Pending").FromDate;
            int before = app.Store.Regularizations.Count;
            d.Menu("Regularization");
            d.Select("spinnerRegTimeType", 1);
            Pick(app, "btnRegularizeFromdate", taken);
            Pick(app, "btnRegularizeTodate", taken);
            Pick(app, "btnRegularizeInTime", 9);
            d.Type("EditTextRegReason", "Card not read");

            // The server's reason is shown and nothing is saved or mailed. Once it is closed, no
            // other dialog stays open.
            Assert.Equal("A regularization already exists for these dates", Regularize(app));
            Assert.Equal(before, app.Store.Regularizations.Count);
            Assert.Empty(app.Store.Outbox);
            Assert.Null(d.TopDialog());
            Assert.Empty(d.Errors);
        }
    }
}
