/*
 * Fills a dashboard with four panels (HL, TC, PL and Reg), each showing a count and a description
 * from the service's widget data for the signed-in user. OnCreate fetches that data once through
 * AppComLogic.Dashboard_WidgetData, keeps it in dashboarddata and writes it into the panels.
 * OnCreateView inflates the layout, hides every panel and link button, then redraws the panels
 * from dashboarddata, so a retained instance can rebuild its view without fetching again.
 * GetEmployeesList loads the subordinate employees for the current month and opens a picker
 * dialog. The chosen employee is stored in shared preferences and the activity switches to
 * FragmentTimecard.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Locations;
using Android.OS;
using Android.Provider;
using Android.Support.V4.Widget;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using Java.Lang;

using SmartAndroidSln;
using SmartAndroidSln.Activities;
using SmartAndroidSln.AppBAL;
using SmartAndroidSln.CustomAdapterClass;
using SmartAndroidSln.Fragments.Units;
using SmartMISDAL;
using SmartMISDAL.jsonobjects;

namespace SmartAndroidSln.Fragments
{
    public class FragmentDashboard : Fragment
    {
        Android.Views.View _view;
        Android.Content.Context globalContext;

        TextView textViewInfoHLCount, textViewInfoHLDescription, TextViewInfoHLLinkLabel;
        TextView textViewInfoTCCount, textViewInfoTCDescription, textViewInfoTCLinkLabel;
        TextView textViewInfoPLCount, textViewInfoPLDescription, textViewInfoPLLinkLabel;
        TextView textViewInfoRegCount, textViewInfoRegDescription, textViewInfoRegLinkLabel;

        LinearLayout linearlayoutHolidayList, linearlayoutTimecarddata, linearlayoutPL, linearlayoutRegData;
        Button btnInfoHLLinkLabel, btnInfoTCLinkLabel, btnInfoPLLinkLabel, btnInfoRegLinkLabel;

        /// <summary>
        /// Holds the subordinate list from the latest GetEmployeesList call. The picker callback
        /// searches this field, not a local copy, so a later call replaces the list the callback
        /// sees.
        /// </summary>
        List<objGetEmployeeReturn> _objGetEmployeeReturn;
        SharedPreferenceHelperClass sharedPref = new SharedPreferenceHelperClass();
        AppComLogic apl = new AppComLogic();
        /// <summary>
        /// Starts as an empty object, so the null checks in OnCreateView hide every panel until a
        /// fetch succeeds. OnCreate replaces it with the whole service result, not field by field.
        /// </summary>
        objGetEmployeeReturn dashboarddata = new objGetEmployeeReturn();
        public FragmentDashboard()
        {
            // A retained fragment is kept when its activity is recreated, so OnCreate and its
            // fetch do not run again. Only OnCreateView runs, which is why it replays
            // dashboarddata.
            RetainInstance = true;
        }

        /// <summary>
        /// This runs before OnCreateView, yet it writes to views that OnCreateView looks up. It
        /// only works because the await returns after the view exists. If the fetch finished first,
        /// the view fields would be null, and the catch would close the dialog and show the error.
        /// </summary>
        public override async void OnCreate(Bundle savedInstanceState)
        {
            // Declared outside the try so the catch can close the dialog. It is still null if an
            // exception comes before construction, hence pr?.Dismiss() there.
            ProgressDialog pr = null;
            try
            {
                base.OnCreate(savedInstanceState);

                base.OnCreate(savedInstanceState);
                globalContext = Activity;
                pr = new ProgressDialog(Activity);
                pr.SetMessage("Please wait...");
                pr.SetCancelable(false);
                pr.Show();

                // Any other user type skips the fetch. The dialog is shown and closed straight
                // away, and every panel stays hidden as OnCreateView set it.
                if (sharedPref.UserType == "EMPLOYEE" || sharedPref.UserType == "HOD"
                    || sharedPref.UserType == "RECOMMEND")
                {

                    // Both the employee id and the user type come from shared preferences, so this
                    // reflects whoever is stored at the moment the fragment is created.
                    var tskGetDashboard = await apl.Dashboard_WidgetData(sharedPref.empid, sharedPref.UserType);
                    // A null result leaves dashboarddata and the panels as they were, with no
                    // message to the user.
                    if (tskGetDashboard != null)
                    {
                        this.dashboarddata = tskGetDashboard;

                        // Only the exact string "-1" hides a panel, and any other value is shown
                        // as text. For example, "4" makes the panel visible with "4" as its count,
                        // and "-1" sets it to Gone. The same test repeats for TC, PL and Reg
                        // below.
                        if (tskGetDashboard.InfoHLCount != "-1")
                        {
                            linearlayoutHolidayList.Visibility = ViewStates.Visible;
                            textViewInfoHLCount.Text = tskGetDashboard.InfoHLCount;
                            textViewInfoHLDescription.Text = dashboarddata.InfoHLDescription;
                        }
                        else
                        {
                            linearlayoutHolidayList.Visibility = ViewStates.Gone;
                        }

                        if (tskGetDashboard.InfoTCCount != "-1")
                        {
                            linearlayoutTimecarddata.Visibility = ViewStates.Visible;
                            textViewInfoTCCount.Text = tskGetDashboard.InfoTCCount;
                            textViewInfoTCDescription.Text = dashboarddata.InfoTCDescription;
                        }
                        else
                        {
                            linearlayoutTimecarddata.Visibility = ViewStates.Gone;
                        }

                        if (tskGetDashboard.InfoPLCount != "-1")
                        {
                            linearlayoutPL.Visibility = ViewStates.Visible;
                            textViewInfoPLCount.Text = tskGetDashboard.InfoPLCount;
                            textViewInfoPLDescription.Text = dashboarddata.InfoPLDescription;
                        }
                        else
                        {
                            linearlayoutPL.Visibility = ViewStates.Gone;
                        }

                        if (tskGetDashboard.InfoRegCount != "-1")
                        {
                            linearlayoutRegData.Visibility = ViewStates.Visible;
                            textViewInfoRegCount.Text = tskGetDashboard.InfoRegCount;
                            textViewInfoRegDescription.Text = dashboarddata.InfoRegDescription;
                        }
                        else
                        {
                            linearlayoutRegData.Visibility = ViewStates.Gone;
                        }

                }

            }
            // This is inside the try, so an exception above skips it; the catch closes the
            // non-cancelable dialog then.
            pr.Dismiss();
            }
            catch (System.Exception ex)
            {
                // Errors are logged at debug level and shown to the user.
                Android.Util.Log.Debug("Dashboard", ex.Message);
                pr?.Dismiss();
                Toast.MakeText(Activity, ex.Message, ToastLength.Long).Show();
            }
        }



        /// <summary>
        /// Has no try/catch, unlike OnCreate, so a failing fetch ends the method before the dialog
        /// is dismissed.
        /// </summary>
        internal async void GetEmployeesList()
        {
            ProgressDialog pr = new ProgressDialog(Activity);
            pr.SetMessage("Fetching Data of SubEmployess");
            pr.SetCancelable(false);
            pr.Show();

            // Builds the span from the first to the last day of the current month. Adding one
            // month to the 1st and taking away one day gives the month's last day, for example the
            // 30th in a 30-day month or the 28th or 29th in February.
            DateTime date1 = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1);
            DateTime date2 = date1.AddMonths(1).AddDays(-1);
            _objGetEmployeeReturn = await apl.GetEmployeesList(sharedPref.empid, sharedPref.UserType, sharedPref.UserId, date1, date2);



            pr.Dismiss();

            // The picked employee's time card is shown in place of the dashboard.
            DialogFragmentTimecardEmployeeSelection dialog = DialogFragmentTimecardEmployeeSelection.NewInstance(delegate (string empdisplay)
            {
                sharedPref.IsSubEmpForTimeCardEnabled = true;
                // Finds the first entry whose empdisplay equals the picked text. If two entries
                // share a display text, the first one's empid is used.
                sharedPref.Subempid = _objGetEmployeeReturn.Find(e => e.empdisplay == empdisplay).empid;
                sharedPref.SubEmpNameForDisplay = empdisplay;
                ((DashboardActivity)Activity).ShowFragment(new FragmentTimecard());
            });
            // The list goes to the dialog through a public field before Show, so the dialog lists
            // the same entries the callback searches.
            dialog._objGetEmployeeReturn = _objGetEmployeeReturn;
            dialog.Show(FragmentManager, "DialogFragmentTimecardEmployeeSelection");
        }
        /// <summary>
        /// Only calls the base method, so this fragment adds no menu items.
        /// </summary>
        public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
            base.OnCreateOptionsMenu(menu, inflater);
        }

        public override Android.Views.View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // attachToRoot is false, so the container only provides layout parameters, and the
            // fragment system adds the view itself.
            _view = inflater.Inflate(Resource.Layout.FDashboardLayout, container, false);
            textViewInfoHLCount = _view.FindViewById<TextView>(Resource.Id.fagmet_dashboard_info_HL_count);
            textViewInfoHLDescription = _view.FindViewById<TextView>(Resource.Id.fagmet_dashboard_info_HL_Description);
            textViewInfoTCCount = _view.FindViewById<TextView>(Resource.Id.fagmet_dashboard_info_TC_count);
            textViewInfoTCDescription = _view.FindViewById<TextView>(Resource.Id.fagmet_dashboard_info_TC_Description);
            textViewInfoPLCount = _view.FindViewById<TextView>(Resource.Id.fagmet_dashboard_info_PL_count);
            textViewInfoPLDescription = _view.FindViewById<TextView>(Resource.Id.fagmet_dashboard_info_PL_Description);
            textViewInfoRegCount = _view.FindViewById<TextView>(Resource.Id.fagmet_dashboard_info_Reg_count);
            textViewInfoRegDescription = _view.FindViewById<TextView>(Resource.Id.fagmet_dashboard_info_Reg_Description);

            linearlayoutHolidayList = _view.FindViewById<LinearLayout>(Resource.Id.fagmet_dashboard_ll_HolidatList_layout);
            linearlayoutTimecarddata = _view.FindViewById<LinearLayout>(Resource.Id.fagmet_dashboard_LL_TC_layout);
            linearlayoutPL = _view.FindViewById<LinearLayout>(Resource.Id.fagmet_dashboard_LL_PL_layout);
            linearlayoutRegData = _view.FindViewById<LinearLayout>(Resource.Id.fagmet_dashboard_LL_Reg_layout);

            btnInfoHLLinkLabel = _view.FindViewById<Button>(Resource.Id.fragmet_dashboard_info_HL_linklabel);
            btnInfoTCLinkLabel = _view.FindViewById<Button>(Resource.Id.fragmet_dashboard_info_TC_linklabel);
            btnInfoPLLinkLabel = _view.FindViewById<Button>(Resource.Id.fragmet_dashboard_info_PL_linklabel);
            btnInfoRegLinkLabel = _view.FindViewById<Button>(Resource.Id.fragmet_dashboard_info_Reg_linklabel);

            linearlayoutHolidayList.Visibility = ViewStates.Gone;
            // Every panel starts hidden. Only the replay below, or a later OnCreate completion,
            // makes one visible.
            linearlayoutTimecarddata.Visibility = linearlayoutPL.Visibility = linearlayoutRegData.Visibility = ViewStates.Gone;

            // A retained instance gets a new view after a rotation: the panels of the data loaded
            // before show again, by the same "-1" rule as in OnCreate.
            if (dashboarddata.InfoHLCount != null && dashboarddata.InfoHLCount != "-1") { linearlayoutHolidayList.Visibility = ViewStates.Visible; textViewInfoHLCount.Text = dashboarddata.InfoHLCount; textViewInfoHLDescription.Text = dashboarddata.InfoHLDescription; }
            if (dashboarddata.InfoTCCount != null && dashboarddata.InfoTCCount != "-1") { linearlayoutTimecarddata.Visibility = ViewStates.Visible; textViewInfoTCCount.Text = dashboarddata.InfoTCCount; textViewInfoTCDescription.Text = dashboarddata.InfoTCDescription; }
            if (dashboarddata.InfoPLCount != null && dashboarddata.InfoPLCount != "-1") { linearlayoutPL.Visibility = ViewStates.Visible; textViewInfoPLCount.Text = dashboarddata.InfoPLCount; textViewInfoPLDescription.Text = dashboarddata.InfoPLDescription; }
            if (dashboarddata.InfoRegCount != null && dashboarddata.InfoRegCount != "-1") { linearlayoutRegData.Visibility = ViewStates.Visible; textViewInfoRegCount.Text = dashboarddata.InfoRegCount; textViewInfoRegDescription.Text = dashboarddata.InfoRegDescription; }

            // The four link buttons are always hidden, whatever data has been loaded.
            btnInfoHLLinkLabel.Visibility = btnInfoTCLinkLabel.Visibility = btnInfoPLLinkLabel.Visibility = btnInfoRegLinkLabel.Visibility = ViewStates.Gone;

            return _view;
        }
    }
}
