/*
 * Shows a date picker dialog and passes the chosen date as text, made of the day, short month name
 * and year, to a callback supplied through NewInstance. Callers set the public fields before
 * showing it: a title, a lower bound and a type that adds fixed limits.
 */
using System;
using Android.App;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Widget;
using SmartAndroidSln.Activities;

namespace SmartAndroidSln.Fragments.Units
{
	public class DatePickerFragment : DialogFragment,
									  DatePickerDialog.IOnDateSetListener
	{
        public static readonly string TAG = "X:" + typeof(DatePickerFragment).Name.ToUpper();
        /// <summary>
        /// Starts as a no-op, so OnDateSet can call it even when the fragment was not made through
        /// NewInstance.
        /// </summary>
        Action<string> _dateSelectedHandler = delegate { };
        public string Settitle;
        public string datepickertype;
        /// <summary>
        /// This default marks the bound as unset; only a different value applies a minimum date.
        /// </summary>
        public DateTime setdateFrom = new DateTime(1970,1,1);
        public DateTime setdateTo = new DateTime(1970, 1, 1);
        public Boolean EnableDateafter; 
        public void OnDateSet(DatePicker view, int year, int monthOfYear, int dayOfMonth)
        {

            // Android reports months starting at zero, hence the +1; for example, monthOfYear 0
            // with day 5 gives "5 Jan" followed by the year.
            DateTime time = new DateTime(year, monthOfYear + 1, dayOfMonth);
            string textMsg = dayOfMonth + " " + time.ToString("MMM") + " " + year;



            Android.Util.Log.Debug(TAG, "Alex" + textMsg);
            _dateSelectedHandler(textMsg);
        }
	
        public static DatePickerFragment NewInstance(Action<string> onDateSelected)
        {
            DatePickerFragment frag = new DatePickerFragment();
            frag._dateSelectedHandler = onDateSelected;
            return frag;
        }

	
		public override Dialog OnCreateDialog(Bundle savedInstanceState)
		{
			DateTime currently = DateTime.Now;

			DatePickerDialog dialog = new DatePickerDialog(
			            Activity, this,
                        currently.Year, currently.Month, currently.Day);

            if (setdateFrom != new DateTime(1970,1,1))
            {
                dialog.DatePicker.SetMinDate(setdateFrom);
            }

            // A Timecard picker cannot go past today, and its minimum replaces setdateFrom because
            // it is applied later.
            if (datepickertype=="Timecard")
            { 
            dialog.DatePicker.SetMinDate(new DateTime(2005,1,1));
            dialog.DatePicker.SetMaxDate(DateTime.Today);
            }

            if (datepickertype == "ApplyLeave")
            {
                dialog.DatePicker.SetMinDate(new DateTime(2005, 1, 1));
                // Leave can be applied for up to a year ahead.
                dialog.DatePicker.SetMaxDate(DateTime.Today.AddYears(1));
            }
            dialog.SetMessage(Settitle);
            // The shown date is set to today after the limits are applied.
            dialog.UpdateDate(currently);
			return dialog;
        }
	}
}
