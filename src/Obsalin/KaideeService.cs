/*
 * Turns a fetched detail page into a lead, merges leads into a JSON store beside the program, and
 * logs the ones it rejects. convertHtmlToLead pulls the first usable JSON script into a one-item
 * list. AddLeadToDBAsync then filters the leads, inserts or replaces them by ExtId, bumps the
 * session counters and hands the rejects to a callback, which may pass them to sendLogToDb. The
 * store is read lazily on the first use of Leads, and nothing reaches disk until SaveToDb runs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using AngleSharp.Html.Parser;
using Newtonsoft.Json;
using Obsalin.Shared;

namespace Obsalin.Kaidee.API
{
    public class KaideeService
    {
        /// <summary>
        /// Store and error log both sit in the application's base directory, so every instance of
        /// the service shares them.
        /// </summary>
        private static readonly string DbFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "leads.json");
        private static readonly string LogFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "leads-errors.log");
        private readonly AppSession Session;
        /// <summary>
        /// Null until Leads is first read; after that it is the single in-memory copy that SaveToDb
        /// writes out.
        /// </summary>
        private List<Lead> leads;

        public int SendLeadResultCount { get; set; }

        public KaideeService(AppSession session)
        {
            Session = session;
        }

        /// <summary>
        /// The file is read only once: later reads return the cached list even if the file changes
        /// on disk. A missing file gives an empty list.
        /// </summary>
        public List<Lead> Leads => leads ??= File.Exists(DbFile) ? JsonConvert.DeserializeObject<List<Lead>>(File.ReadAllText(DbFile)) : new List<Lead>();

        /// <summary>
        /// Uses the first script of type application/json whose JSON has a non-null data object;
        /// the URL comes from href, not from the page. Returns null rather than an empty list when
        /// no script qualifies. Both arguments go through ToString, so neither may be null.
        /// </summary>
        public List<Lead> convertHtmlToLead(object html, object href)
        {
            var document = new HtmlParser().ParseDocument(html.ToString());
            foreach (var script in document.QuerySelectorAll("script[type='application/json']"))
            {
                // A script holding JSON null is skipped via ?.data, but malformed JSON throws out
                // of the method instead of moving to the next script.
                var user = JsonConvert.DeserializeObject<IndonetworkUser>(script.TextContent)?.data;
                if (user == null) continue;
                // Example: data with id 101 gives ExtId "101". When showroom_address is absent,
                // Address stays null.
                return new List<Lead> { new Lead { ExtId = user.id.ToString(), Name = user.name, Phone = user.phone, Address = user.showroom_address?.address, Url = href.ToString() } };
            }
            return null;
        }

        /// <summary>
        /// Runs synchronously: callback fires exactly once, before the method returns, even for an
        /// empty items list (with an empty failure list).
        /// </summary>
        public void AddLeadToDBAsync(List<Lead> items, Action<RsApi<List<LeadSavErr>>> callback)
        {
            var failures = new List<LeadSavErr>();
            foreach (var lead in items)
            {
                // With IsSaveOnlyHasPhone on, a lead whose Phone is null or empty is neither
                // stored nor added to Results; it is returned as a failure and counted as ignored.
                if (Session.Cfg.IsSaveOnlyHasPhone && string.IsNullOrEmpty(lead.Phone))
                {
                    failures.Add(new LeadSavErr { ID = lead.ExtId, URL = lead.Url, LogReason = "no phone" });
                    Session.JmlIgnored++;
                    continue;
                }
                // ExtId is the key, and a match replaces the whole stored lead, so any field
                // missing from the new lead is lost. Example: storing 101 twice gives one entry,
                // with JmlInsert 1 and JmlUpdate 1.
                int index = Leads.FindIndex(x => x.ExtId == lead.ExtId);
                if (index < 0)
                {
                    Leads.Add(lead);
                    Session.JmlInsert++;
                }
                else
                {
                    Leads[index] = lead;
                    Session.JmlUpdate++;
                }
                // Every accepted lead is appended here, whether inserted or updated, so repeated
                // runs can add the same ExtId more than once.
                Session.Results.Add(lead);
            }
            callback(new RsApi<List<LeadSavErr>> { Result = failures });
        }

        public void sendLogToDb(List<LeadSavErr> failures, object href)
        {
            // Appends one tab-separated line per failure: local time in sortable form, page
            // address, id, url and reason. An empty list appends nothing but still creates the
            // file.
            File.AppendAllLines(LogFile, failures.Select(x => $"{DateTime.Now:s}\t{href}\t{x.ID}\t{x.URL}\t{x.LogReason}"));
        }

        public void SaveToDb()
        {
            // Overwrites the whole store with the cached list. If nothing has read Leads yet, this
            // loads the file first, so the call alone rewrites the same content.
            File.WriteAllText(DbFile, JsonConvert.SerializeObject(Leads, Formatting.Indented));
        }
    }
}
