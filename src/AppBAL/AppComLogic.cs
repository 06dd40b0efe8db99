/*
 * Wraps each web API endpoint in a typed async method. Each method posts its arguments as a JSON
 * object through SmartMISAPIClient.PostAsync and turns the JSON reply into the matching
 * jsonobjects type. Every call except ValidateLogin goes through Call, which logs any failure and
 * returns null, so callers must check for null rather than catch. ValidateLogin lets failures
 * propagate. On success it stores the session values that screens later read back from
 * SharedPreferenceHelperClass and pass into these methods.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SmartAndroidSln.SmartMISAPI;
using SmartMISDAL;
using SmartMISDAL.jsonobjects;

namespace SmartAndroidSln.AppBAL
{
    /// <summary>
    /// The app's calls to its web API. Each posts its arguments to the endpoint of the same name and
    /// reads the JSON reply; a call that fails returns null (ValidateLogin throws).
    /// </summary>
    public class AppComLogic
    {
        /// <summary>
        /// DateTime arguments are sent as text: a four-digit year, a two-digit month and a
        /// two-digit day joined by dashes, with the time of day dropped.
        /// </summary>
        const string DateFormat = "yyyy-MM-dd";
        SharedPreferenceHelperClass sharedPref = new SharedPreferenceHelperClass();

        /// <summary>
        /// Any exception is logged under the endpoint name and turned into null: a network error, a
        /// non-success status from PostAsync, or a reply that is not valid JSON for T. For string
        /// results the reply must be a JSON string, quotes included, because it is deserialized
        /// like any other type.
        /// </summary>
        async Task<T> Call<T>(string method, object args) where T : class
        {
            try
            {
                return JsonConvert.DeserializeObject<T>(await SmartMISAPIClient.PostAsync(method, args));
            }
            catch (Exception ex)
            {
                Android.Util.Log.Debug("AppComLogic", method + ": " + ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Returns the server's reply text; a reply containing "true" carries the session, which is
        /// stored with the credentials.
        /// </summary>
        public async Task<string> ValidateLogin(UserManagement um)
        {
            // This call is not wrapped in Call, so network errors and non-success statuses reach
            // the caller as exceptions.
            string reply = await SmartMISAPIClient.PostAsync("ValidateLogin", um);
            // Success is a plain substring test on the raw reply, so a reply containing "true"
            // anywhere counts. Such a reply must then parse as a JSON object, or JObject.Parse
            // throws.
            if (reply.Contains("true"))
            {
                JObject session = JObject.Parse(reply);
                // Credentials are stored only after the server accepts them. A session key missing
                // from the reply casts to a null string, which Android's putString treats as a
                // removal, so it later reads back as "".
                sharedPref.LoginId = um.LoginId;
                sharedPref.Password = um.PWord;
                sharedPref.empid = (string)session["empid"];
                sharedPref.UserType = (string)session["UserType"];
                sharedPref.UserId = (string)session["UserId"];
                sharedPref.HREmailId = (string)session["HREmailId"];
                sharedPref.Fyear = (string)session["Fyear"];
            }
            return reply;
        }

        /// <summary>
        /// An empty anonymous object posts {} as the body.
        /// </summary>
        public Task<List<objParamsReturn>> GetParams() => Call<List<objParamsReturn>>("GetParams", new { });

        public Task<List<objGeoParamsReturn>> GetGeoParams() => Call<List<objGeoParamsReturn>>("GetGeoParams", new { });

        public Task<objGetEmployeeReturn> Dashboard_WidgetData(string empid, string UserType) =>
            Call<objGetEmployeeReturn>("Dashboard_WidgetData", new { empid, UserType });

        /// <summary>
        /// The anonymous object's property names become the JSON keys, so renaming a parameter here
        /// changes what the server receives. The dates are formatted with DateFormat before
        /// sending.
        /// </summary>
        public Task<List<objGetEmployeeReturn>> GetEmployeesList(string empid, string UserType, string UserId, DateTime FromDate, DateTime ToDate) =>
            Call<List<objGetEmployeeReturn>>("GetEmployeesList", new { empid, UserType, UserId, FromDate = FromDate.ToString(DateFormat), ToDate = ToDate.ToString(DateFormat) });

        public Task<List<objGetTimeCardreturn>> GetTimecard(string empid, string UserType, DateTime FromDate, DateTime ToDate) =>
            Call<List<objGetTimeCardreturn>>("GetTimecard", new { empid, UserType, FromDate = FromDate.ToString(DateFormat), ToDate = ToDate.ToString(DateFormat) });

        public Task<List<objGetEmployeeReturn>> GetLeaveEntry(string empid, string Fyear) =>
            Call<List<objGetEmployeeReturn>>("GetLeaveEntry", new { empid, Fyear });

        public Task<string> CancelLeaveRequest(string LeaveEntryId, string UserId, string Status, string LeaveCode, string HREmailId) =>
            Call<string>("CancelLeaveRequest", new { LeaveEntryId, UserId, Status, LeaveCode, HREmailId });

        public Task<List<objGetEmployeeReturn>> GetLeaveHOD(string empid) =>
            Call<List<objGetEmployeeReturn>>("GetLeaveHOD", new { empid });

        public Task<string> HODApproveRejectLeave(string LeaveEntryId, string empid, string Reason, string Action) =>
            Call<string>("HODApproveRejectLeave", new { LeaveEntryId, empid, Reason, Action });

        public Task<List<objGetEmployeeReturn>> GetRA1PendingLeaveApproval(string empid) =>
            Call<List<objGetEmployeeReturn>>("GetRA1PendingLeaveApproval", new { empid });

        public Task<string> LeaveApproval_Approvereject(string LeaveEntryId, string empid, string Action, string UserId, string Reason) =>
            Call<string>("LeaveApproval_Approvereject", new { LeaveEntryId, empid, Action, UserId, Reason });

        public Task<List<objConsolidatedLeaveView>> GetEmpUnderHOD_Recommend_ConsolidatedLeaveView(string empid, string Month) =>
            Call<List<objConsolidatedLeaveView>>("GetEmpUnderHOD_Recommend_ConsolidatedLeaveView", new { empid, Month });

        public Task<List<objConsolidatedLeaveView>> GetEmpUnderHOD_ConsolidatedRegularizationView(string empid, string Month) =>
            Call<List<objConsolidatedLeaveView>>("GetEmpUnderHOD_ConsolidatedRegularizationView", new { empid, Month });

        /// <summary>
        /// Dates and times here are strings the caller has already formatted, unlike GetTimecard
        /// and GetEmployeesList, which format DateTime values themselves.
        /// </summary>
        public Task<string> Reg_IUManualSanctionEntry(string empid, string FromDate, string ToDate, string WeekOffDate, string OprType, string Reason, string Intime, string Outtime, string UserId) =>
            Call<string>("Reg_IUManualSanctionEntry", new { empid, FromDate, ToDate, WeekOffDate, OprType, Reason, Intime, Outtime, UserId });

        public Task<List<objGetEmployeeReturn>> Reg_GetManualSanctionEntry(string empid) =>
            Call<List<objGetEmployeeReturn>>("Reg_GetManualSanctionEntry", new { empid });

        public Task<string> Reg_InformByMail(string MailTo, string ProceedFlag, string empid) =>
            Call<string>("Reg_InformByMail", new { MailTo, ProceedFlag, empid });

        public Task<string> RegularizeCancelSanctionRequest(string RecordId) =>
            Call<string>("RegularizeCancelSanctionRequest", new { RecordId });

        public Task<List<objGetEmployeeReturn>> GetPendingRecREGApproval(string empid) =>
            Call<List<objGetEmployeeReturn>>("GetPendingRecREGApproval", new { empid });

        public Task<string> RegApprovalREC_ApproveReject(string RecordId, string empid, string Action, string UserId, string Reason) =>
            Call<string>("RegApprovalREC_ApproveReject", new { RecordId, empid, Action, UserId, Reason });

        public Task<List<objGetEmployeeReturn>> Reg_GetHodRegApprovalList(string empid) =>
            Call<List<objGetEmployeeReturn>>("Reg_GetHodRegApprovalList", new { empid });

        public Task<string> Reg_HODApproveRejectRegularization(string RecordId, string empid, string UserId, string Action, string Reason) =>
            Call<string>("Reg_HODApproveRejectRegularization", new { RecordId, empid, UserId, Action, Reason });
    }
}
