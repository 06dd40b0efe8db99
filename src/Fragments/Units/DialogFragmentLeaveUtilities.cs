/*
 * Shows one of four lists in a title-less dialog: financial-year leaves, compensatory-off dates,
 * applied leaves or regularized records. Before the view is created, the caller fills the matching
 * internal list and sets dialogType, and also noOfDaysApplicable for comp-off. OnCreateView reads
 * these once to pick an adapter, a ListView and a heading. Every section starts hidden and only
 * the chosen one is made visible. In the comp-off case, a button closes the dialog only when the
 * number of dates saved as JSON in shared preferences equals noOfDaysApplicable.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using SmartAndroidSln.CustomAdapterClass;
using SmartMISDAL.jsonobjects;
using SmartAndroidSln.AppBAL;

namespace SmartAndroidSln.Fragments.Units
{
    public class DialogFragmentLeaveUtilities : DialogFragment
    {
        /// <summary>
        /// The caller assigns these lists. The financial-year and comp-off lists are null-checked
        /// before use, while the applied-leave and regularization lists go to their adapters
        /// without a check.
        /// </summary>
        internal List<objGetEmployeeReturn> _empFinancialYEarLeavesList = new List<objGetEmployeeReturn>();
        internal List<objGetEmployeeReturn> _empCompOffList = new List<objGetEmployeeReturn>();
        internal List<objGetEmployeeReturn> _empAppliedLeaveList = new List<objGetEmployeeReturn>();
        internal List<objGetEmployeeReturn> _regularizationEntryList = new List<objGetEmployeeReturn>();

        private TextView textviewheading;
        private ListView ListViewFragLeaveUtilities;
        private HorizontalScrollView hsvEmpFinacialLeaveView;
        private HorizontalScrollView hsvEmpCompOffView;
        private HorizontalScrollView hsvEmpAppliedLeaveView;
        private HorizontalScrollView hsvEmpRegularizedEntryListView;
        private Button btnGetCompOffSelectedLeaves;

        /// <summary>
        /// Must exactly match one of the four strings tested in OnCreateView. Any other value
        /// leaves every section hidden and the heading as the layout sets it.
        /// </summary>
        internal string dialogType;
        /// <summary>
        /// The number of comp-off dates that must be saved as selected before the comp-off button
        /// will dismiss the dialog.
        /// </summary>
        internal int noOfDaysApplicable;

        private CustomFinancialYearLeavesAdapter adapterFinancialYear;
        private CustomCompOffLeavesAdapter adapterCompOffList;
        private CustomAppliedLeavesAdapter adapterAppliedLeaves;
        private CustomRegularizedEntryListAdapter adapterRegularizedEntryList;

        private SharedPreferenceHelperClass sharedPref = new SharedPreferenceHelperClass();
        private Action<string> _empSelectedHandler = delegate {};

        public DialogFragmentLeaveUtilities()
        {
            this.RetainInstance = true; //Important to retain fragment during the activity is changed.
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            // The style is set before base.OnCreate, while the dialog has not yet been created.
            this.SetStyle(DialogFragmentStyle.NoTitle, 0);
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout._fragleaveutilities, container, false);
            this.textviewheading = view.FindViewById<TextView>(Resource.Id.textviewfragfinancialLeavesheading);
            this.btnGetCompOffSelectedLeaves = view.FindViewById<Button>(Resource.Id.btnfrgcompoffgetdata);
            this.hsvEmpFinacialLeaveView = view.FindViewById<HorizontalScrollView>(Resource.Id.hsvfragemployeeviewall);
            this.hsvEmpCompOffView = view.FindViewById<HorizontalScrollView>(Resource.Id.hsvfragEmpAvailableCompOff);
            this.hsvEmpAppliedLeaveView = view.FindViewById<HorizontalScrollView>(Resource.Id.hsvfragempappliedleaves);
            this.hsvEmpRegularizedEntryListView = view.FindViewById<HorizontalScrollView>(Resource.Id.hsfragRegularizedEntryList);

            // Everything starts hidden so that at most one section shows, chosen by dialogType
            // below.
            hsvEmpFinacialLeaveView.Visibility = ViewStates.Gone;
            hsvEmpCompOffView.Visibility = ViewStates.Gone;
            hsvEmpAppliedLeaveView.Visibility = ViewStates.Gone;
            hsvEmpRegularizedEntryListView.Visibility = ViewStates.Gone;
            btnGetCompOffSelectedLeaves.Visibility = ViewStates.Gone;
            
            // ------- Finanaical Year Leaves

            if (dialogType == "ShowFinancialYearLeaves" && _empFinancialYEarLeavesList != null)
            {
                // This section is shown even for an empty list, whereas the comp-off section needs
                // at least one entry.
                this.adapterFinancialYear = new CustomFinancialYearLeavesAdapter(Activity, _empFinancialYEarLeavesList);
                this.ListViewFragLeaveUtilities = view.FindViewById<ListView>(Resource.Id.lvleavesFragmentview);
                this.ListViewFragLeaveUtilities.Adapter = adapterFinancialYear;
                // The heading uses the device's current calendar year; in year Y it reads
                // "Financial Year Y".
                textviewheading.Text = "Financial Year " + Convert.ToString(DateTime.Now.Year);

                hsvEmpCompOffView.Visibility = ViewStates.Gone;
                hsvEmpFinacialLeaveView.Visibility = ViewStates.Visible;
            }

            // ------- EMPLOYEE COMP OFF LEAVES

            if (dialogType == "ShowCompOffList" && _empCompOffList != null && _empCompOffList.Count > 0)
            {
                this.adapterCompOffList = new CustomCompOffLeavesAdapter(Activity, _empCompOffList);
                this.ListViewFragLeaveUtilities = view.FindViewById<ListView>(Resource.Id.lvfragemployeecompoff);
                this.ListViewFragLeaveUtilities.Adapter = adapterCompOffList;
                // Multiple choice lets several dates be checked. The button below reads the
                // selection from shared preferences, not from the ListView.
                this.ListViewFragLeaveUtilities.ChoiceMode = Android.Widget.ChoiceMode.Multiple;
                textviewheading.Text = "Compensatory Off";

                hsvEmpCompOffView.Visibility = ViewStates.Visible;
                hsvEmpFinacialLeaveView.Visibility = ViewStates.Gone;
                btnGetCompOffSelectedLeaves.Visibility = ViewStates.Visible;

                btnGetCompOffSelectedLeaves.Click += delegate
                {
                    try
                    {
                        var selectedList = new List<objGetEmployeeReturn>();
                        // The selected dates are expected as a JSON list in shared preferences. A
                        // missing or unreadable value makes this or the Count check below fail,
                        // which ends in the error toast.
                        var deserializedList = JsonConvert.DeserializeObject<List<objGetEmployeeReturn>>(sharedPref.serializedSelectedCompoffDate);

                        // Example: with noOfDaysApplicable 2, two saved dates dismiss the dialog,
                        // while one or three show the "only 2 no. of days" toast. With a value of
                        // 0 or less, a mismatch shows no message at all.
                        if (deserializedList.Count == noOfDaysApplicable)
                        {
                            this.Dismiss();
                        }
                        else
                        {
                            if (noOfDaysApplicable == 1)
                            {
                                Toast.MakeText(Activity, "You are applicable for selecting only " + noOfDaysApplicable + " day", ToastLength.Long).Show();
                            }

                            if (noOfDaysApplicable > 1)
                            {
                                Toast.MakeText(Activity, "You are applicable for selecting only " + noOfDaysApplicable + " no. of days", ToastLength.Long).Show();
                            }
                        }
                        
                    }
                    catch (Exception ex)
                    {
                        // Any exception in the handler becomes this fixed toast, and the dialog
                        // stays open.
                        Toast.MakeText(Activity, "Error No:kloaus127", ToastLength.Long).Show();
                    }
                };
            }

            // ------- APPLIED EMPLOYEE LEAVE LIST

            if (this.dialogType == "ShowAppliedLeaves")
            {
                // The applied-leave and regularization sections follow the same pattern: their own
                // ListView id, adapter and heading, with one scroll container made visible.
                this.adapterAppliedLeaves = new CustomAppliedLeavesAdapter(Activity, _empAppliedLeaveList);
                this.ListViewFragLeaveUtilities = view.FindViewById<ListView>(Resource.Id.lvfragemployeEappliedleave);
                this.ListViewFragLeaveUtilities.Adapter = adapterAppliedLeaves;
                textviewheading.Text = "Your Applied Leaves";

                hsvEmpAppliedLeaveView.Visibility = ViewStates.Visible;
            }

            if (this.dialogType == "ShowRegularizedList")
            {
                this.adapterRegularizedEntryList = new CustomRegularizedEntryListAdapter(Activity, _regularizationEntryList);
                this.ListViewFragLeaveUtilities = view.FindViewById<ListView>(Resource.Id.lvRegularizedEntryList);
                this.ListViewFragLeaveUtilities.Adapter = adapterRegularizedEntryList;
                textviewheading.Text = "Your Regularized Records";

                hsvEmpRegularizedEntryListView.Visibility = ViewStates.Visible;
            }

            return view;
        }

        internal static DialogFragmentLeaveUtilities NewInstance(Action<string> p)
        {
            // The callback is stored through an object initializer after the constructor has set
            // RetainInstance. The caller still sets the lists and dialogType afterwards.
            return new DialogFragmentLeaveUtilities { _empSelectedHandler = p };
        }
    }
}
