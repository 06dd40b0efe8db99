/*
 * Shows the signed-in employee's own leave entries as list rows. Each row has one action button
 * whose label and enabled state come from the entry's status. GetView inflates a row only when no
 * recycled view is offered, keeps its child views in a ViewHolder stored in the view's Tag, and
 * attaches the button's click handler at that point only. Every bind then rewrites the holder's
 * texts, entry id and leave code, so the handler always acts on the entry the row currently shows.
 * A confirmed action calls CancelLeaveRequest, then reloads the entries with GetLeaveEntry, caches
 * them as JSON in shared preferences, swaps them in and calls NotifyDataSetChanged.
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
using Newtonsoft.Json;
using SmartAndroidSln.AppBAL;
using SmartMISDAL.jsonobjects;

namespace SmartAndroidSln.CustomAdapterClass
{
    class CustomAppliedLeavesAdapter : BaseAdapter<objGetEmployeeReturn>
    {
        Context mcontext;
        /// <summary>
        /// Holds the list passed to the constructor until a successful reload replaces it. Clear
        /// after a null reload empties whatever list is held at that moment, which is still the
        /// caller's list if no reload has replaced it.
        /// </summary>
        List<objGetEmployeeReturn> LeaveList;
        /// <summary>
        /// Supplies UserId, empid, Fyear and HREmailId for the requests, and stores the reloaded
        /// entries as JSON.
        /// </summary>
        SharedPreferenceHelperClass sharedPref = new SharedPreferenceHelperClass();
        AppComLogic apl = new AppComLogic();

        int cnt = 1;

        public CustomAppliedLeavesAdapter(Context context, List<objGetEmployeeReturn> items)
        {
            mcontext = context;
            LeaveList = items;
        }
        public override int Count
        {
            get
            {
                return LeaveList.Count;
            }
        }
        public override objGetEmployeeReturn this[int position]
        {
            get
            {
                return LeaveList[position];
            }
        }

        /// <summary>
        /// The row position doubles as the item id, so ids are not tied to an entry and shift when
        /// a reload reorders or shrinks the list.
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

                // With a null root, layout_ attributes on the layout's top element are not applied
                // by the ListView.
                convertView = LayoutInflater.From(mcontext).Inflate(Resource.Layout.CustomAppliedLeaveView, null);

                holder.mTextviewLeaveType = convertView.FindViewById<TextView>(Resource.Id.TextviewLeaveType);
                holder.mTextviewLeaveApplnDate = convertView.FindViewById<TextView>(Resource.Id.TextviewLeaveApplnDate);
                holder.mTextviewLeaveFromDate = convertView.FindViewById<TextView>(Resource.Id.TextviewLeaveFromDate);
                holder.mTextviewLeaveToDate = convertView.FindViewById<TextView>(Resource.Id.TextviewLeaveToDate);
                holder.mTextviewLeaveNoOfDays = convertView.FindViewById<TextView>(Resource.Id.TextviewLeaveNoOfDays);
                holder.mTextviewLeaveReason = convertView.FindViewById<TextView>(Resource.Id.TextviewLeaveReason);
                holder.mTextviewLeaveStatus = convertView.FindViewById<TextView>(Resource.Id.TextviewLeaveStatus);
                holder.mTextviewLeaveActionDate_Rec = convertView.FindViewById<TextView>(Resource.Id.TextviewLeaveActionDate_Rec);
                holder.mTextviewLeaveActionDate_HOD = convertView.FindViewById<TextView>(Resource.Id.TextviewLeaveActionDate_HOD);
                holder.mbuttonPullback = convertView.FindViewById<Button>(Resource.Id.buttonPullback);
                // The button starts disabled with empty ids. The bind code below sets the real
                // state before the row is shown.
                holder.mbuttonPullback.Enabled = false;
                holder.mleaveentryId = "";
                holder.mleaveCode = "";

                // Attached once per inflated view and reading only the holder, so after recycling
                // the same handler serves whichever entry was bound last. Subscribing on every
                // bind would instead stack handlers on reused views.
                holder.mbuttonPullback.Click += (sender, args) =>
                {
                    AlertDialog.Builder alert = new AlertDialog.Builder(mcontext);
                    alert.SetCancelable(false);
                    // Title and message are picked from the status text on screen. The bind code
                    // enables the button only for Pending, Rejected, and Sanctioned without a
                    // cancel request, so one of these three blocks normally sets them.
                    if (holder.mTextviewLeaveStatus.Text.Trim() == "Pending")
                    {
                        alert.SetTitle("Confirmation");
                        alert.SetMessage("Do you want to pullback the applied the leave (" + holder.mTextviewLeaveFromDate.Text.Trim() + " - " + holder.mTextviewLeaveToDate.Text.Trim() + ")?");
                    }
                    // Reads CancelRequest of the leave the row now shows, found by the holder's
                    // entry id like the holder fields around it.
                    if (holder.mTextviewLeaveStatus.Text.Trim() == "Sanctioned" && Convert.ToBoolean(LeaveList.Find(x => x.LeaveEntryId == holder.mleaveentryId).CancelRequest) == false)
                    {
                        alert.SetTitle("Confirmation");
                        alert.SetMessage("Do you want to cancel the sanctioned leave (" + holder.mTextviewLeaveFromDate.Text.Trim() + " - " + holder.mTextviewLeaveToDate.Text.Trim() + ")?");
                    }
                    if (holder.mTextviewLeaveStatus.Text.Trim() == "Rejected")
                    {
                        alert.SetTitle("Confirmation");
                        alert.SetMessage("Do you want to delete the rejected leave (" + holder.mTextviewLeaveFromDate.Text.Trim() + " - " + holder.mTextviewLeaveToDate.Text.Trim() + ")?");
                    }

                    // The progress dialog cannot be dismissed by the user. It closes after the
                    // request and any reload return, whatever their result.
                    alert.SetPositiveButton("Yes", async (_senderAlert, _args) =>
                    {
                        var pr = new ProgressDialog(mcontext);
                        pr.SetMessage("Please wait...");
                        pr.SetCancelable(false);
                        pr.Show();

                        // Sends the trimmed on-screen status, such as "Sanctioned", with the
                        // holder's entry id and leave code. The same call therefore serves pull
                        // back, cancellation and deletion.
                        var re = await apl.CancelLeaveRequest(holder.mleaveentryId.ToString(), sharedPref.UserId, holder.mTextviewLeaveStatus.Text.Trim(), holder.mleaveCode.ToString(), sharedPref.HREmailId);
                        // A null reply leaves the list and cache untouched and shows no message;
                        // only the progress dialog closes.
                        if (re != null)
                        {
                            var list = await apl.GetLeaveEntry(sharedPref.empid, sharedPref.Fyear);
                            if (list != null)
                            {
                                // The cache is written before the list is swapped, so the cache
                                // and the rows hold the same reloaded entries.
                                sharedPref.setjsonEmpLeaveEntryList(JsonConvert.SerializeObject(list));

                                AlertDialog.Builder dialogSuccess = new AlertDialog.Builder(mcontext);
                                dialogSuccess.SetMessage(re);
                                dialogSuccess.SetCancelable(false);
                                dialogSuccess.SetPositiveButton("OK", delegate { });
                                dialogSuccess.Create().Show();

                                // Swapping the reference and notifying makes the ListView call
                                // GetView again for visible rows. That refreshes each holder's
                                // entry id and button state.
                                LeaveList = list;
                                NotifyDataSetChanged();
                            }
                            else
                            {
                                // A null reload clears both the cache and the rows. No message is
                                // shown in this case, even though the request itself returned a
                                // reply.
                                sharedPref.setjsonEmpLeaveEntryList(null);
                                LeaveList.Clear();
                                NotifyDataSetChanged();
                            }
                        }

                        pr.Dismiss();
                    });
                    alert.SetNegativeButton("No", delegate { });
                    alert.Create().Show();
                };

                convertView.Tag = holder;
            }
            else
            {
                holder = (ViewHolder)convertView.Tag;
            }

            // Runs for fresh and recycled views alike, overwriting every value the previous entry
            // left in the holder.
            holder.mTextviewLeaveType.Text = LeaveList[position].LeaveCode;
            holder.mTextviewLeaveApplnDate.Text = LeaveList[position].Appdate;
            holder.mTextviewLeaveFromDate.Text = LeaveList[position].FromDate;
            holder.mTextviewLeaveToDate.Text = LeaveList[position].ToDate;
            holder.mTextviewLeaveNoOfDays.Text = LeaveList[position].Days;
            holder.mTextviewLeaveReason.Text = LeaveList[position].Reason;
            holder.mTextviewLeaveStatus.Text = LeaveList[position].Status;
            holder.mTextviewLeaveActionDate_Rec.Text = LeaveList[position].ActionDate_Rec;
            holder.mTextviewLeaveActionDate_HOD.Text = LeaveList[position].ActionDate_HOD;
            // These two values are what the click handler sends, so they must be set on every
            // bind, not only at inflation.
            holder.mleaveentryId = LeaveList[position].LeaveEntryId;
            holder.mleaveCode = LeaveList[position].LeaveCode;

            // Statuses other than these three get the button as first inflated: "PullBack",
            // disabled, whatever the last row this recycled view showed.
            holder.mbuttonPullback.Text = "PullBack";
            holder.mbuttonPullback.Enabled = false;
            // Worked cases: "Sanctioned" with CancelRequest converting to false gives an enabled
            // "Leave Cancellation Request" button, and converting to true gives a disabled
            // "Pending for Cancellation". "Rejected" gives an enabled "Delete", and "Pending" an
            // enabled "PullBack".
            if (LeaveList[position].Status.ToString() == "Rejected" || LeaveList[position].Status.ToString() == "Pending" || LeaveList[position].Status.ToString() == "Sanctioned")
            {
                if (LeaveList[position].Status.ToString() == "Pending")
                {
                    holder.mbuttonPullback.Text = "PullBack";
                    holder.mbuttonPullback.Enabled = true;
                }

                if (LeaveList[position].Status.ToString() == "Sanctioned")
                {
                    if (Convert.ToBoolean(LeaveList[position].CancelRequest) == false)
                    {
                        holder.mbuttonPullback.Enabled = true;
                        holder.mbuttonPullback.Text = "Leave Cancellation Request";
                    }
                    else
                    {
                        holder.mbuttonPullback.Text = "Pending for Cancellation";
                        holder.mbuttonPullback.Enabled = false;
                    }
                }

                if (LeaveList[position].Status.ToString() == "Rejected")
                {
                    holder.mbuttonPullback.Text = "Delete";
                    holder.mbuttonPullback.Enabled = true;
                }
            }
            return convertView;
        }
        /// <summary>
        /// Only forwards to the base call. The click handler relies on it to rebind rows after a
        /// reload.
        /// </summary>
        public override void NotifyDataSetChanged()
        {
            base.NotifyDataSetChanged();
        }
        /// <summary>
        /// Derives from Java.Lang.Object because View.Tag holds Java objects, which is how the
        /// holder travels with its recycled view.
        /// </summary>
        private class ViewHolder : Java.Lang.Object
        {
            public TextView mTextviewLeaveType { get; set; }
            public TextView mTextviewLeaveApplnDate { get; set; }
            public TextView mTextviewLeaveFromDate { get; set; }
            public TextView mTextviewLeaveToDate { get; set; }
            public TextView mTextviewLeaveNoOfDays { get; set; }
            public TextView mTextviewLeaveReason { get; set; }
            public TextView mTextviewLeaveStatus { get; set; }
            public TextView mTextviewLeaveActionDate_Rec { get; set; }
            public TextView mTextviewLeaveActionDate_HOD { get; set; }
            public Button mbuttonPullback { get; set; }
            /// <summary>
            /// Entry id and leave code of the bound entry, which are empty strings until the first
            /// bind.
            /// </summary>
            public string mleaveentryId { get; set; }
            public string mleaveCode { get; set; }
        }
    }
}
