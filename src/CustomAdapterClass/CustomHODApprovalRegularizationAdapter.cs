/*
 * Feeds a list of regularization requests awaiting a manager's decision into a ListView and lets
 * the manager approve or reject each one from its row. GetView inflates a row once, caches its
 * widgets and a click handler in a ViewHolder stored on the view's Tag, and on every bind copies
 * the current record's fields and RecordId into that holder. The click handler opens a choice
 * dialog. Either choice sends the holder's RecordId, with the empid and UserId from shared
 * preferences, to the back end. It then reloads the pending list, caches it as JSON in shared
 * preferences and redraws the ListView before showing the server's reply.
 */
using Android.Content;
using Android.Widget;
using Java.Lang;
using SmartMISDAL.jsonobjects;
using System;
using Android.Views;
using System.Collections.Generic;
using SmartAndroidSln.AppBAL;
using Android.App;
using Newtonsoft.Json;

namespace SmartAndroidSln.CustomAdapterClass
{
    /// <summary>
    /// Count and the indexer read the HODApprovalList field on every call, and the approve and
    /// reject paths replace or clear that field after a decision, so the ListView follows whatever
    /// list the field currently holds.
    /// </summary>
    class CustomHODApprovalRegularizationAdapter : BaseAdapter<objGetEmployeeReturn>
    {
        Context mcontext;
        List<objGetEmployeeReturn> HODApprovalList;

        /// <summary>
        /// Supplies empid and UserId for each back-end call, and receives the refreshed pending
        /// list as JSON after each decision.
        /// </summary>
        SharedPreferenceHelperClass sharedPref = new SharedPreferenceHelperClass();
        AppComLogic apl = new AppComLogic();

        public CustomHODApprovalRegularizationAdapter(Context context, List<objGetEmployeeReturn> items)
        {
            this.mcontext = context;
            this.HODApprovalList = items;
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
        /// The row position is used as the item id, so an id can refer to a different record after
        /// the list is replaced.
        /// </summary>
        public override long GetItemId(int position)
        {
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            ViewHolder holder;

            // A null convertView means no row is free for reuse, so a new one is inflated, wired
            // and tagged. Otherwise the holder stored on the recycled row's Tag is reused, along
            // with the click handler attached when that row was built.
            if (convertView == null)
            {
                holder = new ViewHolder();
                convertView = LayoutInflater.From(mcontext).Inflate(Resource.Layout.listview_hod_regularization_tileitems, null);

                holder.mTextviewRegEmpCode = convertView.FindViewById<TextView>(Resource.Id.tvRegHodApprovalempcode);
                holder.mTextviewRegEmpName = convertView.FindViewById<TextView>(Resource.Id.tvRegHodApprovalempName);
                holder.mTextviewRegType = convertView.FindViewById<TextView>(Resource.Id.tvRegHodApprovalType);
                holder.mTextviewRegIntime = convertView.FindViewById<TextView>(Resource.Id.tvRegHodApprovalintime);
                holder.mTextviewRegOuttime = convertView.FindViewById<TextView>(Resource.Id.tvRegHodApprovalouttime);
                holder.mTextviewRegReason = convertView.FindViewById<TextView>(Resource.Id.tvRegHodApprovalReason);
                holder.mbuttonApproveReject = convertView.FindViewById<Button>(Resource.Id.buttonApproveReject);
                holder.meditTextRejReason = convertView.FindViewById<EditText>(Resource.Id.edittextregReject);
                holder.mTextviewRegAppliedFor = convertView.FindViewById<TextView>(Resource.Id.tvRegHodApprovalAppliedFor);
                holder.mTextviewRegAppliedDate = convertView.FindViewById<TextView>(Resource.Id.tvRegHodApprovalAppliedDate);

                // These start empty; the real ids are written at the end of every GetView call,
                // before the row can be clicked.
                holder.mRecordId = "";
                holder.mempId = "";

                // ------ APPROVE BUTTON CLICK
                holder.mbuttonApproveReject.Click += delegate (object sender, EventArgs args)
                {
                    // The handler is attached once per inflated row and reads the holder's fields
                    // only when clicked. It therefore acts on whichever record the row was last
                    // bound to, not the record it was built for.
                    Android.App.AlertDialog.Builder builder = new Android.App.AlertDialog.Builder(mcontext);
                    builder.SetCancelable(true);
                    builder.SetTitle("Select APPROVE / REJECT");
                    builder.SetMessage("Please select the appropriate choice to proceed further...");

                    // Approve sends "Sanction" with an empty reason. The non-cancelable
                    // ProgressDialog blocks input while the awaited calls run.
                    builder.SetPositiveButton("Approve", async delegate (object _senderAlert, DialogClickEventArgs _args)
                    {
                        ProgressDialog pr = new ProgressDialog(mcontext);
                        pr.SetMessage("Please wait...");
                        pr.SetCancelable(false);
                        pr.Show();

                        var _approveRegularization = await apl.Reg_HODApproveRejectRegularization(holder.mRecordId.ToString(), sharedPref.empid, sharedPref.UserId, "Sanction", "");

                        switch (_approveRegularization)
                        {
                            // Only a non-null reply triggers the refresh and the reply dialog. A
                            // null reply matches no case, so the list is left as it is and only
                            // the progress dialog is dismissed.
                            case var value when value != null:
                                
                                // The whole pending list is fetched again instead of removing one
                                // row, so the screen shows what the server still lists as pending.
                                var _hodRegApprovalList = await apl.Reg_GetHodRegApprovalList(sharedPref.empid);

                                switch (_hodRegApprovalList)
                                {
                                    case var value1 when value1 != null:
                                        sharedPref.serializedEmpRegularizedManualEntryList = JsonConvert.SerializeObject(_hodRegApprovalList);
                                        // Replacing the field and then calling
                                        // NotifyDataSetChanged makes the ListView rebind every
                                        // visible row from the new list.
                                        HODApprovalList = _hodRegApprovalList;
                                        NotifyDataSetChanged();
                                        break;

                                    // A null list clears the cached JSON and empties the current
                                    // list object in place. Any other code holding that same
                                    // instance, such as the list passed to the constructor, also
                                    // sees it emptied.
                                    default:
                                        sharedPref.serializedEmpRegularizedManualEntryList = string.Empty;
                                        HODApprovalList.Clear();
                                        NotifyDataSetChanged();
                                        break;
                                }

                                Android.App.AlertDialog.Builder hodApproveBuilder = new Android.App.AlertDialog.Builder(mcontext);
                                // The server's reply text is itself the message shown to the
                                // manager.
                                hodApproveBuilder.SetMessage(_approveRegularization);
                                hodApproveBuilder.SetCancelable(false);
                                hodApproveBuilder.SetPositiveButton("OK", delegate (object __senderAlert, DialogClickEventArgs __args) { });
                                hodApproveBuilder.Create().Show();

                                break;
                        }
                        // Reached on each path through the switch, including a null reply, so the
                        // blocking progress dialog closes.
                        pr.Dismiss();
                    });

                    // Reject passes the operation "Reject" and the row's typed reason. The reason
                    // check below runs only after the progress dialog is already showing.
                    builder.SetNegativeButton("Reject", async delegate (object _nsenderAlert, DialogClickEventArgs _nargs)
                    {
                        ProgressDialog pr = new ProgressDialog(mcontext);
                        pr.SetMessage("Please wait...");
                        pr.SetCancelable(false);
                        pr.Show();

                        switch (holder.meditTextRejReason.Text)
                        {
                            // Rejection needs a non-blank reason typed in this row's text box;
                            // otherwise the manager is told to fill it in and no call is made.
                            case var value when !string.IsNullOrWhiteSpace(holder.meditTextRejReason.Text):

                                var _hodRegRejected = await apl.Reg_HODApproveRejectRegularization(holder.mRecordId.ToString(), sharedPref.empid, sharedPref.UserId, "Reject", holder.meditTextRejReason.Text);

                                // As with Approve, a null reply skips the refresh and the reply
                                // dialog.
                                switch (_hodRegRejected)
                                {
                                    case var rejvalue when rejvalue != null:
                                        var _hodRegApprovalList = await apl.Reg_GetHodRegApprovalList(sharedPref.empid);

                                        switch (_hodRegApprovalList)
                                        {
                                            case var value1 when value1 != null:
                                                sharedPref.serializedEmpRegularizedManualEntryList = JsonConvert.SerializeObject(_hodRegApprovalList);
                                                HODApprovalList = _hodRegApprovalList;
                                                NotifyDataSetChanged();
                                                break;
                                            default:
                                                sharedPref.serializedEmpRegularizedManualEntryList = string.Empty;
                                                HODApprovalList.Clear();
                                                NotifyDataSetChanged();
                                                break;
                                        }

                                        Android.App.AlertDialog.Builder hodRejectedBuilder = new Android.App.AlertDialog.Builder(mcontext);
                                        hodRejectedBuilder.SetMessage(_hodRegRejected);
                                        hodRejectedBuilder.SetCancelable(false);
                                        hodRejectedBuilder.SetPositiveButton("OK", delegate (object __senderAlert, DialogClickEventArgs __args) { });
                                        hodRejectedBuilder.Create().Show();

                                        break;
                                }

                                break;

                            default:

                                // The message names the employee and date from the row's own text
                                // views, which hold the record the row was last bound to.
                                holder.meditTextRejReason.SetCursorVisible(true);
                                Android.App.AlertDialog.Builder hodNotRejectedBuilder = new Android.App.AlertDialog.Builder(mcontext);
                                hodNotRejectedBuilder.SetTitle("Fill Rejection Reason for ");
                                hodNotRejectedBuilder.SetMessage("Employee : " + holder.mTextviewRegEmpName.Text + ", for Date :" + holder.mTextviewRegAppliedFor.Text);
                                hodNotRejectedBuilder.SetCancelable(false);
                                hodNotRejectedBuilder.SetPositiveButton("OK", delegate (object __senderAlert, DialogClickEventArgs __args) { });
                                hodNotRejectedBuilder.Create().Show();

                                break;
                        }
                        pr.Dismiss();
                    });

                    builder.Create().Show();
                };

                convertView.Tag = holder;
            }
            else
            {
                // The cast holds because the Tag was set to the holder when this row was first
                // built.
                holder =(ViewHolder) convertView.Tag;
            }

            // Every bind overwrites all displayed fields, because a recycled row still shows the
            // previous record's values.
            holder.mTextviewRegEmpCode.Text = HODApprovalList[position].Empcode;
            holder.mTextviewRegEmpName.Text = HODApprovalList[position].Name;

            // FromDate and CreatedDate go through Convert.ToDateTime. They are shown as a
            // two-digit day, an abbreviated month name and a four-digit year, joined by dashes.
            holder.mTextviewRegAppliedFor.Text = Convert.ToDateTime(HODApprovalList[position].FromDate).ToString("dd-MMM-yyyy");
            holder.mTextviewRegType.Text = HODApprovalList[position].OprType;
            holder.mTextviewRegIntime.Text = HODApprovalList[position].Intime;
            holder.mTextviewRegOuttime.Text = HODApprovalList[position].Outtime;
            holder.mTextviewRegReason.Text = HODApprovalList[position].Reason;
            holder.mTextviewRegAppliedDate.Text = Convert.ToDateTime(HODApprovalList[position].CreatedDate).ToString("dd-MMM-yyyy");

            // A reason typed for another record does not stay in the row now showing this one.
            if (holder.mRecordId != HODApprovalList[position].RecordId)
                holder.meditTextRejReason.Text = "";
            // The click handler sends this RecordId, so it must be refreshed on every bind for the
            // buttons to act on the record being shown.
            holder.mRecordId = HODApprovalList[position].RecordId;
            holder.mempId = HODApprovalList[position].empid;

            return convertView;
        }

        /// <summary>
        /// This only forwards to the base class. Approve and Reject call it after swapping or
        /// clearing the list.
        /// </summary>
        public override void NotifyDataSetChanged()
        {
            base.NotifyDataSetChanged();
        }
        /// <summary>
        /// Extends Java.Lang.Object because View.Tag holds Java objects. It keeps a row's widgets
        /// so FindViewById runs once per inflated row, and it carries the ids of the record last
        /// bound to that row.
        /// </summary>
        class ViewHolder : Java.Lang.Object
        {
            public TextView mTextviewRegEmpCode { get; set; }
            public TextView mTextviewRegEmpName { get; set; }
            public TextView mTextviewRegAppliedFor { get; set; }
            public TextView mTextviewRegType { get; set; }
            public TextView mTextviewRegIntime { get; set; }
            public TextView mTextviewRegOuttime { get; set; }
            public TextView mTextviewRegReason { get; set; }
            public TextView mTextviewRegAppliedDate { get; set; }
            public TextView mTextviewRegAction { get; set; }
            public Button mbuttonApproveReject { get; set; }
            public EditText meditTextRejReason { get; set; }

            public string mRecordId { get; set; }
            public string mempId { get; set; }
        }
    }
}
