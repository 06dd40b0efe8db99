/*
 * Lets an employee request attendance regularization over a date range, for in time, out time,
 * both, or a week off, and view requests already made. OnCreate fetches earlier entries through
 * GetRegEntry, which also caches them as JSON in shared preferences. OnCreateView then wires up
 * the pickers, the spinner and the buttons. Picked dates, times and the spinner choice live in
 * fields; the Regularize button runs IsValid over them and sends them with IUManualSanctionEntry.
 * The dash-separated reply decides the message shown, a refresh of the entry list and a mail
 * notice, all reported through DisplayReturnMessage.
 */
using Android.App;
using Android.OS;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using SmartAndroidSln.AppBAL;
using SmartAndroidSln.Fragments.Units;
using SmartMISDAL.jsonobjects;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace SmartAndroidSln.Fragments
{
    public class FragmentRegApply : Fragment
    {
        View _view;
        Android.Content.Context globalContext;
        Spinner spinnerRegTimeType;
        LinearLayout lnrlytInTime, lnrlytOutTime;
        Button btnRegularizeFromdate, btnRegularizeTodate, btnRegularizeInTime, btnRegularizeOutTime;
        EditText EditTextRegReason;
        Button btnRegularize, btnViewRegularizedDays;
        /// <summary>
        /// Date texts exactly as the date picker returns them. They are null until picked, and
        /// IsValid parses them with DateTime.Parse.
        /// </summary>
        string regularizeFromDate, regularizeToDate;
        /// <summary>
        /// Shared by IsValid, the click handler and DisplayReturnMessage. Set it before calling
        /// DisplayReturnMessage, since that method shows this field.
        /// </summary>
        string ErrorMessage;
        SharedPreferenceHelperClass sharedPref = new SharedPreferenceHelperClass();
        AppComLogic apl = new AppComLogic();
        /// <summary>
        /// Code sent to the service: empty, "INTIME", "OUTTIME", "INOUTTIME" or "WEEKOFF". Only the
        /// spinner handler sets it.
        /// </summary>
        string TimeTypeSelected = "";
        /// <summary>
        /// Earlier requests, shown by DisplayRegularizedList.
        /// </summary>
        List<objGetEmployeeReturn> RegularizationEntryList = new List<objGetEmployeeReturn>();

        public FragmentRegApply()
        {
            // Retained so the fetched entry list and the picked values survive a configuration
            // change.
            this.RetainInstance = true;
        }

        /// <summary>
        /// Because this is async void, OnCreate returns at the first await and the fetch finishes
        /// later, while Android continues with OnCreateView. The progress dialog stays up until the
        /// fetch completes.
        /// </summary>
        public override async void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            globalContext = this.Activity;

            ProgressDialog pr = new ProgressDialog(Activity);
            pr.SetMessage("Please wait...");
            pr.SetCancelable(false);
            pr.Show();

            // Only these three user types fetch their own entries, by their stored employee id.
            if (sharedPref.UserType == "EMPLOYEE" || sharedPref.UserType == "HOD" || sharedPref.UserType == "RECOMMEND")
            {
                RegularizationEntryList = await GetRegEntry(Convert.ToInt32(sharedPref.empid));
                if (RegularizationEntryList != null && RegularizationEntryList.Count > 0)
                {
                    // The list button is shown only when at least one earlier entry exists.
                    btnViewRegularizedDays.Visibility = ViewStates.Visible;
                }
            }

            pr.Dismiss();
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            _view = inflater.Inflate(Resource.Layout.regularizationapply, container, false);

            spinnerRegTimeType = _view.FindViewById<Spinner>(Resource.Id.spinnerRegTimeType);
            lnrlytInTime = _view.FindViewById<LinearLayout>(Resource.Id.lnrlytInTime);
            lnrlytOutTime = _view.FindViewById<LinearLayout>(Resource.Id.lnrlytOutTime);
            EditTextRegReason = _view.FindViewById<EditText>(Resource.Id.EditTextRegReason);
            btnRegularizeFromdate = _view.FindViewById<Button>(Resource.Id.btnRegularizeFromdate);
            btnRegularizeTodate = _view.FindViewById<Button>(Resource.Id.btnRegularizeTodate);
            btnRegularizeInTime = _view.FindViewById<Button>(Resource.Id.btnRegularizeInTime);
            btnRegularizeOutTime = _view.FindViewById<Button>(Resource.Id.btnRegularizeOutTime);
            btnRegularize = _view.FindViewById<Button>(Resource.Id.btnRegularize);
            btnViewRegularizedDays = _view.FindViewById<Button>(Resource.Id.btnViewRegularizedDays);

            lnrlytInTime.Visibility = ViewStates.Gone;
            lnrlytOutTime.Visibility = ViewStates.Gone;

            // Hidden until at least one earlier request is found; a retained instance keeps its
            // list across a rotation.
            btnViewRegularizedDays.Visibility = RegularizationEntryList != null && RegularizationEntryList.Count > 0 ? ViewStates.Visible : ViewStates.Gone;

            //creating the time type list and binding it to spinner
            List<string> ListTimeType = new List<string>();
            // Order matters: ItemSelected maps positions 0 to 4 to codes in this order. Inserting
            // or reordering entries means changing the handler too.
            ListTimeType.Add("-- Select Time Type --");
            ListTimeType.Add("IN Time");
            ListTimeType.Add("OUT Time");
            ListTimeType.Add("INOUT Time");
            ListTimeType.Add("Week Off");

            ArrayAdapter<String> adptr = new ArrayAdapter<String>(this.Activity,
            Android.Resource.Layout.SimpleSpinnerDropDownItem, ListTimeType);
            spinnerRegTimeType.Adapter = adptr;

            // Each position sets TimeTypeSelected and shows only the time rows that type needs:
            // in, out, both, or none for the placeholder and week off.
            spinnerRegTimeType.ItemSelected += (sender, e) =>
            {
                // Position 0 is the placeholder. Clearing the code here makes IsValid reject the
                // form.
                if (e.Position == 0)
                {
                    TimeTypeSelected = "";
                    lnrlytInTime.Visibility = ViewStates.Gone;
                    lnrlytOutTime.Visibility = ViewStates.Gone;
                }

                if (e.Position == 1)
                {
                    TimeTypeSelected = "INTIME";
                    lnrlytInTime.Visibility = ViewStates.Visible;
                    lnrlytOutTime.Visibility = ViewStates.Gone;


                }
                if (e.Position == 2)
                {
                    TimeTypeSelected = "OUTTIME";
                    lnrlytInTime.Visibility = ViewStates.Gone;
                    lnrlytOutTime.Visibility = ViewStates.Visible;
                }
                if (e.Position == 3)
                {
                    TimeTypeSelected = "INOUTTIME";
                    lnrlytInTime.Visibility = ViewStates.Visible;
                    lnrlytOutTime.Visibility = ViewStates.Visible;

                }
                if (e.Position == 4)
                {
                    TimeTypeSelected = "WEEKOFF";
                    lnrlytInTime.Visibility = ViewStates.Gone;
                    lnrlytOutTime.Visibility = ViewStates.Gone;
                }

            };

            // Opens a picker in "Timecard" mode. The callback stores the picked text in the field
            // and writes it on the button.
            btnRegularizeFromdate.Click += delegate
            {
                DatePickerFragment frag = DatePickerFragment.NewInstance(delegate (string date)
                {
                    Toast.MakeText(this.Activity, "Selected Date : " + date, ToastLength.Long).Show();
                    regularizeFromDate = date;
                    btnRegularizeFromdate.Text = "FROM Date : " +regularizeFromDate;
                });

                frag.Settitle = "Select Regularize From Date";
                frag.datepickertype = "Timecard";
                frag.Show(FragmentManager, DatePickerFragment.TAG);
            };

            btnRegularizeTodate.Click += delegate
            {
                DatePickerFragment frag = DatePickerFragment.NewInstance(delegate (string date)
                {
                    Toast.MakeText(this.Activity, "Selected Date : " + date, ToastLength.Long).Show();
                    regularizeToDate = date;
                    btnRegularizeTodate.Text = "To Date : " + regularizeToDate;
                });

                frag.Settitle = "Select Regularize To Date";
                frag.datepickertype = "Timecard";
                frag.Show(FragmentManager, DatePickerFragment.TAG);
            };

            // The chosen time is kept only as the button's text. IsValid and IUManualSanctionEntry
            // read it back from there.
            btnRegularizeInTime.Click += delegate
            {
                TimePickerFragment frag = TimePickerFragment.NewInstance(delegate (TimeSpan time)
                {
                    // TimeSpan format with an escaped colon: 9 hours 5 minutes shows "09:05". This
                    // also removes the "Select" text that IsValid checks for.
                    btnRegularizeInTime.Text = time.ToString("hh\\:mm");
                });
                // The "In" and "Out" suffixes give the two pickers distinct tags in the fragment
                // manager.
                frag.Show(FragmentManager, TimePickerFragment.TAG + "In");
            };

            btnRegularizeOutTime.Click += delegate
            {
                TimePickerFragment frag = TimePickerFragment.NewInstance(delegate (TimeSpan time)
                {
                    btnRegularizeOutTime.Text = time.ToString("hh\\:mm");
                });
                frag.Show(FragmentManager, TimePickerFragment.TAG + "Out");
            };

            // Validates, submits, then parses the reply. The progress dialog cannot be cancelled,
            // so it blocks further taps until the end.
            btnRegularize.Click += async delegate
            {
                ProgressDialog pr = new ProgressDialog(Activity);
                pr.SetMessage("Please wait...");
                pr.SetCancelable(false);
                pr.Show();

                if (IsValid())
                {
                    string Message;
                    string ProceedFlag;

                    // The reply is text split on '-': a flag, a message, and on success an
                    // optional mail target.
                    string sRetValue = await IUManualSanctionEntry();

                    // An empty reply shows no message.
                    if (sRetValue != "")
                    {
                        string MailTo = "";
                        ErrorMessage = "";

                        if (sRetValue.Contains("Successfully"))
                        {
                            // For example, "True-Saved Successfully-team" gives flag "True",
                            // message "Saved Successfully" and MailTo "team". A message that
                            // itself contains a dash is cut at that dash.
                            string[] data = sRetValue.Split('-');
                            ProceedFlag = data[0];
                            Message = data[1];

                            if (data.Count() > 2)
                            {
                                MailTo = data[2];
                            }

                            // Convert.ToBoolean accepts only "True" or "False" text, ignoring
                            // case.
                            if (Convert.ToBoolean(ProceedFlag))
                            {
                                if (sharedPref.UserType == "EMPLOYEE" || sharedPref.UserType == "HOD" || sharedPref.UserType == "RECOMMEND")
                                {
                                    // After a saved request, reloads the entries and opens the
                                    // list dialog. A null reload keeps the old list and opens no
                                    // dialog.
                                    List<objGetEmployeeReturn> entries = await GetRegEntry(Convert.ToInt32(sharedPref.empid));
                                    if (entries != null)
                                    {
                                        RegularizationEntryList = entries;
                                        DisplayRegularizedList();
                                    }
                                }

                                ErrorMessage = Message;
                                DisplayReturnMessage(ErrorMessage);

                                // The mail notice goes out after the message dialog is shown.
                                // MailTo is empty when the reply has only two parts.
                                await InformByMail(MailTo, ProceedFlag);
                            }
                            else if (!Convert.ToBoolean(ProceedFlag) && !string.IsNullOrEmpty(Message))
                            {
                                ErrorMessage = Message;
                                DisplayReturnMessage(ErrorMessage);
                            }
                            else if (!Convert.ToBoolean(ProceedFlag) && string.IsNullOrEmpty(Message))
                            {
                                ErrorMessage = "Some Error Has Occured";
                                DisplayReturnMessage(ErrorMessage);
                            }
                        }
                        else
                        {
                            // Replies without "Successfully" still take their message from the
                            // second part.
                            string[] data = sRetValue.Split('-');
                            ProceedFlag = data[0];
                            Message = data[1];

                            ErrorMessage = Message;
                            DisplayReturnMessage(ErrorMessage);
                        }
                    }
                }

                else
                {
                    DisplayReturnMessage(ErrorMessage);
                    pr.Dismiss();
                }

                pr.Dismiss();
            };

            // Opens the dialog with whatever list is held at the time of the tap.
            btnViewRegularizedDays.Click += delegate
            {
                DisplayRegularizedList();
            };

            //hide keyboard
            var v = this.Activity.CurrentFocus;
            // Hides the keyboard if some view in the activity has focus while the screen is being
            // built.
            if (v != null)
            {
                InputMethodManager inputManager = (InputMethodManager)Activity.GetSystemService(Android.Content.Context.InputMethodService);
                inputManager.HideSoftInputFromWindow(v.WindowToken, HideSoftInputFlags.None);
            }
            return _view;
        }

        /// <summary>
        /// Checks the form in a fixed order and stops at the first failure, putting its text in
        /// ErrorMessage. The order is: both dates set, neither in the future, from not after to, a
        /// time type chosen, the times that type needs, then a reason. Returns true only when every
        /// check passes.
        /// </summary>
        bool IsValid()
        {
            bool ProceedFlag = true;
            ErrorMessage = "";

            if (string.IsNullOrEmpty(regularizeFromDate))
            {
                ErrorMessage = "Please Select From Date";
                ProceedFlag = false;
                return ProceedFlag;
            }

            if (string.IsNullOrEmpty(regularizeToDate))
            {
                ErrorMessage = "Please Select To Date";
                ProceedFlag = false;
                return ProceedFlag;
            }

            // Comparisons use DateTime.Now; a picked date of today parses to midnight, which is
            // earlier, so it passes.
            DateTime currDate = DateTime.Now;
            if (DateTime.Parse(regularizeFromDate) > currDate)
            {
                ErrorMessage = "Cannot set future date in From Date";
                ProceedFlag = false;
                return ProceedFlag;
            }

            if (DateTime.Parse(regularizeToDate) > currDate)
            {
                ErrorMessage = "Cannot set future date in To Date";
                ProceedFlag = false;
                return ProceedFlag;
            }

            // Equal dates pass, so a single-day request uses the same date for both.
            if (DateTime.Parse(regularizeFromDate) > DateTime.Parse(regularizeToDate))
            {
                ErrorMessage = "Cannot set From Date greater than To Date";
                ProceedFlag = false;
                return ProceedFlag;
            }

            if (string.IsNullOrEmpty(TimeTypeSelected))
            {
                ErrorMessage = "Please Select Intime/Outtime";
                ProceedFlag = false;
                return ProceedFlag;
            }

            // A time counts as unpicked while its button text still contains "Select". Week off
            // needs no time at all.
            if (TimeTypeSelected == "INOUTTIME")
            {
                if (btnRegularizeInTime.Text.Contains("Select"))
                {
                    ErrorMessage = "Please Select InTime";
                    ProceedFlag = false;
                    return ProceedFlag;
                }

                if (btnRegularizeOutTime.Text.Contains("Select"))
                {
                    ErrorMessage = "Please Select OutTime";
                    ProceedFlag = false;
                    return ProceedFlag;
                }
            }

            if (TimeTypeSelected == "INTIME")
            {
                if (btnRegularizeInTime.Text.Contains("Select"))
                {
                    ErrorMessage = "Please Select InTime";
                    ProceedFlag = false;
                    return ProceedFlag;
                }
            }

            if (TimeTypeSelected == "OUTTIME")
            {
                if (btnRegularizeOutTime.Text.Contains("Select"))
                {
                    ErrorMessage = "Please Select OutTime";
                    ProceedFlag = false;
                    return ProceedFlag;
                }
            }

            // Only a null or empty reason is rejected.
            if (string.IsNullOrEmpty(EditTextRegReason.Text))
            {
                ErrorMessage = "Please Enter Reason";
                ProceedFlag = false;
                return ProceedFlag;
            }
            return ProceedFlag;
        }

        /// <summary>
        /// Builds the request from the fields and sends it through AppComLogic, returning the
        /// service's reply text unchanged.
        /// </summary>
        public async Task<string> IUManualSanctionEntry()
        {
            // Stays 0 for user types outside the three listed, so "0" is sent.
            int empid = 0;
            if (sharedPref.UserType == "EMPLOYEE" || sharedPref.UserType == "HOD" || sharedPref.UserType == "RECOMMEND")
            {
                empid = Convert.ToInt32(sharedPref.empid);
            }

            string date = regularizeFromDate;
            string todate = regularizeToDate;
            string timetype = "";
            string intime = "";
            string outtime = "";
            // Equals the to-date for every time type; the week-off branch assigns the same value.
            string weeekoffToDate = regularizeToDate;


            if (TimeTypeSelected == "INOUTTIME")
            {
                timetype = "INOUTTIME";

                intime = btnRegularizeInTime.Text;
                outtime = btnRegularizeOutTime.Text;

            }
            if (TimeTypeSelected == "INTIME")
            {
                timetype = "INTIME";

                intime = btnRegularizeInTime.Text;
                // The unused side is sent as null. If no type matched, both stay empty strings.
                outtime = null;
            }

            if (TimeTypeSelected == "OUTTIME")
            {
                timetype = "OUTTIME";

                intime = null;
                outtime = btnRegularizeOutTime.Text;
            }

            if (TimeTypeSelected == "WEEKOFF")
            {
                timetype = "WEEKOFF";

                intime = null;
                outtime = null;
                weeekoffToDate = regularizeToDate;

            }
            string reason = EditTextRegReason.Text;

            // Argument order: employee id, from date, to date, week-off to date, type, reason, in
            // time, out time, user id.
            return await apl.Reg_IUManualSanctionEntry(empid.ToString(), date, todate, weeekoffToDate, timetype, reason, intime, outtime, sharedPref.UserId);
        }

        /// <summary>
        /// Shows the ErrorMessage field, which every caller also passes in. The OK button only
        /// closes the dialog.
        /// </summary>
        private void DisplayReturnMessage(string errorMessage)
        {
            var alert = new Android.App.AlertDialog.Builder(this.Activity);
            alert.SetTitle("Message");
            alert.SetMessage(ErrorMessage);

            alert.SetPositiveButton("OK", (senderAlert, _args) =>
            {

            });
            alert.Show();
        }

        /// <summary>
        /// Fetches earlier entries for the id and stores them as JSON in shared preferences before
        /// returning them. A null result is stored as "null".
        /// </summary>
        private async Task<List<objGetEmployeeReturn>> GetRegEntry(int empid)
        {
            List<objGetEmployeeReturn> sRetValue = await apl.Reg_GetManualSanctionEntry(empid.ToString());
            sharedPref.serializedEmpRegularizedManualEntryList = Newtonsoft.Json.JsonConvert.SerializeObject(sRetValue);
            return sRetValue;
        }

        /// <summary>
        /// Forwards the mail target, the reply's flag text and the stored employee id to the
        /// service, and returns its reply.
        /// </summary>
        private async Task<string> InformByMail(string mailTo, string proceedFlag)
        {
            return await apl.Reg_InformByMail(mailTo, proceedFlag,sharedPref.empid);
        }
        /// <summary>
        /// Opens the leave-utilities dialog in "ShowRegularizedList" mode with the current list.
        /// Its callback does nothing.
        /// </summary>
        private void DisplayRegularizedList()
        {
            DialogFragmentLeaveUtilities fd = DialogFragmentLeaveUtilities.NewInstance(delegate (string data)
            {
            });
            fd.dialogType = "ShowRegularizedList";
            fd._regularizationEntryList = RegularizationEntryList;
            fd.Show(FragmentManager, "ShowRegularizedList");
        }
    }
}
