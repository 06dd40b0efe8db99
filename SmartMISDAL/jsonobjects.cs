/*
 * Plain, string-only shapes that Json.NET fills from the web API's JSON replies in
 * AppComLogic.Call, one class per kind of reply. A property is set only when the reply carries a
 * key of the same name, matched case-insensitively by Json.NET. Any property a given endpoint does
 * not send stays null. Nothing is parsed here: dates, counts, flags and coordinates all arrive and
 * stay as text.
 */
namespace SmartMISDAL.jsonobjects
{
    /// <summary>
    /// One row the web API returns for employees, leaves, regularizations and the dashboard;
    /// each call fills the fields it concerns.
    /// </summary>
    public class objGetEmployeeReturn
    {
        /// <summary>
        /// Dashboard_WidgetData returns one of these, while the employee, leave and regularization
        /// lists return arrays of it. A caller should read only the fields its endpoint fills and
        /// expect null for the rest.
        /// </summary>
        public string empid { get; set; }
        public string empdisplay { get; set; }
        public string Empcode { get; set; }
        public string Name { get; set; }
        public string UnitName { get; set; }
        public string LeaveEntryId { get; set; }
        public string LeaveCode { get; set; }
        public string Appdate { get; set; }
        public string FromDate { get; set; }
        public string ToDate { get; set; }
        public string Days { get; set; }
        public string Reason { get; set; }
        public string Status { get; set; }
        public string CancelRequest { get; set; }
        public string ActionDate_Rec { get; set; }
        public string ActionDate_HOD { get; set; }
        public string RecordId { get; set; }
        public string OprType { get; set; }
        public string Intime { get; set; }
        public string Outtime { get; set; }
        public string WeekOffDate { get; set; }
        public string CreatedDate { get; set; }
        public string CoDate { get; set; }
        public string AvailDays { get; set; }
        public string Opening { get; set; }
        public string Consumption { get; set; }
        public string Encash { get; set; }
        public string Closing { get; set; }
        /// <summary>
        /// The Info pairs are a count and a description, both as text, so a count has to be parsed
        /// before any arithmetic.
        /// </summary>
        public string InfoHLCount { get; set; }
        public string InfoHLDescription { get; set; }
        public string InfoTCCount { get; set; }
        public string InfoTCDescription { get; set; }
        public string InfoPLCount { get; set; }
        public string InfoPLDescription { get; set; }
        public string InfoRegCount { get; set; }
        public string InfoRegDescription { get; set; }
    }

    /// <summary>
    /// One employee's month: a value per day in _01.._31.
    /// </summary>
    public class objConsolidatedLeaveView
    {
        /// <summary>
        /// Both the consolidated leave view and the consolidated regularization view use this type.
        /// A C# name cannot start with a digit, so the day columns are named _01 to _31, and the
        /// JSON keys must be spelt the same for Json.NET to fill them. A day key absent from a row
        /// leaves that property null.
        /// </summary>
        public string CODE { get; set; }
        public string EMPCODE { get; set; }
        public string NAME { get; set; }
        public string TYPE { get; set; }
        public string _01 { get; set; }
        public string _02 { get; set; }
        public string _03 { get; set; }
        public string _04 { get; set; }
        public string _05 { get; set; }
        public string _06 { get; set; }
        public string _07 { get; set; }
        public string _08 { get; set; }
        public string _09 { get; set; }
        public string _10 { get; set; }
        public string _11 { get; set; }
        public string _12 { get; set; }
        public string _13 { get; set; }
        public string _14 { get; set; }
        public string _15 { get; set; }
        public string _16 { get; set; }
        public string _17 { get; set; }
        public string _18 { get; set; }
        public string _19 { get; set; }
        public string _20 { get; set; }
        public string _21 { get; set; }
        public string _22 { get; set; }
        public string _23 { get; set; }
        public string _24 { get; set; }
        public string _25 { get; set; }
        public string _26 { get; set; }
        public string _27 { get; set; }
        public string _28 { get; set; }
        public string _29 { get; set; }
        public string _30 { get; set; }
        public string _31 { get; set; }
    }

    /// <summary>
    /// One day of a time card.
    /// </summary>
    public class objGetTimeCardreturn
    {
        public string Date { get; set; }
        public string Shiftcode { get; set; }
        public string Intime { get; set; }
        public string Outtime { get; set; }
        public string Late { get; set; }
        public string Early { get; set; }
        public string WorkHrs { get; set; }
        public string Status { get; set; }
    }

    /// <summary>
    /// The AutoFence settings ("True"/"False").
    /// </summary>
    public class objParamsReturn
    {
        /// <summary>
        /// The three flags come as the strings "True"/"False" and are not converted here.
        /// SharedPreferenceHelperClass.SetFParams takes booleans, so they must be converted before
        /// storing.
        /// </summary>
        public string AutoFence { get; set; }
        public string FenceCheckIn { get; set; }
        public string RegularCheckIn { get; set; }
    }

    /// <summary>
    /// One geofence site.
    /// </summary>
    public class objGeoParamsReturn
    {
        public string Name { get; set; }
        /// <summary>
        /// Latitude and longitude are text, so anything needing coordinates has to parse them to
        /// numbers first.
        /// </summary>
        public string Lat { get; set; }
        public string Lng { get; set; }
    }
}
