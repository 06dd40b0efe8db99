/*
 * Binds time-card records to list rows, one row per record, showing the date, shift, in and out
 * times, late and early values, work hours and status. All eight fields are copied as they are
 * from the record's strings into the row layout, so any formatting has to be done before the list
 * reaches the adapter. The adapter keeps the caller's list by reference and reports its size as
 * the row count.
 */
using System.Collections.Generic;
using Android.App;
using Android.Widget;
using SmartMISDAL.jsonobjects;
using SmartAndroidSln;
using Android.Content;
using Android.Views;


namespace SmartAndroidSln.CustomAdapterClass
{
    class TimeCardLVAdapter : BaseAdapter<objGetTimeCardreturn>
    {
        private Context mcontext;
        private List<objGetTimeCardreturn> mtimecarditems;

        /// <summary>
        /// Reassigned on every GetView call. They point at the last bound row's views and hold no
        /// per-row state.
        /// </summary>
        TextView mTextviewDate;
        TextView mTextviewShift;
        TextView mTextviewIntime;
        TextView mTextviewOuttime;
        TextView mTextviewLate;
        TextView mTextviewEarly;
        TextView mTextviewWorkHrs;
        TextView mTextviewStatus;

        public TimeCardLVAdapter(Context context,List<objGetTimeCardreturn> items)
        {
            mtimecarditems = items;
            mcontext = context;
        }

        public override int Count
        {
            get
            {
                return mtimecarditems.Count;
            }
        }
        /// <summary>
        /// Uses the position as the id, so ids only reflect list order.
        /// </summary>
        public override long GetItemId(int position)
        {
            return position;
        }
        public override objGetTimeCardreturn this[int position]
        {
            get { return mtimecarditems[position]; }
        }
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            View view = convertView;
            if (view == null)
                view = LayoutInflater.From(mcontext).Inflate(Resource.Layout.listitem_timecard, null);

            mTextviewDate = view.FindViewById<TextView>(Resource.Id.tv_timecard_date_value);
            mTextviewShift = view.FindViewById<TextView>(Resource.Id.tv_timecard_shift_value);
            mTextviewIntime = view.FindViewById<TextView>(Resource.Id.tv_timecard_intime_value);
            mTextviewOuttime = view.FindViewById<TextView>(Resource.Id.tv_timecard_outtime_value);
            mTextviewLate = view.FindViewById<TextView>(Resource.Id.tv_timecard_late_value);
            mTextviewEarly = view.FindViewById<TextView>(Resource.Id.tv_timecard_early_value);
            mTextviewWorkHrs = view.FindViewById<TextView>(Resource.Id.tv_timecard_workhours_value);
            mTextviewStatus = view.FindViewById<TextView>(Resource.Id.tv_timecard_status_value);

            mTextviewDate.Text = mtimecarditems[position].Date;
            mTextviewShift.Text = mtimecarditems[position].Shiftcode;
            mTextviewIntime.Text = mtimecarditems[position].Intime;
            mTextviewOuttime.Text = mtimecarditems[position].Outtime;
            mTextviewLate.Text = mtimecarditems[position].Late;
            mTextviewEarly.Text = mtimecarditems[position].Early;
            mTextviewWorkHrs.Text = mtimecarditems[position].WorkHrs;
            mTextviewStatus.Text = mtimecarditems[position].Status;


            return view;
        }
    }
}
