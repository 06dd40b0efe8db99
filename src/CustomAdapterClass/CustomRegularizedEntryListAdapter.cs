/*
 * Lists an employee's manual regularization entries with in and out times, dates, operation and
 * status, plus a per-row button whose label and enabled state follow the status. Views are looked
 * up once per inflated row and kept in a ViewHolder stored on the row's Tag. The button's click
 * handler is attached only at inflation and reads the holder, so it acts on whatever row the view
 * currently shows. Confirming calls AppComLogic to cancel the request by record id, reloads the
 * entries for sharedPref.empid, caches them as JSON in preferences, shows the returned message and
 * redraws the list. A null reload empties the list instead.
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
using SmartAndroidSln.AppBAL;
using Newtonsoft.Json;

namespace SmartAndroidSln.CustomAdapterClass
{
    class CustomRegularizedEntryListAdapter : BaseAdapter<objGetEmployeeReturn>
    {
        private Context mcontext;
        /// <summary>
        /// Starts as the caller's list by reference. A successful refresh after a pullback replaces
        /// it with the fetched list.
        /// </summary>
        private List<objGetEmployeeReturn> RegularizedEntryList;
        SharedPreferenceHelperClass sharedPref = new SharedPreferenceHelperClass();
        AppComLogic apl = new AppComLogic();

        public CustomRegularizedEntryListAdapter(Context context, List<objGetEmployeeReturn> items)
        {
            mcontext = context;
            RegularizedEntryList = items;
        }

        public override int Count
        {
            get
            {
                return RegularizedEntryList.Count;
            }
        }


        public override objGetEmployeeReturn this[int position]
        {
            get
            {
                return RegularizedEntryList[position];
            }
        }



        public override long GetItemId(int position)
        {
            return position;
        }
        
        public override View GetView(int position, View convertView, ViewGroup parent)
        {

            // The holder is created and wired only for a new view. A recycled view reuses its
            // holder, and the code below rebinds the fields.
            ViewHolder holder;
            if (convertView == null)
            {
                holder = new ViewHolder();
                convertView = LayoutInflater.From(mcontext).Inflate(Resource.Layout.listitem_regularize_entry, null);
                holder.mTextviewRegInTime = convertView.FindViewById<TextView>(Resource.Id.tv_reg_intime);
                holder.mTextviewRegOutTime = convertView.FindViewById<TextView>(Resource.Id.tv_reg_outtime);
                holder.mTextviewRegFromDate = convertView.FindViewById<TextView>(Resource.Id.tv_reg_fromdate);
                holder.mTextviewRegToDate = convertView.FindViewById<TextView>(Resource.Id.tv_reg_todate);
                holder.mTextviewRegWeekOffDate = convertView.FindViewById<TextView>(Resource.Id.tv_reg_weekoffdate);
                holder.mTextviewRegOperation = convertView.FindViewById<TextView>(Resource.Id.tv_reg_operation);
                holder.mTextviewRegStatus = convertView.FindViewById<TextView>(Resource.Id.tv_reg_status);
                // Blank until GetView fills it for a position below. The click handler reads
                // whatever value is current when it runs.
                holder.recordId = "";

                holder.mbuttonPullback = convertView.FindViewById<Button>(Resource.Id.btn_regularize_pullback);
                // Starts disabled. The status check near the end of GetView enables it only for
                // Pending or Rejected rows.
                holder.mbuttonPullback.Enabled = false;
                // Subscribed once per inflated view. Subscribing on every bind would stack
                // handlers and raise several dialogs per tap.
                holder.mbuttonPullback.Click += (sender, args) =>
                {
                    Android.App.AlertDialog.Builder alert = new Android.App.AlertDialog.Builder(mcontext);
                    alert.SetCancelable(false);
                    // The dialog text is read from the holder's status view, which shows the row
                    // this view is bound to now.
                    if (holder.mTextviewRegStatus.Text.Trim() == "Pending")
                    {
                        alert.SetTitle("Confirmation");
                        alert.SetMessage("Do you want to Pullback this Punch (" + holder.mTextviewRegFromDate.Text.Trim() + "  " + holder.mTextviewRegOperation.Text.Trim() + ")?");
                    }

                    if (holder.mTextviewRegStatus.Text.Trim() == "Rejected")
                    {
                        alert.SetTitle("Confirmation");
                        alert.SetMessage("Do you want to delete the Rejected Punch (" + holder.mTextviewRegFromDate.Text.Trim() + "  " + holder.mTextviewRegOperation.Text.Trim() + ")?");
                    }
                    // The async lambda lets the two network calls run without blocking the UI
                    // thread. The progress dialog stays up until both finish.
                    alert.SetPositiveButton("Yes", async (_senderAlert, _args) =>
                    {
                        ProgressDialog pr = new ProgressDialog(mcontext);
                        pr.SetMessage("Please wait...");
                        pr.SetCancelable(false);
                        pr.Show();
                        // A null result skips the refresh entirely. Otherwise the returned string
                        // is shown to the user as the outcome message.
                        string cancel = await apl.RegularizeCancelSanctionRequest(holder.recordId);
                        if (cancel != null)
                        {
                            List<objGetEmployeeReturn> newlist = await apl.Reg_GetManualSanctionEntry(sharedPref.empid);
                            if (newlist != null)
                            {
                                // The reloaded entries are also cached as JSON so other screens
                                // reading this preference see the updated list.
                                sharedPref.serializedEmpRegularizedManualEntryList = JsonConvert.SerializeObject(newlist);

                                AlertDialog.Builder alert_1 = new AlertDialog.Builder(mcontext);
                                       
                                alert_1.SetMessage(cancel);
                                alert_1.SetCancelable(false);

                                // Only dismisses the dialog.
                                alert_1.SetPositiveButton("OK", (__senderAlert, __args) =>
                                {
                                    return;
                                });
                                alert_1.Create().Show();

                                // Swapping the reference makes Count and GetView use the fetched
                                // entries. The caller's original list object is left as it was.
                                RegularizedEntryList = newlist;
                                NotifyDataSetChanged();
                            }
                            else
                            {
                                // Clear empties the list object in place. Until a refresh replaces
                                // it, that object is the one the caller passed in.
                                this.RegularizedEntryList.Clear();
                                this.NotifyDataSetChanged();
                            }

                        }
                        pr.Dismiss();
                        return;
                    });
                    // Declining does nothing and leaves the entry as it is.
                    alert.SetNegativeButton("No", (_nsenderAlert, _nargs) =>
                    {
                        return;
                    });
                    alert.Create().Show();

                };

                // Storing the holder on Tag is what lets a recycled view skip the FindViewById
                // lookups.
                convertView.Tag = holder;
            }
            else
            {
                holder = (ViewHolder)convertView.Tag;
            }

            holder.mTextviewRegInTime.Text = RegularizedEntryList[position].Intime;
            holder.mTextviewRegOutTime.Text = RegularizedEntryList[position].Outtime;
            // Convert.ToDateTime parses with the current culture and returns DateTime.MinValue for
            // null. The output is a two-digit day, an abbreviated month name and a four-digit
            // year, joined by hyphens.
            holder.mTextviewRegFromDate.Text = (Convert.ToDateTime(RegularizedEntryList[position].FromDate)).ToString("dd-MMM-yyyy");
            holder.mTextviewRegToDate.Text = (Convert.ToDateTime(RegularizedEntryList[position].ToDate)).ToString("dd-MMM-yyyy");
            // Rows without a week-off date show blank rather than going through the parse.
            holder.mTextviewRegWeekOffDate.Text = String.IsNullOrEmpty(RegularizedEntryList[position].WeekOffDate) ? string.Empty:(Convert.ToDateTime(RegularizedEntryList[position].WeekOffDate)).ToString("dd-MMM-yyyy");
            holder.mTextviewRegOperation.Text = RegularizedEntryList[position].OprType;
            holder.mTextviewRegStatus.Text = RegularizedEntryList[position].Status;
            // Keeping the id in the holder lets the click handler cancel the right record after
            // the view is recycled to another position.
            holder.recordId = RegularizedEntryList[position].RecordId;

            // Status must not be null here. Any status other than these three gets the button as
            // first inflated: "PullBack", disabled, whatever row last used this recycled view.
            holder.mbuttonPullback.Text = "PullBack";
            holder.mbuttonPullback.Enabled = false;
            // Pending gives an enabled "PullBack", Sanctioned gives a disabled button labelled
            // "Sanctioned", and Rejected gives an enabled "Delete". Each case is compared exactly,
            // with no trimming or change of case.
            if (RegularizedEntryList[position].Status.ToString() == "Rejected" || RegularizedEntryList[position].Status.ToString() == "Pending" || RegularizedEntryList[position].Status.ToString() == "Sanctioned")
            {
                if (RegularizedEntryList[position].Status.ToString() == "Pending")
                {
                    holder.mbuttonPullback.Text = "PullBack";
                    holder.mbuttonPullback.Enabled = true;
                }
                if (RegularizedEntryList[position].Status.ToString() == "Sanctioned")
                {
                    holder.mbuttonPullback.Text = "Sanctioned";
                    holder.mbuttonPullback.Enabled = false;
                }
                if (RegularizedEntryList[position].Status.ToString() == "Rejected")
                {
                    holder.mbuttonPullback.Text = "Delete";
                    holder.mbuttonPullback.Enabled = true;
                }
            }

            return convertView;
        }

        /// <summary>
        /// Only forwards to the base call, which tells the list view to ask for Count and rows
        /// again.
        /// </summary>
        public override void NotifyDataSetChanged()
        {
            base.NotifyDataSetChanged();
        }

        /// <summary>
        /// Derives from Java.Lang.Object because View.Tag accepts only Java objects.
        /// </summary>
        private class ViewHolder : Java.Lang.Object
        {
            public TextView mTextviewRegInTime { set; get; }
            public TextView mTextviewRegOutTime { set; get; }
            public TextView mTextviewRegFromDate { set; get; }
            public TextView mTextviewRegToDate { set; get; }
            public TextView mTextviewRegWeekOffDate { set; get; }
            public TextView mTextviewRegOperation { set; get; }
            public TextView mTextviewRegStatus { set; get; }
            public Button mbuttonPullback { set; get; }
            public string recordId { set; get; }
        }
        

    }
}
