/*
 * Lists leave applications awaiting the signed-in HOD's decision, one row per entry with an
 * approve/reject button and a reason box. GetView inflates a row only when no recycled view is
 * offered, stores its child views in a ViewHolder kept in the view's Tag, and wires the button
 * once at that point. Later binds rewrite the holder, including the entry id the handler sends.
 * Approve sends "Sanction" with an empty reason, while Reject sends the typed reason and stops
 * when it is blank. After a non-null reply the list is reloaded with GetLeaveHOD, swapped in and
 * rebound before the reply is shown.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Java.Lang;
using SmartAndroidSln.AppBAL;
using SmartMISDAL.jsonobjects;

namespace SmartAndroidSln.CustomAdapterClass
{
    class CustomHODApprovalLeavesAdapter : BaseAdapter<objGetEmployeeReturn>
    {
        Context mcontext;
        /// <summary>
        /// Held by reference. A null reload empties it in place with Clear, which also empties the
        /// caller's list if no reload has replaced it yet.
        /// </summary>
        List<objGetEmployeeReturn> HODApprovalList;
        /// <summary>
        /// Supplies empid, which is sent with each decision and used to reload the list.
        /// </summary>
        SharedPreferenceHelperClass sharedPref = new SharedPreferenceHelperClass();
        AppComLogic apl = new AppComLogic();

        public CustomHODApprovalLeavesAdapter(Context context, List<objGetEmployeeReturn> items)
        {
            mcontext = context;
            HODApprovalList = items;
        }
        public override int Count
        {
            get
            {
                return HODApprovalList.Count;
            }
        }
        public override objGetEmployeeReturn this[int position]
        {
            get
            {
                return HODApprovalList[position];
            }
        }

        /// <summary>
        /// The row position doubles as the item id, so ids shift when a reload changes the list.
        /// </summary>
        public override long GetItemId(int position)
        {
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            ViewHolder holder;
            if (convertView == null)
            {
                holder = new ViewHolder();

                convertView = LayoutInflater.From(mcontext).Inflate(Resource.Layout.CustomHODApprovalLeaveListView, null);

                holder.mTextviewLeaveEmpCode = convertView.FindViewById<TextView>(Resource.Id.TextviewLeaveEmpCode);
                holder.mTextviewLeaveEmpName = convertView.FindViewById<TextView>(Resource.Id.TextviewLeaveEmpName);
                holder.mTextviewLeaveLeaveCode = convertView.FindViewById<TextView>(Resource.Id.TextviewLeaveLeaveCode);
                holder.mTextviewLeaveFromDate = convertView.FindViewById<TextView>(Resource.Id.TextviewLeaveFromDate);
                holder.mTextviewLeaveToDate = convertView.FindViewById<TextView>(Resource.Id.TextviewLeaveToDate);
                holder.mTextviewLeaveDays = convertView.FindViewById<TextView>(Resource.Id.TextviewLeaveDays);
                holder.mTextviewLeaveReason = convertView.FindViewById<TextView>(Resource.Id.TextviewLeaveReason);
                holder.mTextviewLeaveAppliedDate = convertView.FindViewById<TextView>(Resource.Id.TextviewLeaveAppliedDate);
                holder.mbuttonApproveReject = convertView.FindViewById<Button>(Resource.Id.buttonLeaveApproveReject);
                holder.meditTextRejReason = convertView.FindViewById<EditText>(Resource.Id.meditTextRejReason);
                // Empty until the first bind. The bind code compares this id with the entry being
                // shown to decide whether to clear the reason box.
                holder.mleaveentryId = "";
                holder.mempcode = "";

                // Attached once per inflated view. It reads the holder at click time, so it acts
                // on the entry the row shows when tapped.
                holder.mbuttonApproveReject.Click += (sender, args) =>
                {
                    AlertDialog.Builder alert = new AlertDialog.Builder(mcontext);
                    // Cancelable, so back or a tap outside closes the dialog with neither choice
                    // taken.
                    alert.SetCancelable(true);
                    alert.SetTitle("Select APPROVE / REJECT");
                    alert.SetMessage("Please select the appropriate choice to proceed further...");
                    // Approve is the dialog's positive button. Its progress dialog cannot be
                    // dismissed by the user and closes once the request and reload return.
                    alert.SetPositiveButton("Approve", async (_senderAlert, _args) =>
                    {
                        var pr = new ProgressDialog(mcontext);
                        pr.SetMessage("Please wait...");
                        pr.SetCancelable(false);
                        pr.Show();

                        // Approval passes an empty reason string and "Sanction" as the action,
                        // with sharedPref.empid.
                        var re = await apl.HODApproveRejectLeave(holder.mleaveentryId.ToString(), sharedPref.empid, "", "Sanction");
                        // A null reply skips the reload and the message; only the progress dialog
                        // closes.
                        if (re != null)
                        {
                            var list = await apl.GetLeaveHOD(sharedPref.empid);
                            if (list != null)
                            {
                                HODApprovalList = list;
                                NotifyDataSetChanged();
                            }
                            else
                            {
                                // A null reload empties the rows instead of keeping the list from
                                // before the request.
                                HODApprovalList.Clear();
                                NotifyDataSetChanged();
                            }

                            // The reply is shown whether or not the reload returned a list.
                            AlertDialog.Builder dialogSuccess = new AlertDialog.Builder(mcontext);
                            dialogSuccess.SetMessage(re);
                            dialogSuccess.SetCancelable(false);
                            dialogSuccess.SetPositiveButton("OK", delegate { });
                            dialogSuccess.Create().Show();
                        }
                        pr.Dismiss();
                    });
                    // Reject is the negative button. Its progress dialog appears before the reason
                    // check, so with a blank reason it shows only briefly.
                    alert.SetNegativeButton("Reject", async (_nsenderAlert, _nargs) =>
                    {
                        var pr = new ProgressDialog(mcontext);
                        pr.SetMessage("Please wait...");
                        pr.SetCancelable(false);
                        pr.Show();
                        // An empty reason, or one made only of spaces, blocks the request.
                        if (!string.IsNullOrWhiteSpace(holder.meditTextRejReason.Text))
                        {
                            // The reason goes as typed, untrimmed, so "  late " is sent with its
                            // spaces.
                            var re = await apl.HODApproveRejectLeave(holder.mleaveentryId.ToString(), sharedPref.empid, holder.meditTextRejReason.Text, "Reject");
                            if (re != null)
                            {
                                var list = await apl.GetLeaveHOD(sharedPref.empid);
                                if (list != null)
                                {
                                    HODApprovalList = list;
                                    NotifyDataSetChanged();
                                    // The reason box is cleared after a successful reload, since
                                    // the recycled view may next show a different employee.
                                    holder.meditTextRejReason.Text = "";
                                }
                                else
                                {
                                    // On a null reload the reason box keeps its text.
                                    HODApprovalList.Clear();
                                    NotifyDataSetChanged();
                                }

                                AlertDialog.Builder dialogSuccess = new AlertDialog.Builder(mcontext);
                                dialogSuccess.SetMessage(re);
                                dialogSuccess.SetCancelable(false);
                                dialogSuccess.SetPositiveButton("OK", delegate { });
                                dialogSuccess.Create().Show();
                            }
                        }
                        else
                        {
                            // Shows the cursor in the reason box and names the employee and
                            // applied date in the prompt, taken from the row's texts.
                            holder.meditTextRejReason.SetCursorVisible(true);
                            AlertDialog.Builder dialogReasonRequired = new AlertDialog.Builder(mcontext);
                            dialogReasonRequired.SetTitle("Fill Rejection Reason for ");
                            dialogReasonRequired.SetMessage("Employee : " + holder.mTextviewLeaveEmpName.Text + ", for Date :" + holder.mTextviewLeaveAppliedDate.Text);
                            dialogReasonRequired.SetCancelable(false);
                            dialogReasonRequired.SetPositiveButton("OK", delegate { });
                            dialogReasonRequired.Create().Show();
                        }
                        pr.Dismiss();
                    });
                    alert.Create().Show();
                };

                convertView.Tag = holder;
            }
            else
            {
                holder = (ViewHolder)convertView.Tag;
            }
            // Runs for fresh and recycled views; each text is overwritten so nothing from the
            // previous entry remains.
            holder.mTextviewLeaveEmpCode.Text = HODApprovalList[position].empid;
            holder.mTextviewLeaveEmpName.Text = HODApprovalList[position].Name;
            holder.mTextviewLeaveLeaveCode.Text = HODApprovalList[position].LeaveCode;
            // Convert.ToDateTime parses the string under the current culture, and dd-MMM-yyyy
            // prints a two-digit day, the abbreviated month name and a four-digit year. A null
            // string yields DateTime.MinValue, while text that does not parse throws
            // FormatException out of GetView.
            holder.mTextviewLeaveFromDate.Text = Convert.ToDateTime(HODApprovalList[position].FromDate).ToString("dd-MMM-yyyy");
            holder.mTextviewLeaveToDate.Text = Convert.ToDateTime(HODApprovalList[position].ToDate).ToString("dd-MMM-yyyy");
            holder.mTextviewLeaveDays.Text = HODApprovalList[position].Days;
            holder.mTextviewLeaveReason.Text = HODApprovalList[position].Reason;
            holder.mTextviewLeaveAppliedDate.Text = Convert.ToDateTime(HODApprovalList[position].Appdate).ToString("dd-MMM-yyyy");
            // A reason typed for another leave does not stay in the row now showing this one.
            if (holder.mleaveentryId != HODApprovalList[position].LeaveEntryId)
                holder.meditTextRejReason.Text = "";
            // Must follow the comparison above. Assigning first would make the ids always match,
            // and the reason box would never clear.
            holder.mleaveentryId = HODApprovalList[position].LeaveEntryId;
            holder.mempcode = HODApprovalList[position].Empcode;

            return convertView;
        }

        public override void NotifyDataSetChanged()
        {
            base.NotifyDataSetChanged();
        }

        /// <summary>
        /// Derives from Java.Lang.Object so it can be stored in View.Tag and follow its recycled
        /// view.
        /// </summary>
        private class ViewHolder : Java.Lang.Object
        {
            public TextView mTextviewLeaveEmpCode { get; set; }
            public TextView mTextviewLeaveEmpName { get; set; }
            public TextView mTextviewLeaveLeaveCode { get; set; }
            public TextView mTextviewLeaveFromDate { get; set; }
            public TextView mTextviewLeaveToDate { get; set; }
            public TextView mTextviewLeaveDays { get; set; }
            public TextView mTextviewLeaveReason { get; set; }
            public TextView mTextviewLeaveAppliedDate { get; set; }
            public TextView mTextviewLeaveAction { get; set; }
            public Button mbuttonApproveReject { get; set; }
            public EditText meditTextRejReason { get; set; }
            /// <summary>
            /// Entry id sent by both Approve and Reject; it is replaced on every bind.
            /// </summary>
            public string mleaveentryId { get; set; }
            public string mempcode { get; set; }
        }
    }
}
