/*
 * Lets an HOD switch between two lists: pending regularization approvals and a consolidated
 * regularization view for a chosen month. The approval button loads the pending list through
 * GetHodRegApprovalList, which also caches the list as JSON in shared preferences. The
 * consolidated button opens a month picker and loads that month's list. Each load creates a new
 * adapter, shows one list layout, hides the other and updates the title. The two handlers share
 * the approval button's state: a non-empty approval load disables it, and every consolidated load
 * re-enables it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Newtonsoft.Json;
using SmartAndroidSln.AppBAL;
using SmartAndroidSln.CustomAdapterClass;
using SmartMISDAL;
using SmartMISDAL.jsonobjects;

namespace SmartAndroidSln.Fragments
{
    public class FragmentHODRegApproval : Fragment
    {
        Button btnHodRegularizationApproval;
        Button btnHodViewCosolidatedView;

        LinearLayout linearLayoutRegHodApproval;
        LinearLayout linearLayoutRegHODConsolidatedView;

        TextView textViewRegFragTitle;

        ListView listviewRegHODApprovalList;
        ListView listviewHODRegConsolidatedList;

        CustomHODApprovalRegularizationAdapter adapterCustomHODApprovalRegularization;
        CustomHODConsolidatedRegularizationViewAdapter adapterCustomHODConsolidatedRegularization;

        Android.Views.View _view;
        Android.Content.Context globalContext;


        public string SelectedDateTime;

        SharedPreferenceHelperClass sharedPref = new SharedPreferenceHelperClass();
        AppComLogic apl = new AppComLogic();

        List<objGetEmployeeReturn> HODRegApprovalList = new List<objGetEmployeeReturn>();
        List<objConsolidatedLeaveView> HODRegconsolidatedList = new List<objConsolidatedLeaveView>();
        /// <summary>
        /// Keeps the fragment instance, and so both list fields, when the activity is recreated.
        /// </summary>
        public FragmentHODRegApproval()
        {
            RetainInstance = true;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            globalContext = Activity;
            // Written on every create, these overwrite whatever TranType and ModuleName were
            // stored before this screen opened.
            sharedPref.TranType = "0";
            sharedPref.ModuleName = "HODLeaveApproval";
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container,
                              Bundle savedInstanceState)
        {
            _view = inflater.Inflate(Resource.Layout.FRegularizationHODApprovalView, container, false);

            linearLayoutRegHodApproval = _view.FindViewById<LinearLayout>(Resource.Id.frg_main_hod_regularization_approval_layout);
            linearLayoutRegHODConsolidatedView = _view.FindViewById<LinearLayout>(Resource.Id.frg_main_hod_consolidatedview_layout);

            textViewRegFragTitle = _view.FindViewById<TextView>(Resource.Id.frg_main_hod_fragmenttitle);
            btnHodRegularizationApproval = _view.FindViewById<Button>(Resource.Id.frg_main_hod_btn_regularizationapproval);
            btnHodViewCosolidatedView = _view.FindViewById<Button>(Resource.Id.frg_main_hod_btn_consolidatedview);

            listviewRegHODApprovalList = _view.FindViewById<ListView>(Resource.Id.frg_main_listview_hodapproval);
            listviewHODRegConsolidatedList = _view.FindViewById<ListView>(Resource.Id.frg_main_listview_hodconsolidatedview);

            // Both list layouts stay hidden until one of the buttons loads data.
            linearLayoutRegHodApproval.Visibility = ViewStates.Gone;
            linearLayoutRegHODConsolidatedView.Visibility = ViewStates.Gone;

          

            // Runs again on every click while the button is enabled, fetching a fresh list each
            // time.
            btnHodRegularizationApproval.Click += async delegate
            {
                ProgressDialog _pr = new ProgressDialog(Activity);
                _pr.SetMessage("Please Wait. ");
                _pr.SetCancelable(false);
                _pr.Show();

                // Admin user types get no list; only the dialog is shown and then closed.
                if (sharedPref.UserType != "SUPERADMIN" && sharedPref.UserType != "ADMIN")
                {
                    // empid is stored as a string and converted to an int here, then back to a
                    // string inside GetHodRegApprovalList.
                    HODRegApprovalList = await GetHodRegApprovalList(Convert.ToInt32(sharedPref.empid));
                    // A null result from the service is treated like an empty one.
                    if (HODRegApprovalList != null && HODRegApprovalList.Count > 0)
                    {

                        linearLayoutRegHodApproval.Visibility = ViewStates.Visible;
                        linearLayoutRegHODConsolidatedView.Visibility = ViewStates.Gone;

                        adapterCustomHODApprovalRegularization = new CustomHODApprovalRegularizationAdapter(Activity, HODRegApprovalList);

                        listviewRegHODApprovalList.Adapter = adapterCustomHODApprovalRegularization;

                        // A non-empty load disables the button and switches to the accent
                        // background. Only the consolidated-view callback turns it back on.
                        btnHodRegularizationApproval.Enabled = false;
                        btnHodRegularizationApproval.SetBackgroundResource(Resource.Drawable.layout_background_green_round_corner_accent);


                        // Picks singular or plural: a count of 1 gives "1 approval pending !" and
                        // a count of 3 gives "3 approvals pending !".
                        if (HODRegApprovalList.Count() == 1)
                            textViewRegFragTitle.Text = HODRegApprovalList.Count() + " approval pending !";
                        else
                            textViewRegFragTitle.Text = HODRegApprovalList.Count() + " approvals pending !";
                    }
                    else
                    {
                        // On an empty or null result the layouts and the button are left
                        // unchanged, and only the title changes.
                        textViewRegFragTitle.Text = "No new Regularizations to be approved !!!";
                    }
                }
                _pr.Dismiss();
            };


            // Set to the current month as a three-letter month and four-digit year each time the
            // view is created.
            SelectedDateTime = DateTime.Now.ToString("MMM yyyy");

            btnHodViewCosolidatedView.Click += (sender, e) =>
            {


                Fragments.Units.DialogFragmentMonthYearPicker.NewInstance(async delegate (string month) 
                {
                    Toast.MakeText(Activity, month, ToastLength.Long).Show();
                    // The picked value gets "1-" in front so it parses, under the current culture,
                    // as the first day of that month. It is then reformatted to the three-letter
                    // month and four-digit year form that is sent to the service.
                    string d = Convert.ToDateTime("1-" + month).ToString("MMM yyyy");
                    ProgressDialog _pr = new ProgressDialog(Activity);
                    _pr.SetMessage("Please Wait. ");
                    _pr.SetCancelable(false);
                    _pr.Show();


                    // Passes the stored empid string directly, unlike the approval path, which
                    // converts it to an int first.
                    var returnedlist = await apl.GetEmpUnderHOD_ConsolidatedRegularizationView(sharedPref.empid, d);
                    if (returnedlist != null)
                    {
                        if (returnedlist.Count() > 0)
                        {
                            HODRegconsolidatedList = returnedlist;
                            linearLayoutRegHodApproval.Visibility = ViewStates.Gone;
                            linearLayoutRegHODConsolidatedView.Visibility = ViewStates.Visible;
                            adapterCustomHODConsolidatedRegularization = new CustomHODConsolidatedRegularizationViewAdapter(Activity, HODRegconsolidatedList);
                            listviewHODRegConsolidatedList.Adapter = adapterCustomHODConsolidatedRegularization;
                            textViewRegFragTitle.Text = " Regularization View  : " + month;

                        }
                        else
                        {
                            // Invisible, unlike Gone, keeps the space of both layouts while hiding
                            // their contents. Null and empty results are handled alike.
                            linearLayoutRegHodApproval.Visibility = ViewStates.Invisible;
                            linearLayoutRegHODConsolidatedView.Visibility = ViewStates.Invisible;
                            textViewRegFragTitle.Text = "No Data found";
                        }
                    }
                    else
                    {
                        linearLayoutRegHodApproval.Visibility = ViewStates.Invisible;
                        linearLayoutRegHODConsolidatedView.Visibility = ViewStates.Invisible;
                        textViewRegFragTitle.Text = "No Data found";
                    }

                    // Runs whatever the outcome, undoing the disabled state and accent background
                    // set after a non-empty approval load.
                    btnHodRegularizationApproval.Enabled = true;
                    btnHodRegularizationApproval.SetBackgroundResource(Resource.Drawable.layout_background_green_round_corner);
                    _pr.Dismiss();
                }
                ).Show(FragmentManager, "DialogFragmentMonthYearPicker");

            };

            return _view;
        }


        /// <summary>
        /// Fetches the pending list and caches it as JSON in shared preferences before returning. A
        /// null result is stored as the JSON text "null" and returned as null.
        /// </summary>
        private async Task<List<objGetEmployeeReturn>> GetHodRegApprovalList(int empid)
        {
            var returnlist = await apl.Reg_GetHodRegApprovalList(empid.ToString());

            sharedPref.serializedEmpRegularizedManualEntryList = JsonConvert.SerializeObject(returnlist);

            return returnlist;
        }
    }
}
