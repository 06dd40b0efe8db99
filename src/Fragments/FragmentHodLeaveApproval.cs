/*
 * Shows a department head two panes on one screen: the leaves waiting for approval, and a
 * consolidated leave view for a chosen month. Both button handlers fetch through AppComLogic using
 * the employee id from SharedPreferenceHelperClass. Each stores the result in a field list, binds
 * a new adapter to the matching ListView and sets the header text. Showing one pane sets the other
 * to Gone, and both start Invisible until a fetch picks one. The approve-leaves button disables
 * itself once its list loads, and the consolidated-view callback enables it again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Android.App;
using Android.OS;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;

using SmartAndroidSln.AppBAL;
using SmartMISDAL.jsonobjects;
using SmartAndroidSln.Fragments.Units;
using SmartAndroidSln.CustomAdapterClass;

namespace SmartAndroidSln.Fragments
{
    public class FragmentHodLeaveApproval : Fragment
    {

        View _view;
        Android.Content.Context globalContext;

        //Local
        CustomHODApprovalLeavesAdapter adapterHODApprovalLeaves;
        CustomHODConsolidatedLeaveAdapter adapterHODConsolidatedLeaveView;
        ListView listviewHodApprovalLeaves, listviewHodConsolidatedLeaveView;
        TextView textviewHeader;
        Button buttonConsolidatedLeave, buttonApproveLeaves;
        LinearLayout linearlayoutApproveLeave, linearlayoutViewConsolidatedleave;
        public string SelectedDateTime;
        SharedPreferenceHelperClass sharedPref = new SharedPreferenceHelperClass();
        AppComLogic apl = new AppComLogic();
        /// <summary>
        /// Last list of pending leaves. A new result replaces it rather than being added to it, and
        /// a null fetch clears it.
        /// </summary>
        List<objGetEmployeeReturn> HODLeaveApprovalList = new List<objGetEmployeeReturn>();

        /// <summary>
        /// Last consolidated rows for the chosen month. They are replaced only when a non-empty
        /// result arrives.
        /// </summary>
        List<objConsolidatedLeaveView> consolidatedleaveList = new List<objConsolidatedLeaveView>();

        public FragmentHodLeaveApproval()
        {
            // Keeps this instance and its lists across configuration changes such as rotation,
            // instead of recreating the fragment.
            this.RetainInstance = true;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            globalContext = this.Activity;


            // Set on the shared helper before the user-type check below.
            sharedPref.ModuleName = "HODLeaveApproval";

            // Admins get a dialog that cannot be dismissed, so they cannot use the screen.
            if (sharedPref.UserType == "SUPERADMIN" || sharedPref.UserType == "ADMIN")
            {
                Android.App.AlertDialog.Builder builder = new Android.App.AlertDialog.Builder(Activity);
                builder.SetCancelable(false);
                builder.SetTitle("Sorry");
                builder.SetMessage("This section is for HOD purpose only");
                builder.Show();
            }

        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            _view = inflater.Inflate(Resource.Layout.hodleaveapproval, container, false);
            listviewHodApprovalLeaves = _view.FindViewById<ListView>(Resource.Id.listviewHodApprovalLeaves);
            listviewHodConsolidatedLeaveView = _view.FindViewById<ListView>(Resource.Id.listviewHodConsolidatedLeaveView);
            textviewHeader = _view.FindViewById<TextView>(Resource.Id.textviewHeader);
            buttonConsolidatedLeave = _view.FindViewById<Button>(Resource.Id.buttonConsolidatedLeaveView);
            buttonApproveLeaves = _view.FindViewById<Button>(Resource.Id.buttonApproveleave);
            linearlayoutApproveLeave = _view.FindViewById<LinearLayout>(Resource.Id.linearlayoutApprovelLeave);
            linearlayoutViewConsolidatedleave = _view.FindViewById<LinearLayout>(Resource.Id.linearlayoutViewConsolidatedleave);
            // Both panes start Invisible rather than Gone, so they keep their layout space until a
            // fetch chooses one.
            linearlayoutApproveLeave.Visibility = ViewStates.Invisible;
            linearlayoutViewConsolidatedleave.Visibility = ViewStates.Invisible;

            // Loads pending leaves for this head's employee id. The progress dialog cannot be
            // cancelled, so the user cannot tap again while the await runs.
            buttonApproveLeaves.Click += async delegate
            {
                ProgressDialog _pr = new ProgressDialog(Activity);
                _pr.SetMessage("Please Wait. ");
                _pr.SetCancelable(false);
                _pr.Show();

                List<objGetEmployeeReturn> leaves = await apl.GetLeaveHOD(sharedPref.empid);
                if (leaves != null)
                {
                    // A non-empty list switches to the approval pane and shows the count; for
                    // example, three rows give "3 leaves to be approved !".
                    if (leaves.Count() > 0)
                    {
                        HODLeaveApprovalList = leaves;
                        linearlayoutViewConsolidatedleave.Visibility = ViewStates.Gone;
                        linearlayoutApproveLeave.Visibility = ViewStates.Visible;
                        adapterHODApprovalLeaves = new CustomHODApprovalLeavesAdapter(Activity, HODLeaveApprovalList);
                        listviewHodApprovalLeaves.Adapter = adapterHODApprovalLeaves;
                        // Once disabled, the button comes back only through the consolidated view,
                        // because the month callback re-enables it.
                        buttonApproveLeaves.Enabled = false;
                        buttonApproveLeaves.SetBackgroundResource(Resource.Drawable.rowitemwhite);
                        textviewHeader.Text = leaves.Count() + " leaves to be approved !";
                    }
                    else
                    {
                        // An empty list changes only the header. The pane and adapter from an
                        // earlier load stay as they were.
                        textviewHeader.Text = "No leaves to be approved !!!";
                    }

                }
                else
                {
                    // A null result clears the list and the rows the old adapter showed from it.
                    HODLeaveApprovalList.Clear();
                    adapterHODApprovalLeaves?.NotifyDataSetChanged();
                    linearlayoutViewConsolidatedleave.Visibility = ViewStates.Gone;
                    linearlayoutApproveLeave.Visibility = ViewStates.Visible;
                    textviewHeader.Text = "No leaves to be approved !!!";
                }


                // Every branch above falls through to here, so the dialog is dismissed on each
                // path.
                _pr.Dismiss();
            };

            // Current month and year as "MMM yyyy": a three-letter month name, then a four-digit
            // year.
            SelectedDateTime = DateTime.Now.ToString(@"MMM yyyy");

            buttonConsolidatedLeave.Click += delegate
            {
                // The picker calls back with the chosen month text, and all the loading work runs
                // inside that callback.
                DialogFragmentMonthYearPicker monthpicker = DialogFragmentMonthYearPicker.NewInstance(async delegate (string month)
                {
                    Toast.MakeText(this.Activity, month, ToastLength.Long).Show();
                    // Prefixing day 1 turns a month-and-year text into a parseable date, the first
                    // of that month. That date is then rewritten as "MMM yyyy" for the service
                    // call. Text the current culture cannot parse makes Convert.ToDateTime throw.
                    string selectedmonth = Convert.ToDateTime("1-" + month).ToString("MMM yyyy");

                    ProgressDialog _pr = new ProgressDialog(Activity);
                    _pr.SetMessage("Please Wait. ");
                    _pr.SetCancelable(false);
                    _pr.Show();

                    List<objConsolidatedLeaveView> cLeaveResult = await apl.GetEmpUnderHOD_Recommend_ConsolidatedLeaveView(sharedPref.empid, selectedmonth);
                    if (cLeaveResult != null)
                    {
                        if (cLeaveResult.Count() > 0)
                        {
                            consolidatedleaveList = cLeaveResult;
                            linearlayoutApproveLeave.Visibility = ViewStates.Gone;
                            linearlayoutViewConsolidatedleave.Visibility = ViewStates.Visible;
                            adapterHODConsolidatedLeaveView = new CustomHODConsolidatedLeaveAdapter(Activity, consolidatedleaveList);
                            listviewHodConsolidatedLeaveView.Adapter = adapterHODConsolidatedLeaveView;
                            textviewHeader.Text = "Consolidated Leaves for : " + month;

                        }
                        else
                        {
                            // An empty result hides both panes but leaves their earlier adapters
                            // bound.
                            linearlayoutApproveLeave.Visibility = ViewStates.Invisible;
                            linearlayoutViewConsolidatedleave.Visibility = ViewStates.Invisible;
                            textviewHeader.Text = "No Data found";
                        }

                    }

                    else
                    {
                        linearlayoutApproveLeave.Visibility = ViewStates.Invisible;
                        linearlayoutViewConsolidatedleave.Visibility = ViewStates.Invisible;
                        textviewHeader.Text = "No Data found";
                    }

                    // Runs whatever the result, so any finished consolidated lookup re-enables the
                    // approve button.
                    buttonApproveLeaves.Enabled = true;
                    buttonApproveLeaves.SetBackgroundResource(Resource.Drawable.rowitemblue);

                    _pr.Dismiss();

                });
                monthpicker.Show(FragmentManager, "DialogFragmentMonthYearPicker");
            };

            return _view;
        }

        /// <summary>
        /// Fetches pending leaves and replaces the list only on a non-null result. The bool tells
        /// the caller whether it did; no view is touched.
        /// </summary>
        private async Task<bool> GetLeaveHOD()
        {
            List<objGetEmployeeReturn> leaves = await apl.GetLeaveHOD(sharedPref.empid);
            if (leaves != null)
            {
                HODLeaveApprovalList = leaves;
                return true;
            }
            else return false;
        }

        private void DisplayAppliedLeaveTab()
        {
        }

        /// <summary>
        /// Hides the soft keyboard using the focused view's window token. With nothing focused, it
        /// does nothing.
        /// </summary>
        private void HideTheKeyboard()
        {
            var view = this.Activity.CurrentFocus;
            if (view != null)
            {
                InputMethodManager inputManager = (InputMethodManager)Activity.GetSystemService(Android.Content.Context.InputMethodService);
                inputManager.HideSoftInputFromWindow(view.WindowToken, HideSoftInputFlags.None);
            }
        }

        /// <summary>
        /// True when DateTime.Parse, under the current culture, accepts the text. Any exception
        /// counts as "not a date".
        /// </summary>
        private bool CheckDate(string date)
        {
            try
            {
                DateTime.Parse(date);
                return true;
            }
            catch { return false; }
        }
    }
}
