/*
 * Shows comp-off entries in a list, each row with its date, day count, available days and a
 * selection check box. The user's picks are not kept in the adapter; they live in a JSON list held
 * by SharedPreferenceHelperClass. GetView restores each box by matching the row's CoDate against
 * that stored list, then attaches a CheckedChangeListener. Each toggle reloads the stored list,
 * adds or removes the row's date, and saves it back, so the next GetView of any row sees the
 * change. The listener has to be detached while a box is set from storage, or restoring the state
 * would rewrite the selection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using SmartMISDAL.jsonobjects;
using Newtonsoft.Json;
using SmartAndroidSln.AppBAL;

namespace SmartAndroidSln.CustomAdapterClass
{
    /// <summary>
    /// Row data comes from the list passed to the constructor, used by reference. Which rows are
    /// checked comes from storage.
    /// </summary>
    class CustomCompOffLeavesAdapter : BaseAdapter<objGetEmployeeReturn>
    {
        private Context mcontext;
        private List<objGetEmployeeReturn> mCompOffList;

        /// <summary>
        /// These views belong to whichever row GetView bound last. They are reassigned on every
        /// call and hold no per-row state.
        /// </summary>
        TextView mTextviewLeaveCompOffDate;
        TextView mTextviewLeaveCompOffNoOfDays;
        TextView mTextviewLeaveCompOffAvailDays;
        CheckBox mCheckBoxCompOffLeaves;

        /// <summary>
        /// Parsed once from storage in the constructor and handed to every listener. Each listener
        /// reloads from storage before it uses the list, so this copy only supplies the initial
        /// value.
        /// </summary>
        public List<objGetEmployeeReturn> tempCompOffList = new List<objGetEmployeeReturn>();
        SharedPreferenceHelperClass sharedPref = new SharedPreferenceHelperClass();

        public CustomCompOffLeavesAdapter(Context context, List<objGetEmployeeReturn> items)
        {
            mcontext = context;
            mCompOffList = items;
            tempCompOffList = JsonConvert.DeserializeObject<List<objGetEmployeeReturn>>(sharedPref.serializedSelectedCompoffDate);
            
        }

        public override int Count
        {
            get
            {
                return mCompOffList.Count;
            }
        }


        public override objGetEmployeeReturn this[int position]
        {
            get { return mCompOffList[position]; }
        }

        /// <summary>
        /// Ids are list positions, so an item's id changes when the list is reordered or items are
        /// removed.
        /// </summary>
        public override long GetItemId(int position)
        {
            return position;
        }
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            View view = convertView;
            if (view == null)
                view = LayoutInflater.From(mcontext).Inflate(Resource.Layout.listitem_comp_off_popup, null);

            mTextviewLeaveCompOffDate = view.FindViewById<TextView>(Resource.Id.tv_leave_coDate);
            mTextviewLeaveCompOffNoOfDays = view.FindViewById<TextView>(Resource.Id.tv_leave_days);
            mTextviewLeaveCompOffAvailDays = view.FindViewById<TextView>(Resource.Id.tv_leave_availDays);
            mCheckBoxCompOffLeaves = view.FindViewById<CheckBox>(Resource.Id.chk_select_leave);

            mTextviewLeaveCompOffDate.Text = mCompOffList[position].CoDate;
            mTextviewLeaveCompOffNoOfDays.Text = mCompOffList[position].Days;
            mTextviewLeaveCompOffAvailDays.Text = mCompOffList[position].AvailDays;

            // The listener gets no position, so it reads the date from the box's Tag to learn
            // which entry was toggled.
            mCheckBoxCompOffLeaves.Tag = mCompOffList[position].CoDate;

            // A recycled view still carries the listener from its previous row. Setting Checked
            // with that listener attached would fire it and add or remove the wrong date in
            // storage.
            mCheckBoxCompOffLeaves.SetOnCheckedChangeListener(null);

            // The stored list is read back, and only an entry with exactly this date counts as
            // picked.
            if (JsonConvert.DeserializeObject<List<objGetEmployeeReturn>>(sharedPref.serializedSelectedCompoffDate)?.Any(x => x.CoDate == mCompOffList[position].CoDate) == true)
            {
                mCheckBoxCompOffLeaves.Checked = true;
            }
            else
            {
                mCheckBoxCompOffLeaves.Checked = false;
            }

            // A fresh listener is attached on each bind. It replaces the one removed above.
            mCheckBoxCompOffLeaves.SetOnCheckedChangeListener(new CheckedChangeListener(mcontext, tempCompOffList));


            return view;
        }

        /// <summary>
        /// Wraps Java.Lang.Object so it can be passed to the Java check-box API as a listener.
        /// </summary>
        private class CheckedChangeListener : Java.Lang.Object, CompoundButton.IOnCheckedChangeListener
        {
            Context context;
            public string _final = "";
            List<objGetEmployeeReturn> tempCompOffList = new List<objGetEmployeeReturn>();
            SharedPreferenceHelperClass sharedPref = new SharedPreferenceHelperClass();

            public CheckedChangeListener(Context _context, List<objGetEmployeeReturn> compOffList)
            {
                context = _context;
                tempCompOffList = compOffList;
               
            }

            public void OnCheckedChanged(CompoundButton buttonView, bool isChecked)
            {
                // Tag holds the CoDate that GetView stored for the row this box currently shows.
                string coDate = buttonView.Tag.ToString();

                // Working from the freshly stored list means toggles on other rows, made through
                // other listener instances, are not lost.
                tempCompOffList = JsonConvert.DeserializeObject<List<objGetEmployeeReturn>>(sharedPref.serializedSelectedCompoffDate);

                if (isChecked)
                {
                    // If nothing usable has been stored yet, the first check starts a new list.
                    if (tempCompOffList == null)
                    {
                        tempCompOffList = new List<objGetEmployeeReturn>();
                    }

                    // Adding only when the date is absent keeps one entry per date, even if the
                    // same box fires more than once. The stored entry carries only CoDate.
                    if (!tempCompOffList.Any(x => x.CoDate == coDate))
                    {
                        tempCompOffList.Add(new objGetEmployeeReturn { CoDate = coDate });
                    }
                }
                else
                {
                    // Unchecking removes the entries with exactly this date; a date not stored
                    // removes nothing.
                    tempCompOffList.RemoveAll(x => x.CoDate == coDate);
                }

                
                // Saved as JSON through the helper. GetView's check-state lookup reads this same
                // stored value.
                sharedPref.setSelectedCompOffListFromFragment(JsonConvert.SerializeObject(tempCompOffList));
            }
        }
    }
}
