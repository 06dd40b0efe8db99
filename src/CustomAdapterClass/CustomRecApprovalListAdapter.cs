/*
 * Shows leave applications for approval as read-only rows: employee code and name, unit name,
 * leave code, three dates, the day count and the reason. No holder is kept. Every GetView call
 * looks up all nine text views on the row, whether freshly inflated or recycled, and overwrites
 * their texts from the entry at that position.
 */
using System;
using System.Collections.Generic;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using SmartMISDAL.jsonobjects;
using Android.Graphics.Drawables;
using Android.Views.Animations;

namespace SmartAndroidSln.CustomAdapterClass
{
    class CustomRecApprovalListAdapter : BaseAdapter<objGetEmployeeReturn>
    {
        Context mcontext;
        /// <summary>
        /// Kept by reference from the constructor; Count and the indexer read it directly.
        /// </summary>
        List<objGetEmployeeReturn> _ApprovalList;

        /// <summary>
        /// These fields hold the views of whichever row was bound last, and each GetView call
        /// reassigns them before use.
        /// </summary>
        TextView TextviewEmpNo;
        TextView TextviewEmpName;
        TextView TextviewSection;
        TextView TextviewLeaveType;        
        TextView TextviewAppliedDate;
        TextView TextviewFromDate;
        TextView TextviewToDate;
        TextView TextviewDays;
        TextView TextviewReason;        

        public CustomRecApprovalListAdapter(Context mcontext, List<objGetEmployeeReturn> _ApprovalList)
        {
            this.mcontext = mcontext;
            this._ApprovalList = _ApprovalList;
        }

        public override int Count
        {
            get
            {
                return _ApprovalList.Count;
            }
        }

        /// <summary>
        /// The row position doubles as the item id.
        /// </summary>
        public override long GetItemId(int position)
        {
            return position;
        }

        public override objGetEmployeeReturn this[int index]
        {
            get
            {
                return _ApprovalList[index];
            }
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            View view = convertView;



            if (view == null)
            {
                view = LayoutInflater.From(mcontext).Inflate(Resource.Layout.CustomRecLeaveListView, null, false);
            }
            TextviewEmpNo = view.FindViewById<TextView>(Resource.Id.TextviewEmpNo);
            TextviewEmpName = view.FindViewById<TextView>(Resource.Id.TextviewEmpName);
            TextviewSection = view.FindViewById<TextView>(Resource.Id.TextviewSection);
            TextviewLeaveType = view.FindViewById<TextView>(Resource.Id.TextviewLeaveType);
            TextviewAppliedDate = view.FindViewById<TextView>(Resource.Id.TextviewAppliedDate);
            TextviewFromDate = view.FindViewById<TextView>(Resource.Id.TextviewFromDate);
            TextviewToDate = view.FindViewById<TextView>(Resource.Id.TextviewToDate);
            TextviewDays = view.FindViewById<TextView>(Resource.Id.TextviewDays);
            TextviewReason = view.FindViewById<TextView>(Resource.Id.TextviewReason);

            TextviewEmpNo.Text = _ApprovalList[position].Empcode;
            TextviewEmpName.Text = _ApprovalList[position].Name;
            TextviewSection.Text = _ApprovalList[position].UnitName;            
            TextviewLeaveType.Text = _ApprovalList[position].LeaveCode;
            // Each date string is parsed with Convert.ToDateTime under the current culture and
            // reprinted as dd-MMM-yyyy. A null string becomes DateTime.MinValue, and text that
            // does not parse throws FormatException out of GetView.
            TextviewAppliedDate.Text = Convert.ToDateTime(_ApprovalList[position].Appdate).ToString("dd-MMM-yyyy");
            TextviewFromDate.Text = Convert.ToDateTime(_ApprovalList[position].FromDate).ToString("dd-MMM-yyyy");
            TextviewToDate.Text = Convert.ToDateTime(_ApprovalList[position].ToDate).ToString("dd-MMM-yyyy");
            TextviewDays.Text = _ApprovalList[position].Days;
            TextviewReason.Text = _ApprovalList[position].Reason;
            
            return view;
        }
    }
}
