/*
 * Binds one leave-type row per item for a financial-year summary, showing the leave code, opening,
 * consumption, encashment and closing values. Each value is copied as it stands from the item's
 * string fields, with no parsing or formatting.
 */
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using SmartMISDAL.jsonobjects;

namespace SmartAndroidSln.CustomAdapterClass
{
    /// <summary>
    /// The row list is kept by reference from the constructor, so changes a caller makes to it show
    /// up only after the adapter is notified.
    /// </summary>
    class CustomFinancialYearLeavesAdapter : BaseAdapter<objGetEmployeeReturn>
    {
        private Context mcontext;
        private List<objGetEmployeeReturn> FinancialYearData;

        /// <summary>
        /// Reassigned on every GetView call. They point at the views of the last bound row only.
        /// </summary>
        TextView mTextviewLeaveCode;
        TextView mTextviewLeaveOpening;
        TextView mTextviewLeaveConsumption;
        TextView mTextviewLeaveEncash;
        TextView mTextviewLeaveClosing;

        public CustomFinancialYearLeavesAdapter(Context context, List<objGetEmployeeReturn> items)
        {
            mcontext = context;
            FinancialYearData = items;
        }

        public override int Count
        {
            get
            {
                return FinancialYearData.Count;
            }
        }


        public override objGetEmployeeReturn this[int position]
        {
            get { return FinancialYearData[position]; }
        }

        /// <summary>
        /// Uses the position as the id, so ids carry no meaning beyond list order.
        /// </summary>
        public override long GetItemId(int position)
        {
            return position;
        }       

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            View view = convertView;
            if (view == null)
                view = LayoutInflater.From(mcontext).Inflate(Resource.Layout.listitem_financialyear_popup, null);

            mTextviewLeaveCode = view.FindViewById<TextView>(Resource.Id.tv_fy_leaveCode);
            mTextviewLeaveOpening = view.FindViewById<TextView>(Resource.Id.tv_fy_opening);
            mTextviewLeaveConsumption = view.FindViewById<TextView>(Resource.Id.tv_fy_consumption);
            mTextviewLeaveEncash = view.FindViewById<TextView>(Resource.Id.tv_fy_encashment);
            mTextviewLeaveClosing = view.FindViewById<TextView>(Resource.Id.tv_fy_closing);

            mTextviewLeaveCode.Text = FinancialYearData[position].LeaveCode;
            mTextviewLeaveOpening.Text = FinancialYearData[position].Opening;
            mTextviewLeaveConsumption.Text = FinancialYearData[position].Consumption;
            mTextviewLeaveEncash.Text = FinancialYearData[position].Encash;
            mTextviewLeaveClosing.Text = FinancialYearData[position].Closing;

            return view;
        }

    }
}
