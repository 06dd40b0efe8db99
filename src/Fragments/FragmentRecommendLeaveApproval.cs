/*
 * Shows a recommending approver the leave requests waiting on them and lets them approve or reject
 * each one, with a second section that lists consolidated leaves for a chosen month. OnCreate
 * fetches the pending list for the stored employee id, builds an adapter and attaches one
 * item-click handler that opens a confirm dialog. Approve or Reject calls the approve/reject API,
 * shows its reply, then fetches the list again and swaps in a new adapter. OnCreateView inflates
 * the layout and finds the views that the handlers and the code after each await write to. A
 * single button switches between the two sections, and its own text records which one is showing.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using SmartAndroidSln.AppBAL;
using static Android.App.DatePickerDialog;
using SmartAndroidSln.CustomAdapterClass;
using AlertDialog = Android.App.AlertDialog;
using SmartAndroidSln.Activities;
using SmartAndroidSln.SmartMISAPI;
using System.Net.Http;
using Newtonsoft.Json.Linq;
using System.Linq;
using Android.Text;
using SmartAndroidSln.Fragments.Units;
using Android.Runtime;
using Android.Content;
using SmartMISDAL.jsonobjects;

namespace SmartAndroidSln.Fragments
{
    public class FragmentRecommendLeaveApproval : Fragment  
    {
        /// <summary>
        /// Root view inflated in OnCreateView; OnCreate reads it after its await to find the
        /// approval list.
        /// </summary>
        View _view;
        Context globalContext;
        /// <summary>
        /// Supplies the employee id, user id and user type read here, and takes the module name and
        /// refresh flag written in OnCreate.
        /// </summary>
        SharedPreferenceHelperClass sharedPref = new SharedPreferenceHelperClass();
        AppComLogic apl = new AppComLogic();
        /// <summary>
        /// Replaced by a new instance after every load or refresh; the handlers look up the clicked
        /// row by position in whichever instance is current.
        /// </summary>
        CustomRecApprovalListAdapter recApprovalListAdapter;
        CustomHODConsolidatedLeaveAdapter adapterRECConsolidatedLeaveView;
        ListView listviewRECApprovalLeaves, listviewRECConsolidatedLeaveView;
        TextView textviewHeader;
        Button buttonConsolidatedLeave;
        LinearLayout linearlayoutApproveLeave, linearlayoutViewConsolidatedleave;
        ListView listviewApprovalList;
        /// <summary>
        /// Kept so OnCreateView can attach the same handler to a recreated list; it stays null
        /// until a pending-list load succeeds.
        /// </summary>
        EventHandler<AdapterView.ItemClickEventArgs> approvalItemClick;
        /// <summary>
        /// Replaced only by a non-empty consolidated result; an empty or null result leaves the
        /// previous list in place.
        /// </summary>
        List<objConsolidatedLeaveView> consolidatedleaveList = new List<objConsolidatedLeaveView>();

        public FragmentRecommendLeaveApproval()
        {
            // The fragment object survives configuration changes, so fields such as the adapter
            // and click handler outlive the view and are attached again in OnCreateView.
            RetainInstance = true;
        }

        /// <summary>
        /// As an async void override, the framework's call returns at the first await and the rest
        /// runs later on the UI thread.
        /// </summary>
        public async override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            globalContext = this.Activity;
            // Stores these two values in shared preferences when the fragment is created; nothing
            // else in this file reads them back.
            sharedPref.gvRefresh = "0";
            sharedPref.ModuleName = "RA1";     
            

            // Admin users only get a toast; the load below still runs for them.
            if (sharedPref.UserType == "SUPERADMIN" || sharedPref.UserType == "ADMIN")
            {
                // Do not access this Form
                Toast.MakeText(this.Activity, "This form is for Recommend purpose only", ToastLength.Long).Show();
            }

            // Not cancelable, so the screen stays blocked until the Dismiss at the end of this
            // method.
            ProgressDialog pr = new ProgressDialog(this.Activity);
            pr.SetMessage("Please wait...");
            pr.SetCancelable(false);
            pr.Show();

            //Sanction
            var rtn = await apl.GetRA1PendingLeaveApproval(sharedPref.empid);
            // A successful load wires up the list and its click handler, even when nothing is
            // pending yet, so leaves that come in later can be approved.
            if (rtn != null)
            {
                recApprovalListAdapter = new CustomRecApprovalListAdapter(globalContext, rtn);
                // Looks the list up on the current view, since OnCreateView may have created a new
                // one while the fetch was pending.
                listviewApprovalList = _view.FindViewById<ListView>(Resource.Id.listviewApprovalList);
                listviewApprovalList.Adapter = recApprovalListAdapter;

                // The item handler reads recApprovalListAdapter when a button is pressed, not
                // when the handler is attached, so it always uses whatever adapter the last
                // refresh set.
                listviewApprovalList.ItemClick += approvalItemClick = (sender, e) =>
                {

                    // A new progress dialog, builder and reason box are made for each click, so
                    // each confirmation has its own reason text.
                    ProgressDialog _pr = new ProgressDialog(this.Activity);
                    AlertDialog.Builder dialog = new AlertDialog.Builder(this.Activity);
                    EditText alertreason = new EditText(this.Activity);

                    alertreason.Hint = "Reason...";
                    // The reason box is single-line plain text; only Reject requires a reason, and
                    // Approve sends an empty one.
                    alertreason.InputType = InputTypes.ClassText;
                    alertreason.SetMaxLines(1);
                    dialog.SetView(alertreason);

                    dialog.SetTitle("Confirm Leave Approval");
                    // FromDate and ToDate go through Convert.ToDateTime, so they must parse under
                    // the current culture; they are shown as two-digit day, two-digit month and
                    // four-digit year.
                    dialog.SetMessage("Approve " + recApprovalListAdapter[e.Position].Name + " Leave from (" + Convert.ToDateTime(recApprovalListAdapter[e.Position].FromDate).ToString("dd-MM-yyyy") + ") To (" + Convert.ToDateTime(recApprovalListAdapter[e.Position].ToDate).ToString("dd-MM-yyyy") + ")");

                    dialog.SetPositiveButton("Approve", async delegate
                    {
                        _pr.SetMessage("Please wait...");
                        _pr.SetCancelable(false);
                        _pr.Show();

                        // The row is looked up by e.Position when the button is pressed, in the
                        // adapter current at that moment; the action "Sanction" goes with the user
                        // id and an empty reason.
                        string recommendAPIReturn = await apl.LeaveApproval_Approvereject(recApprovalListAdapter[e.Position].LeaveEntryId, recApprovalListAdapter[e.Position].empid, "Sanction", sharedPref.UserId, "");
                        // The reply dialog appears only for a non-null reply, but the list is
                        // refreshed either way.
                        if (recommendAPIReturn != null)
                        {
                            AlertDialog.Builder messageDialog = new AlertDialog.Builder(this.Activity);

                            messageDialog.SetCancelable(false);
                            messageDialog.SetTitle("Sanction Update");
                            messageDialog.SetMessage(recommendAPIReturn);

                            messageDialog.SetPositiveButton("OK", (__senderAlert, __args) =>
                            {
                                return;
                            });
                            messageDialog.Create().Show();
                        }

                        // Refreshing even after a null reply keeps the list in line with the
                        // server's state after the attempt.
                        var rtnRefresh = await apl.GetRA1PendingLeaveApproval(sharedPref.empid);
                        if (rtnRefresh != null)
                        {
                            // A new adapter is set rather than updating the old one; the click
                            // handler picks it up because it reads the field at press time.
                            recApprovalListAdapter = new CustomRecApprovalListAdapter(globalContext, rtnRefresh);
                            listviewApprovalList.Adapter = recApprovalListAdapter;
                            recApprovalListAdapter.NotifyDataSetChanged();
                            // An empty refreshed list hides the approval section; a null refresh
                            // leaves the old list on screen.
                            if (rtnRefresh.Count() == 0) { linearlayoutApproveLeave.Visibility = ViewStates.Gone; textviewHeader.Text = "No items left to Approve"; }
                        }

                        _pr.Dismiss();
                        return;
                    });
                    dialog.SetNegativeButton("Reject", async delegate
                    {
                        // Reject is refused without a reason; the confirm dialog has already
                        // closed by then, so the user must tap the item again to retry.
                        if (string.IsNullOrEmpty(alertreason.Text))
                        {
                            AlertDialog.Builder messageDialog = new AlertDialog.Builder(this.Activity);

                            messageDialog.SetCancelable(false);
                            messageDialog.SetTitle("Reason Required");
                            messageDialog.SetMessage("Please enter reason for Rejection");

                            messageDialog.SetPositiveButton("OK", (__senderAlert, __args) =>
                            {
                                return;
                            });
                            messageDialog.Create().Show();
                        }
                        else
                        {
                            _pr.SetMessage("Please wait...");
                            _pr.SetCancelable(false);
                            _pr.Show();

                            // Same API as Approve, with the action "Reject" and the typed reason.
                            string rejectAPIReturn = await apl.LeaveApproval_Approvereject(recApprovalListAdapter[e.Position].LeaveEntryId, recApprovalListAdapter[e.Position].empid, "Reject", sharedPref.UserId, alertreason.Text);

                            // Unlike Approve, the reply is shown without a null check.
                            AlertDialog.Builder messageDialog = new AlertDialog.Builder(this.Activity);

                            messageDialog.SetCancelable(false);
                            messageDialog.SetTitle("Reject Update");
                            messageDialog.SetMessage(rejectAPIReturn);

                            messageDialog.SetPositiveButton("OK", (__senderAlert, __args) =>
                            {
                                return;
                            });
                            messageDialog.Create().Show();

                            var rtnRefresh = await apl.GetRA1PendingLeaveApproval(sharedPref.empid);
                            if (rtnRefresh != null)
                            {
                                recApprovalListAdapter = new CustomRecApprovalListAdapter(globalContext, rtnRefresh);
                                listviewApprovalList.Adapter = recApprovalListAdapter;
                                recApprovalListAdapter.NotifyDataSetChanged();
                                if (rtnRefresh.Count() == 0) { linearlayoutApproveLeave.Visibility = ViewStates.Gone; textviewHeader.Text = "No items left to Approve"; }
                            }
                            _pr.Dismiss();
                        }
                        return;
                    });
                    // Cancel only closes the dialog.
                    dialog.SetNeutralButton("Cancel", delegate
                    {
                        return;
                    });
                    dialog.Show();

                };

                // Runs only after a successful load; the check below hides the section again when
                // the list is empty.
                linearlayoutApproveLeave.Visibility = ViewStates.Visible;
                linearlayoutViewConsolidatedleave.Visibility = ViewStates.Gone;
                textviewHeader.Text = "Select to Approve/Reject Leave";
            }
            // Covers both a failed fetch and an empty list; for example, zero pending rows leave
            // the adapter and handler in place but hide the section and show the empty header.
            if (rtn == null || rtn.Count() == 0)
            {
                linearlayoutApproveLeave.Visibility = ViewStates.Gone;
                textviewHeader.Text = "No items left to Approve";
            }
            // Starts the toggle button in approval mode.
            buttonConsolidatedLeave.Text = "View Consolidated Leaves";
            pr.Dismiss();

        }

        /// <summary>
        /// The fields set here are the ones that OnCreate's continuation and the handlers later
        /// update.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {

            _view = inflater.Inflate(Resource.Layout.FragmentRECLeaveApproval, container, false);
            globalContext = Activity;
            listviewApprovalList = _view.FindViewById<ListView>(Resource.Id.listviewApprovalList);
            // A retained instance gets a new view after a rotation: the loaded list and its click
            // handler are put on it again.
            if (approvalItemClick != null) { listviewApprovalList.Adapter = recApprovalListAdapter; listviewApprovalList.ItemClick += approvalItemClick; }

            listviewRECConsolidatedLeaveView = _view.FindViewById<ListView>(Resource.Id.listviewRECConsolidatedLeaveView);
            textviewHeader = _view.FindViewById<TextView>(Resource.Id.textviewRECabsreport);
            buttonConsolidatedLeave = _view.FindViewById<Button>(Resource.Id.buttonRECConsolidatedLeave);
            linearlayoutApproveLeave = _view.FindViewById<LinearLayout>(Resource.Id.linearlayoutRECApproveLeave);
            linearlayoutViewConsolidatedleave = _view.FindViewById<LinearLayout>(Resource.Id.linearlayoutRECViewConsolidatedleave);

            // Starts on the approval section; OnCreate or the toggle then hides it as the data
            // requires.
            linearlayoutApproveLeave.Visibility = ViewStates.Visible;
            linearlayoutViewConsolidatedleave.Visibility = ViewStates.Gone;            

            // The mode is read from the button text, compared case-insensitively against the two
            // labels this file sets on it.
            buttonConsolidatedLeave.Click += delegate
            {
                if (buttonConsolidatedLeave.Text.ToLower() == "View Consolidated Leaves".ToLower())
                {
                    // Opens a month picker; its callback receives the chosen month as text.
                    DialogFragmentMonthYearPicker
                            .NewInstance(async (month) =>
                            {

                                // Prefixing day 1 lets the month text parse as a full date, which
                                // is then reformatted as an abbreviated month name and four-digit
                                // year for the API.
                                var comparedate = Convert.ToDateTime("1-" + month).ToString("MMM yyyy");

                                ProgressDialog _pr = new ProgressDialog(this.Activity);
                                _pr.SetMessage("Please Wait. ");
                                _pr.SetCancelable(false);
                                _pr.Show();

                                // Fetches consolidated leave rows for the stored employee id and
                                // the formatted month.
                                var rtn = await apl.GetEmpUnderHOD_Recommend_ConsolidatedLeaveView(sharedPref.empid, comparedate);

                                if (rtn != null)
                                {
                                    if (rtn.Count() > 0)
                                    {
                                        // Only a non-empty result replaces the stored list and
                                        // adapter and switches to the consolidated section.
                                        consolidatedleaveList = rtn;
                                        linearlayoutApproveLeave.Visibility = ViewStates.Gone;
                                        linearlayoutViewConsolidatedleave.Visibility = ViewStates.Visible;
                                        adapterRECConsolidatedLeaveView = new CustomHODConsolidatedLeaveAdapter(this.Activity, consolidatedleaveList);
                                        listviewRECConsolidatedLeaveView.Adapter = adapterRECConsolidatedLeaveView;
                                        textviewHeader.Text = "Consolidated Leaves for : " + month;
                                    }
                                    else
                                    {
                                        // Empty and failed fetches look the same to the user: both
                                        // sections hidden and "No Data found".
                                        linearlayoutApproveLeave.Visibility = ViewStates.Gone;
                                        linearlayoutViewConsolidatedleave.Visibility = ViewStates.Gone;
                                        textviewHeader.Text = "No Data found";

                                    }

                                }
                                else
                                {
                                    linearlayoutApproveLeave.Visibility = ViewStates.Gone;
                                    linearlayoutViewConsolidatedleave.Visibility = ViewStates.Gone;
                                    textviewHeader.Text = "No Data found";
                                }

                                // The button switches to approval mode in every outcome, so the
                                // next press returns to the pending list.
                                buttonConsolidatedLeave.Text = "View Leave Approval List";
                                _pr.Dismiss();
                            }).Show(FragmentManager, "DialogFragmentMonthYearPicker");
                }
                else
                {
                    if (buttonConsolidatedLeave.Text.ToLower() == "View Leave Approval List".ToLower())
                    {
                        // This reloads the list and resets visibility and header text.
                        DisplayApprovalList();

                    }
                }
            };
            return _view;
        }

        /// <summary>
        /// Reloads the pending list into the approval list and decides which section and header to
        /// show.
        /// </summary>
        async void DisplayApprovalList()
        {
            ProgressDialog pr = new ProgressDialog(this.Activity);
            pr.SetMessage("Please wait...");
            pr.SetCancelable(false);
            pr.Show();

            //Sanction
            var rtn = await apl.GetRA1PendingLeaveApproval(sharedPref.empid);
            // No click handler is attached here; the one set in OnCreate reads
            // recApprovalListAdapter at press time, so it uses this new adapter.
            if (rtn != null && rtn.Count() > 0)
            {
                recApprovalListAdapter = new CustomRecApprovalListAdapter(globalContext, rtn);
                listviewApprovalList.Adapter = recApprovalListAdapter;
                linearlayoutApproveLeave.Visibility = ViewStates.Visible;
                linearlayoutViewConsolidatedleave.Visibility = ViewStates.Gone;
                textviewHeader.Text = "Select to Approve/Reject Leave";
            }
            else
            {
                // A null or empty result hides both sections, and the old adapter stays on the
                // hidden list.
                linearlayoutApproveLeave.Visibility = ViewStates.Gone;
                linearlayoutViewConsolidatedleave.Visibility = ViewStates.Gone;
                textviewHeader.Text = "No items left to Approve";
            }
            buttonConsolidatedLeave.Text = "View Consolidated Leaves";
            pr.Dismiss();
        }

        /// <summary>
        /// Follows the same steps as the month-picker callback in OnCreateView: same month
        /// formatting, fetch and visibility rules, ending with the button in approval mode.
        /// </summary>
        async void GetConsolidatedLeaveView(string month)
        {

            var comparedate = Convert.ToDateTime("1-" + month).ToString("MMM yyyy");

            ProgressDialog _pr = new ProgressDialog(this.Activity);
            _pr.SetMessage("Please Wait. ");
            _pr.SetCancelable(false);
            _pr.Show();

            var rtn = await apl.GetEmpUnderHOD_Recommend_ConsolidatedLeaveView(sharedPref.empid, comparedate);

            if (rtn != null)
            {
                if (rtn.Count() > 0)
                {
                    consolidatedleaveList = rtn;
                    linearlayoutApproveLeave.Visibility = ViewStates.Gone;
                    linearlayoutViewConsolidatedleave.Visibility = ViewStates.Visible;
                    adapterRECConsolidatedLeaveView = new CustomHODConsolidatedLeaveAdapter(this.Activity, consolidatedleaveList);
                    listviewRECConsolidatedLeaveView.Adapter = adapterRECConsolidatedLeaveView;
                    textviewHeader.Text = "Consolidated Leaves for : " + month;
                }
                else
                {
                    linearlayoutApproveLeave.Visibility = ViewStates.Gone;
                    linearlayoutViewConsolidatedleave.Visibility = ViewStates.Gone;
                    textviewHeader.Text = "No Data found";

                }

            }
            else
            {
                linearlayoutApproveLeave.Visibility = ViewStates.Gone;
                linearlayoutViewConsolidatedleave.Visibility = ViewStates.Gone;
                textviewHeader.Text = "No Data found";
            }

            buttonConsolidatedLeave.Text = "View Leave Approval List";
            _pr.Dismiss();
        }
    }
}
