/*
 * Shows a 24-hour time picker opened at the current time. The chosen hour and minute go, as a
 * TimeSpan with zero seconds, to the handler supplied through NewInstance.
 */
using System;
using Android.App;
using Android.OS;
using Android.Widget;

namespace SmartAndroidSln.Fragments.Units
{
    /// <summary>
    /// Time picker dialog that reports the chosen time to the handler given to NewInstance.
    /// </summary>
    public class TimePickerFragment : DialogFragment, TimePickerDialog.IOnTimeSetListener
    {
        public static readonly string TAG = "X:" + typeof(TimePickerFragment).Name.ToUpper();
        /// <summary>
        /// Starts as an empty delegate, so a fragment built without NewInstance can still report a
        /// time without a null reference.
        /// </summary>
        Action<TimeSpan> _timeSelectedHandler = delegate { };

        public static TimePickerFragment NewInstance(Action<TimeSpan> onTimeSelected)
        {
            return new TimePickerFragment { _timeSelectedHandler = onTimeSelected };
        }

        public override Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            DateTime currently = DateTime.Now;
            return new TimePickerDialog(Activity, this, currently.Hour, currently.Minute, true);
        }

        public void OnTimeSet(TimePicker view, int hourOfDay, int minute)
        {
            _timeSelectedHandler(new TimeSpan(hourOfDay, minute, 0));
        }
    }
}
