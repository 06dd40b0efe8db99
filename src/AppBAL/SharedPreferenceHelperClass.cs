/*
 * Wraps one private SharedPreferences file in typed properties and setters, so every instance
 * created anywhere in the app reads and writes the same stored values. Each setter commits
 * immediately. The grouped setters write related keys in a single commit so those keys change
 * together. Strings default to "" and booleans to false when a key was never written or after
 * clearPreferences.
 */
using Android.App;
using Android.Content;

namespace SmartAndroidSln.AppBAL
{
    /// <summary>
    /// The signed-in session and the screens' shared state, kept in the app's SharedPreferences.
    /// A string never set reads as "".
    /// </summary>
    public class SharedPreferenceHelperClass
    {
        /// <summary>
        /// Uses the application context, so an instance can be created as a field initializer
        /// before any activity exists. Android returns the same preferences object for the same
        /// file name.
        /// </summary>
        ISharedPreferences prefs = Application.Context.GetSharedPreferences("SmartMISPreferences", FileCreationMode.Private);

        string Get(string key) => prefs.GetString(key, "");
        /// <summary>
        /// Commit writes synchronously, and each property set is its own commit. Setting several
        /// properties one by one is therefore several disk writes and not atomic.
        /// </summary>
        void Set(string key, string value) => prefs.Edit().PutString(key, value).Commit();
        bool GetBool(string key) => prefs.GetBoolean(key, false);
        void SetBool(string key, bool value) => prefs.Edit().PutBoolean(key, value).Commit();

        public string LoginId { get => Get("LoginId"); set => Set("LoginId", value); }
        public string Password { get => Get("Password"); set => Set("Password", value); }
        public string empid { get => Get("empid"); set => Set("empid", value); }
        public string UserType { get => Get("UserType"); set => Set("UserType", value); }
        public string UserId { get => Get("UserId"); set => Set("UserId", value); }
        public string HREmailId { get => Get("HREmailId"); set => Set("HREmailId", value); }
        public string Fyear { get => Get("Fyear"); set => Set("Fyear", value); }
        public string TranType { get => Get("TranType"); set => Set("TranType", value); }
        public string ModuleName { get => Get("ModuleName"); set => Set("ModuleName", value); }
        public string gvRefresh { get => Get("gvRefresh"); set => Set("gvRefresh", value); }
        public string serializedEmpRegularizedManualEntryList { get => Get("serializedEmpRegularizedManualEntryList"); set => Set("serializedEmpRegularizedManualEntryList", value); }
        /// <summary>
        /// Read here, but written only through setSelectedCompOffListFromFragment, which stores
        /// under the same key.
        /// </summary>
        public string serializedSelectedCompoffDate => Get("serializedSelectedCompoffDate");
        public void setSelectedCompOffListFromFragment(string serializedList) => Set("serializedSelectedCompoffDate", serializedList);
        public void setjsonEmpLeaveEntryList(string serializedList) => Set("jsonEmpLeaveEntryList", serializedList);

        public bool IsAutoFence => GetBool("IsAutoFence");
        public bool IsFenceCheckIn => GetBool("IsFenceCheckIn");
        public void SetFParams(bool isAutoFence, bool isFenceCheckIn, bool isRegularCheckIn)
        {
            prefs.Edit().PutBoolean("IsAutoFence", isAutoFence).PutBoolean("IsFenceCheckIn", isFenceCheckIn).PutBoolean("IsRegularCheckIn", isRegularCheckIn).Commit();
        }

        public bool IsSubEmpForTimeCardEnabled { get => GetBool("IsSubEmpForTimeCardEnabled"); set => SetBool("IsSubEmpForTimeCardEnabled", value); }
        public string Subempid { get => Get("Subempid"); set => Set("Subempid", value); }
        public string SubEmpNameForDisplay { get => Get("SubEmpNameForDisplay"); set => Set("SubEmpNameForDisplay", value); }

        public bool IsDateTimeSetByForEmp => GetBool("IsDateTimeSetByForEmp");
        public string FromDate => Get("FromDate");
        public string ToDate => Get("ToDate");
        /// <summary>
        /// Writes both dates and the flag in one commit, so a reader never sees new dates with an
        /// old flag.
        /// </summary>
        public void SetDateTimeForTimecard(string fromDate, string toDate, bool isSet)
        {
            prefs.Edit().PutString("FromDate", fromDate).PutString("ToDate", toDate).PutBoolean("IsDateTimeSetByForEmp", isSet).Commit();
        }

        /// <summary>Signs the user out: everything stored is removed.</summary>
        public void clearPreferences() => prefs.Edit().Clear().Commit();
    }
}
