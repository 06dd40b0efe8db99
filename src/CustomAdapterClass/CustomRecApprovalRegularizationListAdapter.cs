/*
 * Shows regularization requests for approval as read-only rows: employee code and name, the date
 * applied for, operation type, in and out times, week-off date, reason and creation date. No
 * holder is kept, so each GetView looks up the text views again on a fresh or recycled row. It
 * fills them from the entry at that position and also records that entry's RecordId.
 */
using System;
using System.Collections.Generic;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Graphics.Drawables;
using SmartMISDAL.jsonobjects;
using Java.Lang;
using Android.Graphics;

namespace SmartAndroidSln.CustomAdapterClass
{
    class CustomRecApprovalRegularizationListAdapter : BaseAdapter<objGetEmployeeReturn>
    {
        Context mcontext;
        List<objGetEmployeeReturn> _ApprovalList;

        TextView TextviewEmpCode;
        TextView TextviewEmpName;
        TextView TextviewAppliedfor;
        TextView TextviewType;        
        TextView TextviewInTime;
        TextView TextviewOutTime;
        TextView TextviewWeekOffDay;
        TextView TextviewDays;
        TextView TextviewReason;
        TextView TextviewAppliedDate;

        /// <summary>
        /// Overwritten on every GetView call, so it holds the RecordId of the row bound most
        /// recently, not of any row the user picked.
        /// </summary>
        string RecordId;
        
        public CustomRecApprovalRegularizationListAdapter(Context mcontext, List<objGetEmployeeReturn> _ApprovalList)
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

            if(view == null)
            {
                view = LayoutInflater.From(mcontext).Inflate(Resource.Layout.CustomRecRegularizationListView, null, false);                
            }
            // Looked up on each bind because the fields are shared by all rows and point at the
            // current row only during this call.
            TextviewEmpCode = view.FindViewById<TextView>(Resource.Id.TextviewEmpCode);
            TextviewEmpName = view.FindViewById<TextView>(Resource.Id.TextviewEmpName);
            TextviewAppliedfor = view.FindViewById<TextView>(Resource.Id.TextviewAppliedfor);
            TextviewType = view.FindViewById<TextView>(Resource.Id.TextviewType);
            TextviewInTime = view.FindViewById<TextView>(Resource.Id.TextviewInTime);
            TextviewOutTime = view.FindViewById<TextView>(Resource.Id.TextviewOutTime);
            TextviewWeekOffDay = view.FindViewById<TextView>(Resource.Id.TextviewWeekOffDay);
            TextviewReason = view.FindViewById<TextView>(Resource.Id.TextviewReason);
            TextviewAppliedDate = view.FindViewById<TextView>(Resource.Id.TextviewAppliedDate);

            TextviewEmpCode.Text = _ApprovalList[position].Empcode;
            TextviewEmpName.Text = _ApprovalList[position].Name;
            // FromDate supplies the applied-for date and CreatedDate the applied date. Both are
            // parsed under the current culture and printed as dd-MMM-yyyy, with a null string
            // giving DateTime.MinValue.
            TextviewAppliedfor.Text = Convert.ToDateTime(_ApprovalList[position].FromDate).ToString("dd-MMM-yyyy");
            TextviewType.Text = _ApprovalList[position].OprType;            
            // In time, out time and week-off date are shown as received, without parsing.
            TextviewInTime.Text = _ApprovalList[position].Intime;
            TextviewOutTime.Text = _ApprovalList[position].Outtime;            
            TextviewWeekOffDay.Text = _ApprovalList[position].WeekOffDate;            
            TextviewReason.Text = _ApprovalList[position].Reason;
            TextviewAppliedDate.Text = Convert.ToDateTime(_ApprovalList[position].CreatedDate).ToString("dd-MMM-yyyy");
            RecordId = _ApprovalList[position].RecordId;            

            return view;
        }

       

    }
}
