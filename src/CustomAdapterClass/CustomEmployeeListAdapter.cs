/*
 * Binds employees to list rows that show only each one's empdisplay text, reusing a recycled view
 * when given one and inflating CustomListingView otherwise.
 */
using System.Collections.Generic;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using SmartAndroidSln.AppBAL;
using SmartMISDAL.jsonobjects;
using Android.Graphics.Drawables;

namespace SmartAndroidSln.CustomAdapterClass
{
    class CustomEmployeeListAdapter : BaseAdapter<objGetEmployeeReturn>
    {
        Context mcontext;
        /// <summary>
        /// Kept by reference from the constructor; Count and the indexer read it directly, so
        /// changes to the caller's list show once the list view rebinds.
        /// </summary>
        List<objGetEmployeeReturn> _objGetEmployeeReturn;

        TextView TextviewEmplname;
        TextView TextviewEmpid;

        SmartAndroidSln.Fragments.Units.DialogFragmentTimecardEmployeeSelection dialogFragmentMore;

        public CustomEmployeeListAdapter(Context mcontext, List<objGetEmployeeReturn> objGetEmployeeReturn)
        {
            this.mcontext = mcontext;
            this._objGetEmployeeReturn = objGetEmployeeReturn;
        }

        public override int Count
        {
            get
            {
                return _objGetEmployeeReturn.Count;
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
                return _objGetEmployeeReturn[index];
            }
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            View view = convertView;

            if (view == null)
            {
                view = LayoutInflater.From(mcontext).Inflate(Resource.Layout.CustomListingView, null, false);
            }
            // Looked up on every bind because no holder is kept; the field ends up pointing at the
            // row bound most recently.
            TextviewEmplname = view.FindViewById<TextView>(Resource.Id.TextviewEmplname);

            TextviewEmplname.Text = _objGetEmployeeReturn[position].empdisplay;            

            return view;
        }
    }
}
