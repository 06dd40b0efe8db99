/*
 * Shows the time card of one employee over a date range, fetched once when the fragment is
 * created. OnCreate picks the employee and the range, calls the service and binds the result. The
 * employee is the signed-in one, or the stored sub-employee when that preference is on. The range
 * runs from the first of the current month to today, or is a stored range. OnCreateView binds the
 * kept adapter to each new view, so a rotation of the retained instance reuses the fetched data.
 */
using System;
using System.Net.Http;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using Newtonsoft.Json;
using SmartAndroidSln.AppBAL;
using SmartAndroidSln.CustomAdapterClass;
using SmartAndroidSln.Fragments.Units;
using SmartMISDAL.jsonobjects;
using Android.Runtime;
using Android.Content;
using Android.Graphics;
using System.Collections.Generic;
using Android.Locations;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using Android.Content.PM;
using AlertDialog = Android.App.AlertDialog;

namespace SmartAndroidSln.Fragments
{
    public class FragmentTimecard : Fragment
    {
        SharedPreferenceHelperClass sharedPref = new SharedPreferenceHelperClass();
        AppComLogic apl = new AppComLogic();
        ListView mListView;
        TextView textSubEmpName;
        List<objGetTimeCardreturn> timecardItems;
        TimeCardLVAdapter adapter;
        float mLastPosY;
        private string _empid;
        private string _usertype;
        Context globalContext;

        List<objGetTimeCardreturn> _objGetTimeCardreturn;
        View _view;
        public FragmentTimecard()
        {
            RetainInstance = true;
        }

        public override async void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            globalContext = this.Activity;
            ProgressDialog _pr = new ProgressDialog(globalContext);
            _pr.SetMessage("Fetching Data");
            _pr.SetCancelable(false);
            _pr.Show();

            // Default range: for example, opened on the 15th, it covers days 1 through 15 of the
            // current month.
            DateTime fromdate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1);
            DateTime todate = DateTime.Today;
            _empid = sharedPref.empid;
            _usertype = sharedPref.UserType;
            // Only the employee id switches to the sub-employee; the user type stays the signed-in
            // user's.
            if (sharedPref.IsSubEmpForTimeCardEnabled) _empid = sharedPref.Subempid;
            if (sharedPref.IsDateTimeSetByForEmp)
            {
                fromdate = Convert.ToDateTime(sharedPref.FromDate);
                todate = Convert.ToDateTime(sharedPref.ToDate);
                // The stored dates are saved again with false right after being read, before the
                // fetch starts.
                sharedPref.SetDateTimeForTimecard(sharedPref.FromDate, sharedPref.ToDate, false);
            }
            timecardItems = new List<objGetTimeCardreturn>();
            _objGetTimeCardreturn = await apl.GetTimecard(_empid, _usertype, fromdate, todate);

            // On a null result no adapter is set, the list stays empty, and the dialog is still
            // closed below.
            if (_objGetTimeCardreturn != null)
            {
                adapter = new TimeCardLVAdapter(globalContext, _objGetTimeCardreturn);
                // Looked up on the current _view so the adapter lands on the list now displayed.
                mListView = _view.FindViewById<ListView>(Resource.Id.lvTimeCardView);
                mListView.Adapter = adapter;
            }
            _pr.Dismiss();
        }
        public static FragmentTimecard NewInstance()
        {
            // Arguments is an empty bundle; OnCreate reads all its inputs from shared preferences.
            return new FragmentTimecard() { Arguments = new Bundle() ,
             
            };
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            _view = inflater.Inflate(Resource.Layout.fragmenttimecard, container, false);
            // A retained instance gets a new view after a rotation: the loaded card is put on it again.
            mListView = _view.FindViewById<ListView>(Resource.Id.lvTimeCardView);
            // adapter stays null until OnCreate's fetch returns data, so the first view can start
            // with an empty list.
            mListView.Adapter = adapter;
            // The sub-employee name is filled in only in sub-employee mode.
            if (sharedPref.IsSubEmpForTimeCardEnabled)
            {
                textSubEmpName = _view.FindViewById<TextView>(Resource.Id.textViewsubempname);
                textSubEmpName.Text = sharedPref.SubEmpNameForDisplay;
            }
            return _view;
        }

        public void OnDateSet(DatePicker view, int year, int monthOfYear, int dayOfMonth)
        {
            DateTime chosenDate = new DateTime(year, monthOfYear + 1, dayOfMonth);
        }
    }
}
