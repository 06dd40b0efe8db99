/*
 * Shows the employee list in a title-less dialog with a search box that narrows the list as the
 * user types. Each keystroke rebuilds _tempobjGetEmployeeReturn from the full list and rebinds the
 * ListView to it. A row click reports that entry's empdisplay to the callback given to NewInstance
 * and dismisses the dialog. DialogFragMoreEventArgs, declared here, carries results to
 * DialogClosed subscribers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using SmartAndroidSln.CustomAdapterClass;

using SmartMISDAL;
using SmartMISDAL.jsonobjects;
using Android.Text;

namespace SmartAndroidSln.Fragments.Units
{
    public class DialogFragmentTimecardEmployeeSelection : DialogFragment
    {
        ArrayList Months;
        ArrayList Years;

        Action<string> _empSelectedHandler = delegate { };
        DialogFragMoreEventArgs _DialogFragMoreEventArgs;

        /// <summary>
        /// The full list, set by the caller before the view is created. The filter reads it but
        /// never changes it.
        /// </summary>
        public List<objGetEmployeeReturn> _objGetEmployeeReturn = new List<objGetEmployeeReturn>();
        /// <summary>
        /// The filtered subset, holding new objects for the matches that carry only empdisplay and
        /// empid.
        /// </summary>
        public List<objGetEmployeeReturn> _tempobjGetEmployeeReturn = new List<objGetEmployeeReturn>();
        public string stringval { get; set; }

        internal static DialogFragmentTimecardEmployeeSelection NewInstance(Action<string> onEmployeeSelected)
        {
            return new DialogFragmentTimecardEmployeeSelection { _empSelectedHandler = onEmployeeSelected };
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            _DialogFragMoreEventArgs = new DialogFragMoreEventArgs();
            this.SetStyle(DialogFragmentStyle.NoTitle, 0);
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.timecgardemployeeselection, container, false);
            
            if (_objGetEmployeeReturn != null)
            {
                ListView listView = view.FindViewById<ListView>(Resource.Id.lvEmployeeDetailTimeCard);
                CustomEmployeeListAdapter _customAdapterList = new CustomEmployeeListAdapter(Activity, _objGetEmployeeReturn);
                listView.Adapter = _customAdapterList;
                
                listView.ItemClick += delegate(object sender, AdapterView.ItemClickEventArgs e)
                {
                    // The position belongs to whichever list the adapter shows: the filtered list
                    // once a search has produced matches, otherwise the full one. A search with no
                    // matches leaves the adapter empty, so no click can arrive then.
                    if (_tempobjGetEmployeeReturn != null && _tempobjGetEmployeeReturn.Count > 0)
                    {
                        _empSelectedHandler(_tempobjGetEmployeeReturn[e.Position].empdisplay);
                    }
                    else
                    {
                        _empSelectedHandler(_objGetEmployeeReturn[e.Position].empdisplay);
                    }
                    
                    this.Dismiss();
                };

                EditText txtLookupTool = view.FindViewById<EditText>(Resource.Id.txtTimeCardEmpNameLookup);

                txtLookupTool.TextChanged += delegate(object sender, TextChangedEventArgs e)
                {
                    // Matching is a case-insensitive substring test on empdisplay, and empty text
                    // matches every entry. Example: typing "ra" keeps any entry containing "Ra" or
                    // "ra".
                    _tempobjGetEmployeeReturn.Clear(); 

                    foreach (var item in _objGetEmployeeReturn)
                    {
                        string _itemLower = item.empdisplay.ToString().ToLower();
                        string _txtEmployeeSearchText = e.Text.ToString().ToLower();

                        if (_itemLower.Contains(_txtEmployeeSearchText))
                        {
                            _tempobjGetEmployeeReturn.Add(new objGetEmployeeReturn { empdisplay = item.empdisplay, empid = item.empid });
                        }
                    }

                    if (_tempobjGetEmployeeReturn != null)
                    {
                        // A new adapter is built on every keystroke over the same filtered list
                        // instance, which the next keystroke clears and refills.
                        _customAdapterList = new CustomEmployeeListAdapter(Activity, _tempobjGetEmployeeReturn);
                        listView.Adapter = _customAdapterList;
                        _customAdapterList.NotifyDataSetChanged();
                    }
                };
            }

            return view;
        }

        public event EventHandler<DialogFragMoreEventArgs> DialogClosed;

        /// <summary>
        /// Fires on any dismissal, including after a row click, with a fixed ReturnValue. The
        /// chosen employee reaches callers only through the NewInstance callback.
        /// </summary>
        public override void OnDismiss(IDialogInterface dialog)
        {
            base.OnDismiss(dialog);

            if (DialogClosed != null)
            {
                DialogClosed(this, new DialogFragMoreEventArgs { ReturnValue = "Dana Here", SelectedMonth = _DialogFragMoreEventArgs.SelectedMonth, SelectedYear = _DialogFragMoreEventArgs.SelectedYear });
            }
        }
    }

    /// <summary>
    /// The result type for both picker dialogs' DialogClosed events. The month-year picker fills
    /// ReturnValue, SelectedMonth and SelectedYear.
    /// </summary>
    public class DialogFragMoreEventArgs
    {
        public string ReturnValue { get; set; }
        public string SelectedMonth { get; set; }
        public string SelectedYear { get; set; }

        public string EmployeeId { get; set; }
    }
}
