// Stands in for the app's web API (the server the app talks to): the 22 methods AppComLogic calls,
// each reading and changing the ApiStore. Actions on unknown ids reply "False-<why>".
using System.Globalization;
using SmartMISDAL.jsonobjects;

namespace SmartMISApiStub
{
    public class ApiHandlers
    {
        const string Iso = "yyyy-MM-dd";
        static readonly string[] IsoIn = { "yyyy-MM-dd" };
        static readonly string[] RegIn = { "d MMM yyyy", "dd MMM yyyy", "yyyy-MM-dd" };
        static readonly string[] MonthIn = { "MMM yyyy", "MMMM yyyy" };
        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

        readonly ApiStore s;

        public ApiHandlers(ApiStore store) { s = store; }

        DateTime Today => s.Today;

        public Dictionary<string, Func<Args, object>> Methods() => new Dictionary<string, Func<Args, object>>(StringComparer.OrdinalIgnoreCase)
        {
            ["ValidateLogin"] = ValidateLogin,
            ["GetParams"] = a => s.Params,
            ["GetGeoParams"] = a => s.Sites,
            ["Dashboard_WidgetData"] = Dashboard,
            ["GetEmployeesList"] = GetEmployeesList,
            ["GetTimecard"] = GetTimecard,
            ["GetLeaveEntry"] = GetLeaveEntry,
            ["CancelLeaveRequest"] = CancelLeaveRequest,
            ["GetLeaveHOD"] = a => HodLeaves(a.Req("empid")).Select(LeaveRow).ToList(),
            ["HODApproveRejectLeave"] = HODApproveRejectLeave,
            ["GetRA1PendingLeaveApproval"] = a => RecLeaves(a.Req("empid")).Select(LeaveRow).ToList(),
            ["LeaveApproval_Approvereject"] = LeaveApproval_Approvereject,
            ["GetEmpUnderHOD_Recommend_ConsolidatedLeaveView"] = ConsolidatedLeaveView,
            ["GetEmpUnderHOD_ConsolidatedRegularizationView"] = ConsolidatedRegularizationView,
            ["Reg_IUManualSanctionEntry"] = Reg_IUManualSanctionEntry,
            ["Reg_GetManualSanctionEntry"] = a => s.Regularizations.Where(r => r.empid == a.Req("empid"))
                .OrderByDescending(r => r.FromDate).Select(RegRow).ToList(),
            ["Reg_InformByMail"] = Reg_InformByMail,
            ["RegularizeCancelSanctionRequest"] = RegularizeCancelSanctionRequest,
            ["GetPendingRecREGApproval"] = a => RecRegs(a.Req("empid")).Select(RegRow).ToList(),
            ["RegApprovalREC_ApproveReject"] = RegApprovalREC_ApproveReject,
            ["Reg_GetHodRegApprovalList"] = a => HodRegs(a.Req("empid")).Select(RegRow).ToList(),
            ["Reg_HODApproveRejectRegularization"] = Reg_HODApproveRejectRegularization,
        };

        // ---- login, settings, dashboard ----

        object ValidateLogin(Args a)
        {
            string login = a.Opt("LoginId") ?? "", pword = a.Opt("PWord") ?? "";
            var e = s.Employees.FirstOrDefault(x => string.Equals(x.LoginId, login.Trim(), StringComparison.OrdinalIgnoreCase) && x.Password == pword);
            if (e == null)
                return new Dictionary<string, string> { ["Result"] = "false", ["Message"] = "Invalid LoginId or Password" };
            return new Dictionary<string, string>
            {
                ["Result"] = "true",
                ["empid"] = e.empid,
                ["UserType"] = e.UserType,
                ["UserId"] = e.UserId,
                ["HREmailId"] = s.HREmailId,
                ["Fyear"] = (Today.Month >= 4 ? Today.Year : Today.Year - 1).ToString(Inv),
            };
        }

        object Dashboard(Args a)
        {
            var e = s.Emp(a.Req("empid"));
            string type = a.Opt("UserType") ?? e?.UserType;
            var r = new objGetEmployeeReturn
            {
                InfoHLCount = s.Holidays.Count(h => h.Date >= Today && h.Date.Year == Today.Year).ToString(Inv),
                InfoHLDescription = "Upcoming Holidays",
                InfoTCCount = "-1",
                InfoTCDescription = "Days Present This Month",
                InfoPLCount = "-1",
                InfoPLDescription = "Pending Leave Approvals",
                InfoRegCount = "-1",
                InfoRegDescription = "Pending Regularization Approvals",
            };
            if (e == null) return r;
            var first = new DateTime(Today.Year, Today.Month, 1);
            r.InfoTCCount = Enumerable.Range(0, Today.Day).Count(i => TimecardDay(e, first.AddDays(i)).Status == "P").ToString(Inv);
            if (type == "HOD")
            {
                r.InfoPLCount = HodLeaves(e.empid).Count().ToString(Inv);
                r.InfoRegCount = HodRegs(e.empid).Count().ToString(Inv);
            }
            else if (type == "RECOMMEND")
            {
                r.InfoPLCount = RecLeaves(e.empid).Count().ToString(Inv);
                r.InfoRegCount = RecRegs(e.empid).Count().ToString(Inv);
            }
            return r;
        }

        object GetEmployeesList(Args a)
        {
            string id = a.Req("empid"), type = a.Opt("UserType");
            a.OptDate("FromDate", IsoIn);
            a.OptDate("ToDate", IsoIn);
            return s.Employees
                .Where(e => (type == "HOD" && e.HodId == id) || (type == "RECOMMEND" && e.RecommenderId == id))
                .Select(EmpRow).ToList();
        }

        // ---- time card ----

        object GetTimecard(Args a)
        {
            var e = s.Emp(a.Req("empid"));
            var from = a.Date("FromDate", IsoIn);
            var to = a.Date("ToDate", IsoIn);
            var rows = new List<objGetTimeCardreturn>();
            if (e == null) return rows;
            for (var d = from; d <= to; d = d.AddDays(1)) rows.Add(TimecardDay(e, d));
            return rows;
        }

        public objGetTimeCardreturn TimecardDay(Employee e, DateTime d)
        {
            var shift = s.ShiftOf(e);
            var punch = s.Punches.FirstOrDefault(p => p.empid == e.empid && p.Date == d);
            string tin = punch?.In ?? "", tout = punch?.Out ?? "";
            bool regWeekOff = false;
            foreach (var r in s.Regularizations.Where(r => r.empid == e.empid && r.Status == "Sanctioned" && r.FromDate <= d && d <= r.ToDate))
            {
                if ((r.OprType == "INTIME" || r.OprType == "INOUTTIME") && r.Intime != "") tin = r.Intime;
                if ((r.OprType == "OUTTIME" || r.OprType == "INOUTTIME") && r.Outtime != "") tout = r.Outtime;
                if (r.OprType == "WEEKOFF") regWeekOff = true;
            }
            var leave = s.Leaves.FirstOrDefault(l => l.empid == e.empid && l.Status == "Sanctioned" && l.FromDate <= d && d <= l.ToDate);
            string status = s.IsHoliday(d) ? "H"
                : s.IsWeeklyOff(e, d) || regWeekOff ? "WO"
                : leave != null ? leave.LeaveCode
                : tin != "" && tout != "" ? "P"
                : d >= Today ? "" : "A";
            int? i = Minutes(tin), o = Minutes(tout), start = Minutes(shift?.Start), end = Minutes(shift?.End);
            return new objGetTimeCardreturn
            {
                Date = d.ToString("dd-MMM-yyyy", Inv),
                Shiftcode = shift?.Code ?? "",
                Intime = tin,
                Outtime = tout,
                Late = Hm(i != null && start != null && i > start ? i - start : 0),
                Early = Hm(o != null && end != null && o < end ? end - o : 0),
                WorkHrs = Hm(i != null && o != null && o > i ? o - i : 0),
                Status = status,
            };
        }

        static int? Minutes(string hhmm) =>
            DateTime.TryParseExact(hhmm ?? "", new[] { "H:mm", "HH:mm" }, Inv, DateTimeStyles.None, out var t) ? t.Hour * 60 + t.Minute : null;

        static string Hm(int? minutes) => $"{minutes / 60:00}:{minutes % 60:00}";

        // ---- leaves ----

        IEnumerable<LeaveEntry> RecLeaves(string recId) =>
            s.Leaves.Where(l => l.Status == "Pending" && s.Emp(l.empid)?.RecommenderId == recId).OrderBy(l => l.FromDate);

        IEnumerable<LeaveEntry> HodLeaves(string hodId) =>
            s.Leaves.Where(l => AwaitsHod(l.empid, l.Status, hodId)).OrderBy(l => l.FromDate);

        bool AwaitsHod(string owner, string status, string hodId)
        {
            var e = s.Emp(owner);
            return e != null && e.HodId == hodId && (status == "Recommended" || (status == "Pending" && string.IsNullOrEmpty(e.RecommenderId)));
        }

        object GetLeaveEntry(Args a)
        {
            string id = a.Req("empid");
            if (!int.TryParse(a.Req("Fyear"), out int fy)) throw new BadRequestException("Fyear is not a year");
            var start = new DateTime(fy, 4, 1);
            return s.Leaves.Where(l => l.empid == id && l.FromDate >= start && l.FromDate < start.AddYears(1))
                .OrderByDescending(l => l.FromDate).Select(LeaveRow).ToList();
        }

        object CancelLeaveRequest(Args a)
        {
            var l = s.Leaves.FirstOrDefault(x => x.LeaveEntryId == a.Req("LeaveEntryId"));
            if (l == null) return "False-Leave entry not found";
            if (s.Emp(l.empid)?.UserId != a.Opt("UserId")) return "False-The leave entry belongs to another user";
            string status = a.Opt("Status");
            if (status != l.Status) return $"False-The leave is {l.Status}, not {status}";
            switch (l.Status)
            {
                case "Pending":
                    s.Leaves.Remove(l);
                    return "Leave Pulled Back Successfully";
                case "Rejected":
                    s.Leaves.Remove(l);
                    return "Leave Deleted Successfully";
                case "Sanctioned":
                    if (l.CancelRequest == "True") return "False-Cancellation was already requested";
                    l.CancelRequest = "True";
                    return "Leave Cancellation Request Sent Successfully";
                default:
                    return $"False-A {l.Status} leave cannot be cancelled";
            }
        }

        object LeaveApproval_Approvereject(Args a)
        {
            var l = s.Leaves.FirstOrDefault(x => x.LeaveEntryId == a.Req("LeaveEntryId"));
            if (l == null) return "False-Leave entry not found";
            var owner = s.Emp(l.empid);
            if (owner == null || owner.empid != a.Opt("empid")) return "False-The leave entry is not of this employee";
            if (string.IsNullOrEmpty(owner.RecommenderId) || s.Emp(owner.RecommenderId)?.UserId != a.Opt("UserId"))
                return "False-You are not the recommender of this employee";
            if (l.Status != "Pending") return $"False-The leave is already {l.Status}";
            bool? ok = Decision(a);
            if (ok == null) return "False-Unknown action";
            l.Status = ok.Value ? "Recommended" : "Rejected";
            l.ActionDate_Rec = Today;
            l.ActionReason = a.Opt("Reason");
            return $"Leave {l.Status} Successfully";
        }

        object HODApproveRejectLeave(Args a)
        {
            var l = s.Leaves.FirstOrDefault(x => x.LeaveEntryId == a.Req("LeaveEntryId"));
            if (l == null) return "False-Leave entry not found";
            if (s.Emp(l.empid)?.HodId != a.Opt("empid")) return "False-You are not the HOD of this employee";
            if (!AwaitsHod(l.empid, l.Status, a.Opt("empid"))) return $"False-The leave is {l.Status} and does not await the HOD";
            bool? ok = Decision(a);
            if (ok == null) return "False-Unknown action";
            l.Status = ok.Value ? "Sanctioned" : "Rejected";
            l.ActionDate_HOD = Today;
            l.ActionReason = a.Opt("Reason");
            return $"Leave {l.Status} Successfully";
        }

        static bool? Decision(Args a) => (a.Opt("Action") ?? "").Trim().ToUpperInvariant() switch
        {
            "SANCTION" => true,
            "REJECT" => false,
            _ => null,
        };

        // ---- regularizations ----

        IEnumerable<Regularization> RecRegs(string recId) =>
            s.Regularizations.Where(r => r.Status == "Pending" && s.Emp(r.empid)?.RecommenderId == recId).OrderBy(r => r.FromDate);

        IEnumerable<Regularization> HodRegs(string hodId) =>
            s.Regularizations.Where(r => AwaitsHod(r.empid, r.Status, hodId)).OrderBy(r => r.FromDate);

        object Reg_IUManualSanctionEntry(Args a)
        {
            var e = s.Emp(a.Opt("empid"));
            if (e == null) return "False-Employee not found";
            var from = a.Date("FromDate", RegIn);
            var to = a.Date("ToDate", RegIn);
            var weekOff = a.OptDate("WeekOffDate", RegIn);
            string opr = (a.Opt("OprType") ?? "").Trim().ToUpperInvariant();
            string tin = Time(a, "Intime"), tout = Time(a, "Outtime");
            if (opr != "INTIME" && opr != "OUTTIME" && opr != "INOUTTIME" && opr != "WEEKOFF") return "False-Unknown regularization type";
            if (from > to) return "False-From date is after To date";
            if (to > Today || (weekOff != null && weekOff > Today)) return "False-A future date cannot be regularized";
            if ((opr == "INTIME" || opr == "INOUTTIME") && tin == "") return "False-In time is required";
            if ((opr == "OUTTIME" || opr == "INOUTTIME") && tout == "") return "False-Out time is required";
            if (opr == "WEEKOFF" && weekOff == null) return "False-Week off date is required";
            if (s.Regularizations.Any(r => r.empid == e.empid && r.Status != "Rejected" && r.FromDate <= to && from <= r.ToDate))
                return "False-A regularization already exists for these dates";
            int next = s.Regularizations.Select(r => int.TryParse(r.RecordId, out int n) ? n : 0).DefaultIfEmpty(0).Max() + 1;
            s.Regularizations.Add(new Regularization
            {
                RecordId = next.ToString(Inv), empid = e.empid, FromDate = from, ToDate = to, WeekOffDate = weekOff,
                OprType = opr, Intime = opr == "OUTTIME" || opr == "WEEKOFF" ? "" : tin,
                Outtime = opr == "INTIME" || opr == "WEEKOFF" ? "" : tout,
                Reason = a.Opt("Reason") ?? "", Status = "Pending", CreatedDate = Today, CreatedBy = a.Opt("UserId"),
            });
            string mailTo = (e.HodId == null ? null : s.Emp(e.HodId)?.Email) ?? s.HREmailId;
            return "True-Regularization Saved Successfully-" + mailTo;
        }

        static string Time(Args a, string name)
        {
            string v = a.Opt(name);
            if (string.IsNullOrWhiteSpace(v)) return "";
            int? m = Minutes(v.Trim());
            if (m == null) throw new BadRequestException(name + " is not a time: " + v);
            return Hm(m);
        }

        object Reg_InformByMail(Args a)
        {
            var e = s.Emp(a.Opt("empid"));
            if (e == null) return "False-Employee not found";
            string to = a.Opt("MailTo");
            if (string.IsNullOrWhiteSpace(to)) return "False-No mail address given";
            if (!bool.TryParse(a.Opt("ProceedFlag"), out bool go) || !go) return "False-Nothing to send";
            s.Outbox.Add(new Mail
            {
                To = to.Trim(), empid = e.empid, Sent = DateTime.Now,
                Text = $"{e.Name} ({e.Empcode}) has applied for regularization and awaits your approval.",
            });
            return "Mail Sent Successfully";
        }

        object RegularizeCancelSanctionRequest(Args a)
        {
            var r = s.Regularizations.FirstOrDefault(x => x.RecordId == a.Req("RecordId"));
            if (r == null) return "False-Regularization entry not found";
            if (r.Status != "Pending" && r.Status != "Rejected") return $"False-A {r.Status} regularization cannot be removed";
            s.Regularizations.Remove(r);
            return "Removed Successfully";
        }

        object RegApprovalREC_ApproveReject(Args a)
        {
            var r = s.Regularizations.FirstOrDefault(x => x.RecordId == a.Req("RecordId"));
            if (r == null) return "False-Regularization entry not found";
            var owner = s.Emp(r.empid);
            if (owner == null || owner.empid != a.Opt("empid")) return "False-The regularization is not of this employee";
            if (string.IsNullOrEmpty(owner.RecommenderId) || s.Emp(owner.RecommenderId)?.UserId != a.Opt("UserId"))
                return "False-You are not the recommender of this employee";
            if (r.Status != "Pending") return $"False-The regularization is already {r.Status}";
            bool? ok = Decision(a);
            if (ok == null) return "False-Unknown action";
            r.Status = ok.Value ? "Recommended" : "Rejected";
            r.ActionReason = a.Opt("Reason");
            return $"Regularization {r.Status} Successfully";
        }

        object Reg_HODApproveRejectRegularization(Args a)
        {
            var r = s.Regularizations.FirstOrDefault(x => x.RecordId == a.Req("RecordId"));
            if (r == null) return "False-Regularization entry not found";
            if (s.Emp(r.empid)?.HodId != a.Opt("empid")) return "False-You are not the HOD of this employee";
            if (!AwaitsHod(r.empid, r.Status, a.Opt("empid"))) return $"False-The regularization is {r.Status} and does not await the HOD";
            bool? ok = Decision(a);
            if (ok == null) return "False-Unknown action";
            r.Status = ok.Value ? "Sanctioned" : "Rejected";
            r.ActionReason = a.Opt("Reason");
            return $"Regularization {r.Status} Successfully";
        }

        // ---- consolidated month views ----

        IEnumerable<Employee> Under(string id) => s.Employees.Where(e => e.HodId == id || e.RecommenderId == id);

        object ConsolidatedLeaveView(Args a)
        {
            string id = a.Req("empid");
            var month = a.Date("Month", MonthIn);
            return Under(id).Select(e => MonthRow(new objConsolidatedLeaveView { CODE = e.Empcode, NAME = e.Name }, month,
                d => s.Leaves.Where(l => l.empid == e.empid && l.Status != "Rejected" && l.FromDate <= d && d <= l.ToDate).Select(l => l.LeaveCode))).ToList();
        }

        object ConsolidatedRegularizationView(Args a)
        {
            string id = a.Req("empid");
            var month = a.Date("Month", MonthIn);
            return Under(id).Select(e => MonthRow(new objConsolidatedLeaveView { EMPCODE = e.Empcode, NAME = e.Name, TYPE = "REG" }, month,
                d => s.Regularizations.Where(r => r.empid == e.empid && r.Status != "Rejected" && r.FromDate <= d && d <= r.ToDate).Select(r => r.OprType))).ToList();
        }

        static objConsolidatedLeaveView MonthRow(objConsolidatedLeaveView row, DateTime month, Func<DateTime, IEnumerable<string>> codes)
        {
            int days = DateTime.DaysInMonth(month.Year, month.Month);
            for (int day = 1; day <= 31; day++)
            {
                string v = day <= days ? string.Join("/", codes(new DateTime(month.Year, month.Month, day)).Distinct()) : "";
                typeof(objConsolidatedLeaveView).GetProperty("_" + day.ToString("00", Inv)).SetValue(row, v);
            }
            return row;
        }

        // ---- rows ----

        static objGetEmployeeReturn EmpRow(Employee e) => new objGetEmployeeReturn
        {
            empid = e.empid, empdisplay = $"{e.Name} ({e.Empcode})", Empcode = e.Empcode, Name = e.Name, UnitName = e.UnitName,
        };

        objGetEmployeeReturn LeaveRow(LeaveEntry l)
        {
            var r = EmpRow(s.Emp(l.empid) ?? new Employee { empid = l.empid });
            r.LeaveEntryId = l.LeaveEntryId;
            r.LeaveCode = l.LeaveCode;
            r.Appdate = l.Appdate.ToString(Iso, Inv);
            r.FromDate = l.FromDate.ToString(Iso, Inv);
            r.ToDate = l.ToDate.ToString(Iso, Inv);
            r.Days = l.Days;
            r.Reason = l.Reason ?? "";
            r.Status = l.Status;
            r.CancelRequest = l.CancelRequest;
            r.ActionDate_Rec = l.ActionDate_Rec?.ToString(Iso, Inv) ?? "";
            r.ActionDate_HOD = l.ActionDate_HOD?.ToString(Iso, Inv) ?? "";
            return r;
        }

        objGetEmployeeReturn RegRow(Regularization g)
        {
            var r = EmpRow(s.Emp(g.empid) ?? new Employee { empid = g.empid });
            r.RecordId = g.RecordId;
            r.FromDate = g.FromDate.ToString(Iso, Inv);
            r.ToDate = g.ToDate.ToString(Iso, Inv);
            r.WeekOffDate = g.WeekOffDate?.ToString(Iso, Inv) ?? "";
            r.OprType = g.OprType;
            r.Intime = g.Intime ?? "";
            r.Outtime = g.Outtime ?? "";
            r.Reason = g.Reason ?? "";
            r.Status = g.Status;
            r.CreatedDate = g.CreatedDate.ToString(Iso, Inv);
            return r;
        }
    }
}
