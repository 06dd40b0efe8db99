/*
 * Lets an approver act on pending attendance regularization items, and switch to a consolidated
 * regularization view of employees for a chosen month. OnCreate fetches the pending items for the
 * stored employee id and fills the approval list. It also builds an item-click handler that opens
 * an approve/reject dialog, sends the decision and reloads the list. OnCreateView finds the views,
 * binds the kept adapter and handler again, and wires the mode button, whose label is the only
 * record of which view is shown. Both paths write the shared adapter fields, header text and
 * layout visibility, so the last call to finish decides what is on screen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using SmartAndroidSln.AppBAL;
using SmartAndroidSln.CustomAdapterClass;
using SmartAndroidSln.Fragments.Units;
using SmartMISDAL.jsonobjects;
using Android.Runtime;
using System.Net.Http;
using Android.Text;
using static Android.Widget.AdapterView;

namespace SmartAndroidSln.Fragments
{
    public class FragmentRecommendRegApproval : Fragment
    {
        SharedPreferenceHelperClass sharedPref = new SharedPreferenceHelperClass();
        AppComLogic apl = new AppComLogic();

        Button btnRecRegOption;
        TextView textviewheader;
        LinearLayout linearLayoutRECRegApprovalList;
        LinearLayout linearLayoutRECViewConsolidatedView;
        ListView listviewRecREGApprovalList;
        ListView listviewRECConsolidatedRegularizationList;
        /// <summary>
        /// Kept so the same delegate can be added again to a newly created list view; it stays null
        /// unless OnCreate found at least one pending item.
        /// </summary>
        EventHandler<AdapterView.ItemClickEventArgs> approvalItemClick;


        CustomRecApprovalRegularizationListAdapter customRecRegApprovalListAdapter;
        CustomHODConsolidatedRegularizationViewAdapter adapterCustomHODConsolidatedRegularization;
        /// <summary>
        /// Holds the latest non-empty consolidated result and is replaced on each month fetch that
        /// returns rows.
        /// </summary>
        List<objConsolidatedLeaveView> HODRegconsolidatedList = new List<objConsolidatedLeaveView>();
        View _view;
        Context globalContext;
        public FragmentRecommendRegApproval()
        {
            // OnCreate and its fetch run once per instance; after a rotation only OnCreateView
            // runs again, so the data in these fields is reused instead of fetched again.
            RetainInstance = true;
        }

        public override async void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            globalContext = Activity;

            // The dialog cannot be cancelled, so the screen stays blocked until Dismiss at the
            // end; both branches of the result check reach it.
            var _pr = new ProgressDialog(Activity);

            _pr.SetMessage("Please wait...");
            _pr.SetCancelable(false);
            _pr.Show();
            List<objGetEmployeeReturn> _items = await apl.GetPendingRecREGApproval(sharedPref.empid);

            // A null result and an empty result both take the else branch, which hides both
            // layouts and leaves only the header and button.
            if (_items != null && _items.Count() > 0)
            {

                linearLayoutRECRegApprovalList.Visibility = ViewStates.Visible;
                linearLayoutRECViewConsolidatedView.Visibility = ViewStates.Gone;
                textviewheader.Text = "Select to Approve/Reject Regularized items";
                btnRecRegOption.Text = "Go to Consolidated Regularization View";
                customRecRegApprovalListAdapter = new CustomRecApprovalRegularizationListAdapter(globalContext, _items);
                listviewRecREGApprovalList.Adapter = customRecRegApprovalListAdapter;

                // The handler reads customRecRegApprovalListAdapter when the row is tapped, not
                // the adapter made above, so after a reload e.Position indexes the newest list.
                listviewRecREGApprovalList.ItemClick += approvalItemClick = async delegate (object sender, AdapterView.ItemClickEventArgs e)
                {
                    // One progress dialog per tap, shared by the Approve and Reject actions below.
                    var _pr2 = new ProgressDialog(Activity);
                    AlertDialog.Builder alert = new AlertDialog.Builder(Activity);
                    // Single-line reason field; its text is sent only with a rejection.
                    EditText _input = new EditText(Activity);
                    _input.Hint = "Reason...";
                    _input.InputType = InputTypes.ClassText;
                    _input.SetMaxLines(1);
                    alert.SetView(_input);
                    alert.SetTitle("Confirm Leave Approval");
                    // FromDate is parsed with Convert.ToDateTime and shown as day-month-year.
                    alert.SetMessage("Approve '" + customRecRegApprovalListAdapter[e.Position].Name + "' regularized data for " + Convert.ToDateTime(customRecRegApprovalListAdapter[e.Position].FromDate).ToString("dd-MM-yyyy"));
                    alert.SetPositiveButton("Approve", async (senderAlert, _args) =>
                    {

                        _pr2.SetMessage("Please wait...");
                        _pr2.SetCancelable(false);
                        _pr2.Show();
                        // Approval sends the action word "Sanction" with an empty reason, the
                        // approver's user id and the row's record and employee ids.
                        var _resulttext = await apl.RegApprovalREC_ApproveReject(customRecRegApprovalListAdapter[e.Position].RecordId, customRecRegApprovalListAdapter[e.Position].empid, "Sanction", sharedPref.UserId, "");

                        // The result dialog appears only when the service returns text; the list
                        // is fetched again either way.
                        if (_resulttext != null)
                        {
                            AlertDialog.Builder alert2 = new AlertDialog.Builder(Activity);
                            alert2.SetCancelable(false);
                            alert2.SetTitle("Sanction Update");
                            alert2.SetMessage(_resulttext);
                            alert2.SetPositiveButton("OK", (__senderAlert, __args) => { return; });
                            alert2.Create().Show();
                        }
                        // The list is fetched again rather than the row being removed locally, so
                        // it shows the server's state after the decision.
                        var _items2 = await apl.GetPendingRecREGApproval(sharedPref.empid);

                        // On a null reload the previous adapter stays, and the decided row can
                        // still be listed; an empty reload gives an empty list.
                        if (_items2 != null)
                        {

                            customRecRegApprovalListAdapter = new CustomRecApprovalRegularizationListAdapter(globalContext, _items2);
                            listviewRecREGApprovalList.Adapter = customRecRegApprovalListAdapter;
                            customRecRegApprovalListAdapter.NotifyDataSetChanged();
                        }
                        _pr2.Dismiss();
                    });

                    alert.SetNegativeButton("Reject", async (senderAlert, _args) =>
                    {
                        // An empty reason stops the rejection: nothing is sent and only a prompt
                        // is shown. The first dialog has already closed, so the user must tap the
                        // row again.
                        if (String.IsNullOrEmpty(_input.Text))
                        {
                            AlertDialog.Builder alert2 = new AlertDialog.Builder(Activity);
                            alert2.SetCancelable(false);
                            alert2.SetTitle("Reason Required");
                            alert2.SetMessage("Please enter reason for Rejection");
                            alert2.SetPositiveButton("OK", (__senderAlert, __args) => { return; });
                            alert2.Create().Show();
                        }
                        else
                        {

                            _pr2.SetMessage("Please wait...");
                            _pr2.SetCancelable(false);
                            _pr2.Show();
                            // Rejection sends the action word "Reject" with the typed reason and
                            // the same ids as approval.
                            var _resulttext = await apl.RegApprovalREC_ApproveReject(customRecRegApprovalListAdapter[e.Position].RecordId, customRecRegApprovalListAdapter[e.Position].empid, "Reject", sharedPref.UserId, _input.Text);

                            AlertDialog.Builder alert2 = new AlertDialog.Builder(Activity);
                            alert2.SetCancelable(false);
                            alert2.SetTitle("Reject Update");
                            alert2.SetMessage(_resulttext);
                            alert2.SetPositiveButton("OK", (__senderAlert, __args) => { return; });
                            alert2.Create().Show();

                            var _items2 = await apl.GetPendingRecREGApproval(sharedPref.empid);

                            if (_items2 != null)
                            {

                                customRecRegApprovalListAdapter = new CustomRecApprovalRegularizationListAdapter(globalContext, _items2);
                                listviewRecREGApprovalList.Adapter = customRecRegApprovalListAdapter;
                                customRecRegApprovalListAdapter.NotifyDataSetChanged();
                            }
                            _pr2.Dismiss();


                        }

                    });

                    // Cancel only closes the dialog; no service call is made.
                    alert.SetNeutralButton("Cancel", (senderAlert, _args) => { return; });

                    alert.Show();

                };
            }
            else
            {
                linearLayoutRECRegApprovalList.Visibility = ViewStates.Gone;
                linearLayoutRECViewConsolidatedView.Visibility = ViewStates.Gone;
                textviewheader.Text = "No more regularized items to Approve";
                btnRecRegOption.Text = "Go to Consolidated Regularization View";



            }
            _pr.Dismiss();
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container,
             Bundle savedInstanceState)
        {
            // Runs on first display and again on each view rebuild of the retained fragment, so
            // every lookup below targets the new view tree.
            _view = inflater.Inflate(Resource.Layout.fragmentrecommendregapproval, container, false);
            globalContext = Activity;

            btnRecRegOption = _view.FindViewById<Button>(Resource.Id.btnREC_REG_ApproveReject);
            textviewheader = _view.FindViewById<TextView>(Resource.Id.textViewREC_RegularizationApproval);
            linearLayoutRECRegApprovalList = _view.FindViewById<LinearLayout>(Resource.Id.linearlayout_REC_Regspecific);
            linearLayoutRECViewConsolidatedView = _view.FindViewById<LinearLayout>(Resource.Id.linearlayout_REC_Consolidate);
            listviewRecREGApprovalList = _view.FindViewById<ListView>(Resource.Id.listview_RECListView);
            listviewRECConsolidatedRegularizationList = _view.FindViewById<ListView>(Resource.Id.lv_REC_EmployeesUnderHODConsolidatedvalues);
            // A retained instance gets a new view after a rotation: the loaded list and its click
            // handler are put on it again.
            if (approvalItemClick != null) { listviewRecREGApprovalList.Adapter = customRecRegApprovalListAdapter; listviewRecREGApprovalList.ItemClick += approvalItemClick; }
            // Every new view starts with the consolidated layout hidden and the button in list
            // mode, whichever mode was shown before the rebuild.
            linearLayoutRECViewConsolidatedView.Visibility = ViewStates.Gone;
            btnRecRegOption.Text = "Go to Consolidated Regularization View";
            // The button label is the mode. It is compared case-insensitively to pick a branch,
            // and a label matching neither text does nothing.
            btnRecRegOption.Click += delegate
            {
                if (btnRecRegOption.Text.ToLower() == "Go to Consolidated Regularization View".ToLower())
                {
                    // The callback runs later, once a month is picked, but the label is changed
                    // right after Show, before any month is chosen.
                    DialogFragmentMonthYearPicker.NewInstance(async delegate (string month)
                    {

                        Toast.MakeText(Activity, month, ToastLength.Long).Show();
                        // The picked string gets a "1-" prefix so it parses, under the current
                        // culture, as the first day of that month. It is then reformatted as
                        // abbreviated month name and four-digit year for the service.
                        var fdate = Convert.ToDateTime("1-" + month).ToString("MMM yyyy");
                        var _pr = new ProgressDialog(Activity);

                        _pr.SetMessage("Please Wait. ");
                        _pr.SetCancelable(false);
                        _pr.Show();
                        var _items = await apl.GetEmpUnderHOD_ConsolidatedRegularizationView(sharedPref.empid, fdate);

                        // Null and empty results both set the two layouts Invisible rather than
                        // Gone, so they keep their space while hidden, and the header reads "No
                        // Data found".
                        if (_items != null)
                        {
                            if (_items.Count() > 0)
                            {

                                HODRegconsolidatedList = _items;

                                linearLayoutRECRegApprovalList.Visibility = ViewStates.Gone;
                                linearLayoutRECViewConsolidatedView.Visibility = ViewStates.Visible;

                                // Built over the field just set, so the adapter and the field
                                // refer to the same list.
                                adapterCustomHODConsolidatedRegularization = new CustomHODConsolidatedRegularizationViewAdapter(Activity, HODRegconsolidatedList);


                                listviewRECConsolidatedRegularizationList.Adapter = adapterCustomHODConsolidatedRegularization;

                                textviewheader.Text = "Consolidated Regularization View  : " + month;
                            }
                            else
                            {
                                linearLayoutRECRegApprovalList.Visibility = ViewStates.Invisible;
                                linearLayoutRECViewConsolidatedView.Visibility = ViewStates.Invisible;
                                textviewheader.Text = "No Data found";
                            }


                        }
                        else
                        {
                            linearLayoutRECRegApprovalList.Visibility = ViewStates.Invisible;
                            linearLayoutRECViewConsolidatedView.Visibility = ViewStates.Invisible;
                            textviewheader.Text = "No Data found";
                        }

                        _pr.Dismiss();

                    }).Show(FragmentManager, "DialogFragmentMonthYearPicker");
                    btnRecRegOption.Text = "Go to Regularization Approval/Rejection List";

                }
                else
                  if (btnRecRegOption.Text.ToLower() == "Go to Regularization Approval/Rejection List".ToLower())
                {
                    // Going back to the list only swaps visibility and labels; the pending list is
                    // not fetched again.
                    btnRecRegOption.Text = "Go to Consolidated Regularization View";
                    linearLayoutRECViewConsolidatedView.Visibility = ViewStates.Gone;
                    linearLayoutRECRegApprovalList.Visibility = ViewStates.Visible;
                    textviewheader.Text = "Select to Approve/Reject Regularized items";
                }
            };
            return _view;
        }

        private async void DialogFragmentMonthYearPicker_MonthYearSet(string month)
        {

            Toast.MakeText(Activity, month, ToastLength.Long).Show();
            var fdate = Convert.ToDateTime("1-" + month).ToString("MMM yyyy");
            var _pr = new ProgressDialog(Activity);

            _pr.SetMessage("Please Wait. ");
            _pr.SetCancelable(false);
            _pr.Show();
            var _items = await apl.GetEmpUnderHOD_ConsolidatedRegularizationView(sharedPref.empid, fdate);

            if (_items != null)
            {
                if (_items.Count() > 0)
                {

                    HODRegconsolidatedList = _items;

                    linearLayoutRECRegApprovalList.Visibility = ViewStates.Gone;
                    linearLayoutRECViewConsolidatedView.Visibility = ViewStates.Visible;

                    adapterCustomHODConsolidatedRegularization = new CustomHODConsolidatedRegularizationViewAdapter(Activity, HODRegconsolidatedList);


                    listviewRECConsolidatedRegularizationList.Adapter = adapterCustomHODConsolidatedRegularization;

                    textviewheader.Text = "Consolidated Regularization View  : " + month;
                }
                else
                {
                    linearLayoutRECRegApprovalList.Visibility = ViewStates.Invisible;
                    linearLayoutRECViewConsolidatedView.Visibility = ViewStates.Invisible;
                    textviewheader.Text = "No Data found";
                }


            }
            else
            {
                linearLayoutRECRegApprovalList.Visibility = ViewStates.Invisible;
                linearLayoutRECViewConsolidatedView.Visibility = ViewStates.Invisible;
                textviewheader.Text = "No Data found";
            }

            _pr.Dismiss();
        }

    }
}
