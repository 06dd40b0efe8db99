/*
 * Shows a list of strings, one per row, in the single TextView of the monthyear_selectortemplate
 * layout. The list is kept by reference and read by Count, the indexer and GetView, and the row's
 * TextView is cached on its Tag.
 */
using System;
using System.Collections.Generic;

using Android.Content;
using Android.OS;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using SmartAndroidSln.AppBAL;
using SmartMISDAL;
using SmartMISDAL.jsonobjects;
namespace SmartAndroidSln.CustomAdapterClass
{
    class CustomMonthYearAdapter : BaseAdapter<string>
    {
        Context mcontext;
        /// <summary>
        /// The caller's own list, not a copy; after editing it, call NotifyDataSetChanged.
        /// </summary>
        List<string> listselector;
        SharedPreferenceHelperClass sharedPref = new SharedPreferenceHelperClass();
        AppComLogic apl = new AppComLogic();
        private int cnt = 1;
        public CustomMonthYearAdapter(Context context, List < string > items) : base()
        {
            mcontext = context;
            listselector = items;
        }

        public override int Count
        {
            get
            {
                return listselector.Count;
            }
        }
        public override string this[int position]
        {
            get
            {
                return listselector[position];
            }
        }
        public override long GetItemId(int position)
        {
            // The position is the ID, so it is not tied to a string once the list is reordered.
            return position;
        }
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            ViewHolder holder;
            if (convertView == null)
            {
                holder = new ViewHolder();
                convertView = LayoutInflater.From(mcontext).Inflate(Resource.Layout.monthyear_selectortemplate, null);

                // Looked up only for a freshly inflated row; the ID is textviewsecltor as written.
                holder.mTextviewselector = convertView.FindViewById<TextView>(Resource.Id.textviewsecltor);

                convertView.Tag = holder;
            }
            else
            {
                holder = (ViewHolder)convertView.Tag;
            }
            // Reassigned on every call, so a recycled row never keeps the string from its earlier
            // position.
            holder.mTextviewselector.Text = listselector[position];
            return convertView;
        }
        public override void NotifyDataSetChanged()
        {
            base.NotifyDataSetChanged();
        }


        private class ViewHolder : Java.Lang.Object
        {
            public TextView mTextviewselector { get; set; }


        }
    }
}
