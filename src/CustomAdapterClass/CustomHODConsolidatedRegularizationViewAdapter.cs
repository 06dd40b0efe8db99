/*
 * Feeds a list view with one row per objConsolidatedLeaveView, each row showing an employee code,
 * a name, a type and 31 numbered values read from the item's _01 to _31 members. The constructor
 * stores the caller's list by reference, and Count, the indexer and GetView all read that same
 * list, so changes must be followed by NotifyDataSetChanged. GetView inflates
 * hod_consolidatedregularization_template only when no recycled row is offered. It caches the 34
 * TextView lookups in a ViewHolder on the row's Tag, then overwrites every cached TextView from
 * the item at the requested position.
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
    /// It takes the same item type as the leave adapter but binds EMPCODE and TYPE as well, so the
    /// two adapters are not interchangeable over the same layout.
    /// </summary>
    class CustomHODConsolidatedRegularizationViewAdapter : BaseAdapter<objConsolidatedLeaveView>
    {
        /// <summary>
        /// Used only to obtain a LayoutInflater for fresh rows.
        /// </summary>
        Context mcontext;
        /// <summary>
        /// Holds the caller's list itself; a null list makes Count and GetView throw
        /// NullReferenceException.
        /// </summary>
        List<objConsolidatedLeaveView> HODConsolidatedList;
        SharedPreferenceHelperClass sharedPref = new SharedPreferenceHelperClass();
        AppComLogic apl = new AppComLogic();
        /// <summary>
        /// Only stores its arguments, with no checks, so a bad list or context fails later, in
        /// Count or GetView.
        /// </summary>
        public CustomHODConsolidatedRegularizationViewAdapter(Context context, List < objConsolidatedLeaveView > items) : base()
        {
            mcontext = context;
            HODConsolidatedList = items;
        }

        public override int Count
        {
            get
            {
                // Read live, so it reflects edits to the shared list at once, before
                // NotifyDataSetChanged has been called.
                return HODConsolidatedList.Count;
            }
        }
        public override objConsolidatedLeaveView this[int position]
        {
            get
            {
                // No bounds handling: a position outside 0 to Count-1 throws
                // ArgumentOutOfRangeException from the list.
                return HODConsolidatedList[position];
            }
        }
        public override long GetItemId(int position)
        {
            // The ID is just the position, so it is not stable for an item across inserts,
            // removals or reorders.
            return position;
        }
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            ViewHolder holder;
            // With no recycled row available, inflate one and resolve its TextViews once; later
            // calls for that row reuse the holder.
            if (convertView == null)
            {
                holder = new ViewHolder();
                // Inflated without a parent, so this method does not attach the row; the list view
                // places the returned view.
                convertView = LayoutInflater.From(mcontext).Inflate(Resource.Layout.hod_consolidatedregularization_template, null);

                // A missing ID in the layout makes FindViewById return null, and the matching Text
                // assignment below then throws NullReferenceException.
                holder.mTextviewLeaveEmpCode = convertView.FindViewById<TextView>(Resource.Id.textviewLeaveEmpCode);
                holder.mTextviewLeaveEmpName = convertView.FindViewById<TextView>(Resource.Id.textviewLeaveEmpName);
                // Looked up under the ID empType, which unlike the others has no textview prefix;
                // the regularization layout must define it or the TYPE assignment throws.
                holder.mTextviewempType = convertView.FindViewById<TextView>(Resource.Id.empType);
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

                // Keeping the holder on the row means a recycled row costs no lookups; ViewHolder
                // extends Java.Lang.Object because Tag holds a Java object.
                convertView.Tag = holder;
            }
            else
            {
                // Assumes the recycled row came from this method; any other Tag value makes the
                // cast throw InvalidCastException.
                holder = (ViewHolder)convertView.Tag;
            }
            // Reads EMPCODE where the leave adapter reads CODE, although both adapters take the
            // same objConsolidatedLeaveView type.
            holder.mTextviewLeaveEmpCode.Text = HODConsolidatedList[position].EMPCODE;
            holder.mTextviewLeaveEmpName.Text = HODConsolidatedList[position].NAME;
            holder.mTextviewempType.Text = HODConsolidatedList[position].TYPE;
            // All 34 TextViews are rewritten on every call, so a recycled row shows nothing from
            // its old position: a row last used for item 5 and now asked for item 20 carries only
            // item 20's values.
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
            // The mapping is one to one by number, textview31 showing _31, and nothing is summed
            // or formatted here.
            holder.mTextview31.Text = HODConsolidatedList[position]._31;


            return convertView;
        }
        public override void NotifyDataSetChanged()
        {
            // Only forwards to BaseAdapter, which notifies the registered observers so they read
            // Count and the rows again.
            base.NotifyDataSetChanged();

        }

        /// <summary>
        /// Per-row cache of the 34 TextViews; it lives on the row's Tag as long as the list view
        /// keeps that row.
        /// </summary>
        private class ViewHolder : Java.Lang.Object
        {
            public TextView mTextviewLeaveEmpCode { get; set; }
            public TextView mTextviewLeaveEmpName { get; set; }
            public TextView mTextviewempType { get; set; }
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
