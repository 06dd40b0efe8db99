// Stands in for the app's web API (the server the app talks to): the in-memory data behind it,
// loaded from seed.json, whose dates are all relative to today.
using System.Globalization;
using System.Text.Json;
using SmartMISDAL.jsonobjects;

namespace SmartMISApiStub
{
    public class Employee
    {
        public string empid { get; set; }
        public string Empcode { get; set; }
        public string Name { get; set; }
        public string UserType { get; set; }
        public string LoginId { get; set; }
        public string Password { get; set; }
        public string UserId { get; set; }
        public string Email { get; set; }
        public string UnitName { get; set; }
        public string RecommenderId { get; set; }
        public string HodId { get; set; }
        public string ShiftCode { get; set; }
    }

    public class LeaveEntry
    {
        public string LeaveEntryId { get; set; }
        public string empid { get; set; }
        public string LeaveCode { get; set; }
        public DateTime Appdate { get; set; }
        public DateTime FromDate { get; set; }
        public DateTime ToDate { get; set; }
        public string Days { get; set; }
        public string Reason { get; set; }
        public string Status { get; set; }
        public string CancelRequest { get; set; } = "False";
        public DateTime? ActionDate_Rec { get; set; }
        public DateTime? ActionDate_HOD { get; set; }
        public string ActionReason { get; set; }
    }

    public class Regularization
    {
        public string RecordId { get; set; }
        public string empid { get; set; }
        public DateTime FromDate { get; set; }
        public DateTime ToDate { get; set; }
        public DateTime? WeekOffDate { get; set; }
        public string OprType { get; set; }
        public string Intime { get; set; }
        public string Outtime { get; set; }
        public string Reason { get; set; }
        public string Status { get; set; }
        public DateTime CreatedDate { get; set; }
        public string CreatedBy { get; set; }
        public string ActionReason { get; set; }
    }

    public class Punch
    {
        public string empid { get; set; }
        public DateTime Date { get; set; }
        public string In { get; set; }
        public string Out { get; set; }
    }

    public class Holiday
    {
        public string Name { get; set; }
        public DateTime Date { get; set; }
    }

    public class Shift
    {
        public string Code { get; set; }
        public string Start { get; set; }
        public string End { get; set; }
        public string WeeklyOff { get; set; }
    }

    public class Mail
    {
        public string To { get; set; }
        public string empid { get; set; }
        public string Text { get; set; }
        public DateTime Sent { get; set; }
    }

    public class ApiStore
    {
        public string HREmailId { get; set; }
        public List<Employee> Employees { get; set; } = new();
        public List<LeaveEntry> Leaves { get; set; } = new();
        public List<Regularization> Regularizations { get; set; } = new();
        public List<Punch> Punches { get; set; } = new();
        public List<Holiday> Holidays { get; set; } = new();
        public List<Shift> Shifts { get; set; } = new();
        public List<objGeoParamsReturn> Sites { get; set; } = new();
        public List<objParamsReturn> Params { get; set; } = new();
        public List<Mail> Outbox { get; set; } = new();

        public DateTime Today => DateTime.Today;

        public Employee Emp(string empid) => Employees.FirstOrDefault(e => e.empid == empid);

        public Shift ShiftOf(Employee e) => Shifts.FirstOrDefault(s => s.Code == e.ShiftCode) ?? Shifts.FirstOrDefault();

        public bool IsHoliday(DateTime d) => Holidays.Any(h => h.Date == d.Date);

        public bool IsWeeklyOff(Employee e, DateTime d) => ShiftOf(e)?.WeeklyOff == d.DayOfWeek.ToString();

        public static ApiStore LoadDefault()
        {
            string dir = Path.GetDirectoryName(typeof(ApiStore).Assembly.Location);
            string path = Path.Combine(string.IsNullOrEmpty(dir) ? AppContext.BaseDirectory : dir, "seed.json");
            return Load(path);
        }

        public static ApiStore Load(string path)
        {
            var seed = JsonSerializer.Deserialize<Seed>(File.ReadAllText(path), new JsonSerializerOptions { ReadCommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true });
            var today = DateTime.Today;
            var s = new ApiStore
            {
                HREmailId = seed.HREmailId,
                Employees = seed.Employees,
                Shifts = seed.Shifts,
                Sites = seed.Sites,
                Params = seed.Params,
            };
            foreach (var h in seed.Holidays)
                s.Holidays.Add(new Holiday { Name = h.Name, Date = s.Resolve(h.Date, today) });

            foreach (var l in seed.Leaves)
            {
                var from = s.Resolve(l.From, today);
                var to = s.Resolve(l.To, today);
                if (to < from) to = from;
                var applied = s.Resolve(l.Applied, today);
                if (applied > from) applied = from;
                var acted = applied.AddDays(1) > today ? today : applied.AddDays(1);
                bool hasRec = !string.IsNullOrEmpty(s.Emp(l.empid)?.RecommenderId);
                s.Leaves.Add(new LeaveEntry
                {
                    LeaveEntryId = l.LeaveEntryId, empid = l.empid, LeaveCode = l.LeaveCode, Appdate = applied,
                    FromDate = from, ToDate = to, Days = ((to - from).Days + 1).ToString(CultureInfo.InvariantCulture),
                    Reason = l.Reason, Status = l.Status, CancelRequest = l.CancelRequest ?? "False",
                    ActionDate_Rec = hasRec && l.Status != "Pending" ? acted : null,
                    ActionDate_HOD = l.Status == "Sanctioned" || (l.Status == "Rejected" && !hasRec) ? acted : null,
                });
            }

            foreach (var r in seed.Regularizations)
            {
                var from = s.Resolve(r.From, today);
                var to = s.Resolve(r.To ?? r.From, today);
                if (to < from) to = from;
                s.Regularizations.Add(new Regularization
                {
                    RecordId = r.RecordId, empid = r.empid, FromDate = from, ToDate = to,
                    WeekOffDate = r.WeekOffDate == null ? null : s.Resolve(r.WeekOffDate, today),
                    OprType = r.OprType, Intime = r.Intime ?? "", Outtime = r.Outtime ?? "", Reason = r.Reason,
                    Status = r.Status, CreatedDate = to, CreatedBy = s.Emp(r.empid)?.UserId,
                });
            }

            // Punches: every working day from FromDayOffset to yesterday, except days on a
            // non-rejected leave; then the exceptions (late, early, missing punches).
            var p = seed.PunchPlan;
            foreach (var id in p.Employees)
            {
                var e = s.Emp(id);
                for (var d = today.AddDays(p.FromDayOffset); d < today; d = d.AddDays(1))
                {
                    if (s.IsWeeklyOff(e, d) || s.IsHoliday(d)) continue;
                    if (s.Leaves.Any(l => l.empid == id && l.Status != "Rejected" && l.FromDate <= d && d <= l.ToDate)) continue;
                    s.Punches.Add(new Punch { empid = id, Date = d, In = p.In, Out = p.Out });
                }
            }
            foreach (var x in p.Exceptions)
            {
                var d = s.Resolve(x.Date, today);
                s.Punches.RemoveAll(q => q.empid == x.empid && q.Date == d);
                if (!string.IsNullOrEmpty(x.In) || !string.IsNullOrEmpty(x.Out))
                    s.Punches.Add(new Punch { empid = x.empid, Date = d, In = x.In ?? "", Out = x.Out ?? "" });
            }
            return s;
        }

        // A seed date: dayOffset (today + n), monthDay (that day of this month, no later than today),
        // workDayBack (the n-th working day before today) or sundayBack (the n-th Sunday before today).
        DateTime Resolve(DateSpec spec, DateTime today)
        {
            if (spec == null) return today;
            if (spec.monthDay != null)
            {
                int day = Math.Min(spec.monthDay.Value, DateTime.DaysInMonth(today.Year, today.Month));
                var d = new DateTime(today.Year, today.Month, Math.Max(day, 1));
                return d > today ? today : d;
            }
            if (spec.workDayBack != null)
            {
                var d = today;
                for (int n = 0; n < spec.workDayBack.Value;)
                {
                    d = d.AddDays(-1);
                    if (d.DayOfWeek != DayOfWeek.Sunday && !IsHoliday(d)) n++;
                }
                return d;
            }
            if (spec.sundayBack != null)
            {
                var d = today;
                for (int n = 0; n < spec.sundayBack.Value;)
                {
                    d = d.AddDays(-1);
                    if (d.DayOfWeek == DayOfWeek.Sunday) n++;
                }
                return d;
            }
            return today.AddDays(spec.dayOffset ?? 0);
        }

        class DateSpec
        {
            public int? dayOffset { get; set; }
            public int? monthDay { get; set; }
            public int? workDayBack { get; set; }
            public int? sundayBack { get; set; }
        }

        class Seed
        {
            public string HREmailId { get; set; }
            public List<objParamsReturn> Params { get; set; } = new();
            public List<objGeoParamsReturn> Sites { get; set; } = new();
            public List<Shift> Shifts { get; set; } = new();
            public List<Employee> Employees { get; set; } = new();
            public List<SeedHoliday> Holidays { get; set; } = new();
            public List<SeedLeave> Leaves { get; set; } = new();
            public List<SeedReg> Regularizations { get; set; } = new();
            public SeedPunchPlan PunchPlan { get; set; } = new();
        }

        class SeedHoliday { public string Name { get; set; } public DateSpec Date { get; set; } }

        class SeedLeave
        {
            public string LeaveEntryId { get; set; }
            public string empid { get; set; }
            public string LeaveCode { get; set; }
            public DateSpec Applied { get; set; }
            public DateSpec From { get; set; }
            public DateSpec To { get; set; }
            public string Reason { get; set; }
            public string Status { get; set; }
            public string CancelRequest { get; set; }
        }

        class SeedReg
        {
            public string RecordId { get; set; }
            public string empid { get; set; }
            public DateSpec From { get; set; }
            public DateSpec To { get; set; }
            public DateSpec WeekOffDate { get; set; }
            public string OprType { get; set; }
            public string Intime { get; set; }
            public string Outtime { get; set; }
            public string Reason { get; set; }
            public string Status { get; set; }
        }

        class SeedPunchPlan
        {
            public List<string> Employees { get; set; } = new();
            public int FromDayOffset { get; set; } = -40;
            public string In { get; set; }
            public string Out { get; set; }
            public List<SeedPunch> Exceptions { get; set; } = new();
        }

        class SeedPunch
        {
            public string empid { get; set; }
            public DateSpec Date { get; set; }
            public string In { get; set; }
            public string Out { get; set; }
        }
    }
}
