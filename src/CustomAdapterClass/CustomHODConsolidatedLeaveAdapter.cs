/*
 * Feeds a list view with one row per objConsolidatedLeaveView, each row showing a code, a name and
 * 31 numbered values read from the item's _01 to _31 members. The list given to the constructor is
 * kept by reference, so Count, the indexer and GetView all read that same list, and a caller who
 * changes it must then call NotifyDataSetChanged. GetView inflates hod_consolidatedleaves_template
 * only when the list view offers no recycled row. It caches the 33 TextView lookups in a
 * ViewHolder stored on the row's Tag, then rewrites every cached TextView from the item at the
 * requested position.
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
    /// <summary>
    /// No member here adds, removes or edits items, so the rows change only when the owner changes
    /// the shared list.
    /// </summary>
    class CustomHODConsolidatedLeaveAdapter : BaseAdapter<objConsolidatedLeaveView>
    {
        /// <summary>
        /// Used only to get a LayoutInflater when a row has to be inflated.
        /// </summary>
        Context mcontext;
        /// <summary>
        /// The same List instance the caller passed in, not a copy; if it is null, Count and
        /// GetView throw NullReferenceException.
        /// </summary>
        List<objConsolidatedLeaveView> HODConsolidatedList;
        SharedPreferenceHelperClass sharedPref = new SharedPreferenceHelperClass();
        AppComLogic apl = new AppComLogic();
        /// <summary>
        /// Calls the parameterless base constructor and only stores both arguments, with no checks,
        /// so a bad list shows up on first use rather than here.
        /// </summary>
        public CustomHODConsolidatedLeaveAdapter(Context context, List < objConsolidatedLeaveView > items) : base()
        {
            mcontext = context;
            HODConsolidatedList = items;
        }

        public override int Count
        {
            get
            {
                // Read live from the shared list, so it changes as soon as the caller edits that
                // list, even before NotifyDataSetChanged is called.
                return HODConsolidatedList.Count;
            }
        }
        public override objConsolidatedLeaveView this[int position]
        {
            get
            {
                // Indexes straight into the list; a position outside 0 to Count-1 throws
                // ArgumentOutOfRangeException.
                return HODConsolidatedList[position];
            }
        }
        public override long GetItemId(int position)
        {
            // The position doubles as the ID, so an ID is not tied to an item: after a reorder, ID
            // 2 names whichever item now sits at index 2.
            return position;
        }
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            ViewHolder holder;
            // A null convertView means there is no recycled row to reuse, so a new row is inflated
            // and its TextViews are looked up once.
            if (convertView == null)
            {
                holder = new ViewHolder();
                // Inflated without a parent, so the row is not attached here; the returned view is
                // placed by the list view.
                convertView = LayoutInflater.From(mcontext).Inflate(Resource.Layout.hod_consolidatedleaves_template, null);

                // These lookups run only for a fresh row. If the layout lacks an ID, FindViewById
                // returns null and the matching Text assignment below throws
                // NullReferenceException.
                holder.mTextviewLeaveEmpCode = convertView.FindViewById<TextView>(Resource.Id.textviewLeaveEmpCode);
                holder.mTextviewLeaveEmpName = convertView.FindViewById<TextView>(Resource.Id.textviewLeaveEmpName);
                holder.mTextview01 = convertView.FindViewById<TextView>(Resource.Id.textview01);
                holder.mTextview02 = convertView.FindViewById<TextView>(Resource.Id.textview02);
                holder.mTextview03 = convertView.FindViewById<TextView>(Resource.Id.textview03);
                holder.mTextview04 = convertView.FindViewById<TextView>(Resource.Id.textview04);
                holder.mTextview05 = convertView.FindViewById<TextView>(Resource.Id.textview05);
                holder.mTextview06 = convertView.FindViewById<TextView>(Resource.Id.textview06);
                holder.mTextview07 = convertView.FindViewById<TextView>(Resource.Id.textview07);
                holder.mTextview08 = convertView.FindViewById<TextView>(Resource.Id.textview08);
                holder.mTextview09 = convertView.FindViewById<TextView>(Resource.Id.textview09);
                holder.mTextview10 = convertView.FindViewById<TextView>(Resource.Id.textview10);
                holder.mTextview11 = convertView.FindViewById<TextView>(Resource.Id.textview11);
                holder.mTextview12 = convertView.FindViewById<TextView>(Resource.Id.textview12);
                holder.mTextview13 = convertView.FindViewById<TextView>(Resource.Id.textview13);
                holder.mTextview14 = convertView.FindViewById<TextView>(Resource.Id.textview14);
                holder.mTextview15 = convertView.FindViewById<TextView>(Resource.Id.textview15);
                holder.mTextview16 = convertView.FindViewById<TextView>(Resource.Id.textview16);
                holder.mTextview17 = convertView.FindViewById<TextView>(Resource.Id.textview17);
                holder.mTextview18 = convertView.FindViewById<TextView>(Resource.Id.textview18);
                holder.mTextview19 = convertView.FindViewById<TextView>(Resource.Id.textview19);
                holder.mTextview20 = convertView.FindViewById<TextView>(Resource.Id.textview20);
                holder.mTextview21 = convertView.FindViewById<TextView>(Resource.Id.textview21);
                holder.mTextview22 = convertView.FindViewById<TextView>(Resource.Id.textview22);
                holder.mTextview23 = convertView.FindViewById<TextView>(Resource.Id.textview23);
                holder.mTextview24 = convertView.FindViewById<TextView>(Resource.Id.textview24);
                holder.mTextview25 = convertView.FindViewById<TextView>(Resource.Id.textview25);
                holder.mTextview26 = convertView.FindViewById<TextView>(Resource.Id.textview26);
                holder.mTextview27 = convertView.FindViewById<TextView>(Resource.Id.textview27);
                holder.mTextview28 = convertView.FindViewById<TextView>(Resource.Id.textview28);
                holder.mTextview29 = convertView.FindViewById<TextView>(Resource.Id.textview29);
                holder.mTextview30 = convertView.FindViewById<TextView>(Resource.Id.textview30);
                holder.mTextview31 = convertView.FindViewById<TextView>(Resource.Id.textview31);

                // Storing the holder on the row lets a recycled row skip all 33 lookups;
                // ViewHolder derives from Java.Lang.Object because Tag holds a Java object.
                convertView.Tag = holder;
            }
            else
            {
                // The cast assumes the recycled row was inflated by this method; a row tagged with
                // anything else throws InvalidCastException.
                holder = (ViewHolder)convertView.Tag;
            }
            // Every TextView is reassigned on each call, reused rows included, so no text from a
            // row's previous position stays behind: a row that showed item 0 and is recycled for
            // position 12 gets all 33 values of item 12.
            holder.mTextviewLeaveEmpCode.Text = HODConsolidatedList[position].CODE;
            holder.mTextviewLeaveEmpName.Text = HODConsolidatedList[position].NAME;
            // The TextView number matches the member number, from textview01 showing _01 to
            // textview31 showing _31, with no computation in between.
            holder.mTextview01.Text = HODConsolidatedList[position]._01;
            holder.mTextview02.Text = HODConsolidatedList[position]._02;
            holder.mTextview03.Text = HODConsolidatedList[position]._03;
            holder.mTextview04.Text = HODConsolidatedList[position]._04;
            holder.mTextview05.Text = HODConsolidatedList[position]._05;
            holder.mTextview06.Text = HODConsolidatedList[position]._06;
            holder.mTextview07.Text = HODConsolidatedList[position]._07;
            holder.mTextview08.Text = HODConsolidatedList[position]._08;
            holder.mTextview09.Text = HODConsolidatedList[position]._09;
            holder.mTextview10.Text = HODConsolidatedList[position]._10;
            holder.mTextview11.Text = HODConsolidatedList[position]._11;
            holder.mTextview12.Text = HODConsolidatedList[position]._12;
            holder.mTextview13.Text = HODConsolidatedList[position]._13;
            holder.mTextview14.Text = HODConsolidatedList[position]._14;
            holder.mTextview15.Text = HODConsolidatedList[position]._15;
            holder.mTextview16.Text = HODConsolidatedList[position]._16;
            holder.mTextview17.Text = HODConsolidatedList[position]._17;
            holder.mTextview18.Text = HODConsolidatedList[position]._18;
            holder.mTextview19.Text = HODConsolidatedList[position]._19;
            holder.mTextview20.Text = HODConsolidatedList[position]._20;
            holder.mTextview21.Text = HODConsolidatedList[position]._21;
            holder.mTextview22.Text = HODConsolidatedList[position]._22;
            holder.mTextview23.Text = HODConsolidatedList[position]._23;
            holder.mTextview24.Text = HODConsolidatedList[position]._24;
            holder.mTextview25.Text = HODConsolidatedList[position]._25;
            holder.mTextview26.Text = HODConsolidatedList[position]._26;
            holder.mTextview27.Text = HODConsolidatedList[position]._27;
            holder.mTextview28.Text = HODConsolidatedList[position]._28;
            holder.mTextview29.Text = HODConsolidatedList[position]._29;
            holder.mTextview30.Text = HODConsolidatedList[position]._30;
            holder.mTextview31.Text = HODConsolidatedList[position]._31;

            return convertView;
        }
        public override void NotifyDataSetChanged()
        {
            // Only forwards to BaseAdapter, which notifies the registered observers that the data
            // changed so they read Count and the rows again.
            base.NotifyDataSetChanged();

        }

        /// <summary>
        /// Per-row cache of the found TextViews, kept on the row's Tag so the lookups happen once
        /// per inflated row.
        /// </summary>
        private class ViewHolder : Java.Lang.Object
        {
            public TextView mTextviewLeaveEmpCode { get; set; }
            public TextView mTextviewLeaveEmpName { get; set; }
            public TextView mTextview01 { get; set; }
            public TextView mTextview02 { get; set; }
            public TextView mTextview03 { get; set; }
            public TextView mTextview04 { get; set; }
            public TextView mTextview05 { get; set; }
            public TextView mTextview06 { get; set; }
            public TextView mTextview07 { get; set; }
            public TextView mTextview08 { get; set; }
            public TextView mTextview09 { get; set; }
            public TextView mTextview10 { get; set; }
            public TextView mTextview11 { get; set; }
            public TextView mTextview12 { get; set; }
            public TextView mTextview13 { get; set; }
            public TextView mTextview14 { get; set; }
            public TextView mTextview15 { get; set; }
            public TextView mTextview16 { get; set; }
            public TextView mTextview17 { get; set; }
            public TextView mTextview18 { get; set; }
            public TextView mTextview19 { get; set; }
            public TextView mTextview20 { get; set; }
            public TextView mTextview21 { get; set; }
            public TextView mTextview22 { get; set; }
            public TextView mTextview23 { get; set; }
            public TextView mTextview24 { get; set; }
            public TextView mTextview25 { get; set; }
            public TextView mTextview26 { get; set; }
            public TextView mTextview27 { get; set; }
            public TextView mTextview28 { get; set; }
            public TextView mTextview29 { get; set; }
            public TextView mTextview30 { get; set; }
            public TextView mTextview31 { get; set; }

        }
    }
}
