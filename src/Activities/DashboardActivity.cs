/*
 * Hosts every signed-in screen in one content container. On first creation it shows the shared
 * dashboard fragment and starts the AutoFence service, and each options-menu choice then swaps the
 * fragment in the container. The menu is built from the stored UserType, and a selection is
 * matched by the item's title text, so the titles added and the cases handled must stay identical.
 * Applied leaves are fetched from the web API and shown in a dialog rather than in the container.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using SmartAndroidSln.AppBAL;
using SmartAndroidSln.Fragments;
using SmartAndroidSln.Fragments.Units;

namespace SmartAndroidSln.Activities
{
    /// <summary>
    /// The signed-in start: shows the dashboard, and its menu opens the other screens.
    /// </summary>
    [Activity(Label = "SmartMIS")]
    public class DashboardActivity : Activity
    {
        SharedPreferenceHelperClass sharedPref = new SharedPreferenceHelperClass();
        AppComLogic apl = new AppComLogic();
        /// <summary>
        /// Kept as a field so the "Employee Time Card" choice can show this same instance again and
        /// then ask it to load the employee list.
        /// </summary>
        FragmentDashboard dashboard = new FragmentDashboard();

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.activity_dashboard);
            // After a rotation the fragment shown before comes back by itself.
            if (savedInstanceState == null) ShowFragment(dashboard);
            // This runs on every creation, including after a rotation. Android delivers the intent
            // to an already-running service rather than starting a second one.
            StartService(new Intent(this, typeof(AutoFence)));
        }

        internal void ShowFragment(Fragment fragment)
        {
            FragmentManager.BeginTransaction().Replace(Resource.Id.dashboard_content, fragment).Commit();
        }

        bool IsHOD => sharedPref.UserType == "HOD";

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            menu.Add("Time Card");
            menu.Add("Regularization");
            menu.Add("Applied Leaves");
            // The employee time card and approval entries appear only for HOD and RECOMMEND users.
            // Any other type, including "" when nothing is stored, sees just the first three
            // entries.
            if (IsHOD || sharedPref.UserType == "RECOMMEND")
            {
                menu.Add("Employee Time Card");
                menu.Add("Leave Approval");
                menu.Add("Regularization Approval");
            }
            return true;
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.TitleFormatted.ToString())
            {
                case "Time Card":
                    // The flag lives in SharedPreferences, so it keeps whatever an earlier screen
                    // set until it is cleared here.
                    sharedPref.IsSubEmpForTimeCardEnabled = false;
                    ShowFragment(new FragmentTimecard());
                    break;
                case "Employee Time Card":
                    ShowFragment(dashboard);
                    dashboard.GetEmployeesList();
                    break;
                case "Regularization":
                    ShowFragment(new FragmentRegApply());
                    break;
                case "Applied Leaves":
                    ShowAppliedLeaves();
                    break;
                case "Leave Approval":
                    // The one menu entry opens the HOD screen for HOD users and the recommender
                    // screen otherwise. Given how the menu is built, otherwise can only mean
                    // RECOMMEND.
                    ShowFragment(IsHOD ? new FragmentHodLeaveApproval() : new FragmentRecommendLeaveApproval());
                    break;
                case "Regularization Approval":
                    ShowFragment(IsHOD ? new FragmentHODRegApproval() : new FragmentRecommendRegApproval());
                    break;
            }
            return true;
        }

        async void ShowAppliedLeaves()
        {
            // GetLeaveEntry returns null on any failure, and then nothing is shown; an empty list
            // still opens the dialog.
            var leaves = await apl.GetLeaveEntry(sharedPref.empid, sharedPref.Fyear);
            if (leaves != null)
            {
                DialogFragmentLeaveUtilities dialog = DialogFragmentLeaveUtilities.NewInstance(delegate (string data) { });
                dialog.dialogType = "ShowAppliedLeaves";
                dialog._empAppliedLeaveList = leaves;
                dialog.Show(FragmentManager, "ShowAppliedLeaves");
            }
        }
    }
}
