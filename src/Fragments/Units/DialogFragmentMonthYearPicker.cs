/*
 * Lets the user pick a month and a year from two lists and returns them as one "Month-Year"
 * string. Each item click records that choice and updates the button, which is relabeled as each
 * part is chosen and enabled once both are set. Pressing the button passes the string to the
 * callback given to NewInstance and dismisses the dialog. Any dismissal also raises DialogClosed
 * with the month and year given separately.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

using SmartAndroidSln.CustomAdapterClass;
using Android.Provider;

namespace SmartAndroidSln.Fragments.Units
{
    public class DialogFragmentMonthYearPicker : DialogFragment
    {
        ArrayList Months;
        ArrayList Years;

        Button btnConsolidatedview;

        /// <summary>
        /// Defaults to an empty delegate, so invoking it is harmless when the dialog was built
        /// without NewInstance.
        /// </summary>
        Action<string> _monthSelectedHandler = delegate { };
        DialogFragMoreEventArgs _DialogFragMoreEventArgs;

        /// <summary>
        /// Each stays empty until its list is clicked; both feed the button label and the returned
        /// string.
        /// </summary>
        public string _month = string.Empty;
        public string _year = string.Empty;
        public string stringval { get; set; }

        internal static DialogFragmentMonthYearPicker NewInstance(Action<string> onMonthSelected)
        {
            return new DialogFragmentMonthYearPicker { _monthSelectedHandler = onMonthSelected };
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            _DialogFragMoreEventArgs = new DialogFragMoreEventArgs();
            this.SetStyle(DialogFragmentStyle.NoTitle, 0);
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout._fragmonthandyearselect, container, false);
            ListView listViewMonth = view.FindViewById<ListView>(Resource.Id.lvFragmenthMonthSelection);
            ListView listViewYear = view.FindViewById<ListView>(Resource.Id.lvFragmenthYearSelection);
            btnConsolidatedview = view.FindViewById<Button>(Resource.Id.btnGetConsolidatedView);

            var monthList = new List<String>() { "January", "February", "March", "April", "May", "June", "July", "August", "September", "October", "November", "December" };
            // The years from 2016 up to the current one can be chosen.
            var YearList = Enumerable.Range(2016, DateTime.Now.Year - 2015).Select(y => y.ToString()).ToList();

            // Enumerable.Range takes a start and a count. In year Y the count is Y - 2015, so the
            // years listed run from 2016 through Y, oldest first.
            CustomMonthYearAdapter _customAdapterMonth = new CustomMonthYearAdapter(Activity, monthList);
            listViewMonth.Adapter = _customAdapterMonth;

            listViewMonth.ItemClick += delegate(object sender, AdapterView.ItemClickEventArgs e)
            {
                // e.Position indexes the same list the adapter was built from, so it maps straight
                // to the clicked name.
                _month = monthList[e.Position];
                EnableConsolidateButton(_month, _year);
            };

            CustomMonthYearAdapter _customAdapterYear = new CustomMonthYearAdapter(Activity, YearList);
            listViewYear.Adapter = _customAdapterYear;

            listViewYear.ItemClick += delegate(object sender, AdapterView.ItemClickEventArgs e)
            {
                _year = YearList[e.Position];
                EnableConsolidateButton(_month, _year);
            };

            btnConsolidatedview.Click += delegate
            {
                // Example: choosing March and year Y passes "March-Y" to the callback.
                _monthSelectedHandler(_month + "-" + _year);
                this.Dismiss();
            };
            
            return view;
        }

        /// <summary>
        /// Relabels only when at least one part is set; month alone gives "View : March - Year".
        /// With both parts set it also applies the enabled background and enables the button, and
        /// nothing here disables it again.
        /// </summary>
        private void EnableConsolidateButton(String _month, String _year)
        {
            if (string.IsNullOrEmpty(_month) && !string.IsNullOrEmpty(_year))
            {
                btnConsolidatedview.Text = "View : Month - " + _year;
            }
            if (!string.IsNullOrEmpty(_month) && string.IsNullOrEmpty(_year))
            {
                btnConsolidatedview.Text = "View : " + _month + " - Year";
            }
            if (!string.IsNullOrEmpty(_month) && !string.IsNullOrEmpty(_year))
            {
                btnConsolidatedview.Text = "View : " + _month + " - " + _year;
                btnConsolidatedview.SetBackgroundResource(Resource.Drawable.ProceedBtnEnableResource);
                btnConsolidatedview.Enabled = true;
            }
        }
        
        public event EventHandler<DialogFragMoreEventArgs> DialogClosed;

        /// <summary>
        /// Runs on any dismissal, not only after the button. With nothing chosen, subscribers get
        /// ReturnValue "-" and an empty month and year.
        /// </summary>
        public override void OnDismiss(IDialogInterface dialog)
        {
            base.OnDismiss(dialog);

            if (DialogClosed != null)
            {
                // Subscribers get the chosen month and year, and the "Month-Year" text the handler gets.
                DialogClosed(this, new DialogFragMoreEventArgs { ReturnValue = _month + "-" + _year, SelectedMonth = _month, SelectedYear = _year });
            }
        }
    }
}
