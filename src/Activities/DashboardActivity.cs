using Android.App;
using Android.OS;
using SmartAndroidSln.Fragments;

namespace SmartAndroidSln.Activities
{
    /// <summary>
    /// The signed-in start: shows the dashboard.
    /// </summary>
    [Activity(Label = "SmartMIS")]
    public class DashboardActivity : Activity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.activity_dashboard);
            FragmentManager.BeginTransaction().Replace(Resource.Id.dashboard_content, new FragmentDashboard()).Commit();
        }
    }
}
