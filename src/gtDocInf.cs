/*
 * Handles a JSON request that Base64-decodes three form fields, builds a CexperData from them and
 * writes a timeline of claims, policies, coverage gaps and an experience span. Positions and
 * lengths are written as fractions of the total range in months, counted from MinDate, so a client
 * can lay items on a proportional bar. If decoding or building CexperData throws, an error with
 * code 1001 is written instead and the method returns before any timeline is built.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Web;
using Galterex.Process.Data;
using AppEngine;
using AppEngine.Web;
using Galterex.Modules;
using AppEngine.Ajax.UserSession;
using System.Web.Configuration;
using System.Web.UI.HtmlControls;

public class gtDocInf : AppEngine.Ajax.UserSession.JSonRequest
{
    /// <summary>
    /// Every date in the response uses this year.month.day pattern, for example 2024.03.05.
    /// </summary>
    private const string DATE_FORMAT = "yyyy.MM.dd";

    public override void Load(System.Web.HttpResponse Response, System.Web.HttpRequest Request, System.Web.HttpContext Context, Galterex.Process.Data.TAppUser user, json js)
    {
        string dtp = Request.Form["dtp"];
        string doc = Request.Form["doc"];
        string plt = Request.Form["plt"];
        Galterex.Modules.CalculateExperience.CexperData cexperData;
        try
        {
            cexperData = new Galterex.Modules.CalculateExperience.CexperData(AppEngine.Lib.Crypto.Base64Decode(dtp), AppEngine.Lib.Crypto.Base64Decode(doc), AppEngine.Lib.Crypto.Base64Decode(plt));
        }
        catch (Exception e)
        {
            List<string> errorList = new List<string>();
            errorList.Add(e.GetType().Name);
            errorList.Add(e.Message);
            // Walks the inner-exception chain so the description holds the type name, the top
            // message and then each nested message, one per line, all Base64-encoded together.
            for (Exception i = e.InnerException; i != null; i = i.InnerException)
                errorList.Add(i.Message);
            Response.Write(js.AddError("Error durante la consulta de información", 1001).Add("description", AppEngine.Lib.Crypto.Base64Encode(string.Join("\n", errorList))));
            return;
        }

        double position = 0;
        // UTC calendar day with the time part dropped, used both to stretch the range and to place
        // the today marker.
        DateTime today = DateTime.UtcNow.Date;
        DateTime rangeStart = cexperData.MinDate;
        DateTime rangeEnd = cexperData.MaxDate;
        double totalRange = cexperData.TotalRange;
        // When the data ends before today, the range is stretched to today and totalRange
        // recomputed, so today lands at the bar's right edge: if CalculateMonths gives 48 from
        // MinDate to today, todayPosition is 48 / 48 = 1. A MaxDate after today keeps the original
        // total and puts today below 1.
        if (rangeEnd < today)
        {
            rangeEnd = today;
            totalRange = cexperData.CalculateMonths(rangeStart, rangeEnd);
        }

        List<json> sinisterList = new List<json>();
        foreach (Galterex.Modules.CalculateExperience.CexperData.SinisterInfo info in cexperData.SinisterList)
        {
            double pos = 0;
            // Without policies the claim position stays 0 instead of being divided by totalRange.
            if (cexperData.PolicyList.Length > 0)
                pos = cexperData.CalculateMonths(cexperData.MinDate, info.date) / totalRange;
            sinisterList.Add
            (
                new json(false)
                    .Add("date", info.date.ToString(DATE_FORMAT))
                    .Add("position", pos, 4)
                    .Add("visible", info.date >= cexperData.MinDate)
                    .Add("company", info.company)
                    .Add("id", info.id)
                    .Add("plate", info.plate)
                    .Add("claims", info.claim)
                    .Add("owner", info.owner)
            );
        }

        List<json> policyList = new List<json>();
        foreach (Galterex.Modules.CalculateExperience.CexperData.PolicyInfo info in cexperData.PolicyList)
        {
            double pos = cexperData.CalculateMonths(cexperData.MinDate, info.start) / totalRange;
            // A cancelled policy's length runs to its cancellation date, while the end field below
            // still reports the scheduled end; 6 months against a total of 24 gives a duration of
            // 0.25.
            double months = cexperData.CalculateMonths(info.start, info.isCancelled ? info.cancelled : info.end);
            double duration = months / totalRange;
            policyList.Add
            (
                new json(false)
                    .Add("start", info.start.ToString(DATE_FORMAT))
                    .Add("end", info.end.ToString(DATE_FORMAT))
                    .Add("cancelled", info.cancelled.ToString(DATE_FORMAT))
                    .Add("months", months, 4)
                    .Add("position", pos, 4)
                    .Add("duration", duration, 4)
                    .Add("isActive", info.isActive)
                    .Add("isCancelled", info.isCancelled)
                    .Add("company", info.company)
                    .Add("id", info.id)
                    .Add("owner", info.owner)
                    .Add("plate", info.plate)
                    .Add("vehicleClass", info.vehicleClass)
                    .Add("vehicleModel", info.vehicleModel)
                    .Add("vehicleType", info.vehicleType)
            );
        }

        List<json> gapList = new List<json>();
        double experienceLength = 0;
        double experiencePosition = 0;
        double experiencePlot = 0;
        double experienceEnd = 0;
        // Gaps, experience figures and todayPosition are only computed when policies exist;
        // otherwise they are all sent as 0.
        if (cexperData.PolicyList.Length > 0)
        {
            // Gaps may be null, in which case an empty gaps array is sent.
            if (cexperData.TimeLine.Gaps != null)
                foreach (Galterex.Modules.CalculateExperience.TimeLinePolicy.Period gap in cexperData.TimeLine.Gaps)
                {
                    double gapMonths = cexperData.CalculateMonths(gap.start, gap.end);
                    gapList.Add
                    (
                        new json(false)
                            .Add("start", gap.start.ToString(DATE_FORMAT))
                            .Add("end", gap.end.ToString(DATE_FORMAT))
                            .Add("position", cexperData.CalculateMonths(cexperData.MinDate, gap.start) / totalRange, 4)
                            .Add("length", gapMonths / totalRange, 4)
                            .Add("months", gapMonths, 4)
                    );
                }

            // The experience span is placed like the other items: start offset from MinDate,
            // length and end offset, each divided by totalRange.
            experienceLength = cexperData.CalculateMonths(cexperData.StartExperience, cexperData.EndExperience);
            experiencePosition = cexperData.CalculateMonths(cexperData.MinDate, cexperData.StartExperience) / totalRange;
            experiencePlot = experienceLength / totalRange;
            experienceEnd = cexperData.CalculateMonths(cexperData.MinDate, cexperData.EndExperience) / totalRange;
            position = cexperData.CalculateMonths(cexperData.MinDate, today) / totalRange;
        }

        // The reply bundles experience, claims, policies, the range with its total months and
        // today's position, and the gaps into the request's json object.
        Response.Write
        (
            js.Add
            (
                "experience", new json(false)
                    .Add("code", cexperData.ExperienceCode)
                    .Add("months", experienceLength, 4)
                    .Add
                    (
                        "position", new json(false)
                            .Add("start", experiencePosition, 4)
                            .Add("length", experiencePlot, 4)
                            .Add("end", experienceEnd, 4)
                    )
            )
            .Add("sinisters", sinisterList.ToArray())
            .Add("policies", policyList.ToArray())
            .Add
            (
                "range", new json(false)
                    .Add("start", rangeStart.ToString(DATE_FORMAT))
                    .Add("end", rangeEnd.ToString(DATE_FORMAT))
                    .Add("total", totalRange, 4)
                    .Add("todayPosition", position, 4)
            )
            .Add("gaps", gapList.ToArray())
            .AddResult()
        );
    }
}
