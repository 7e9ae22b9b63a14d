using Agilent.InstrDiag.Common;
using Agilent.InstrDiag.Controller;
using Agilent.InstrDiag.Controller.Consent;
using Agilent.InstrDiag.Helper;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;

namespace Agilent.InstrDiag.Ctrl
{
    /// <summary>
    /// This class controls the consent experience in the Assistant
    /// </summary>
    public class ConsentController
    {
        /// <summary>
        /// private constructor, the shared instance is available through Instance
        /// </summary>
        private ConsentController()
        {
            us = UserSettings.GetInstance("core.consent");
            RegionAndLanguageHelper.GetUserGeoID();
            config = GetConsentConfig();
        }

        /// <summary>
        /// The public instance of the consent controller
        /// </summary>
        public static ConsentController Instance
        {
            get
            {
                lock (instanceLock)
                {
                    if (instance == null)
                        instance = new ConsentController();
                    return instance;
                }
            }
        }

        /// <summary>
        /// Eventhandler for when consent is needed by the user. This is where the assistants UI is able to register an event handler
        /// </summary>
        public event Action<ConsentController, AskUserConsentEventArgs> AskUserConsent;

        // internal members
        private static ConsentController instance;
        private readonly IUserSettings us;
        private Dictionary<string, ManualResetEvent> consentWaiters = new Dictionary<string, ManualResetEvent>();
        private ConsentConfig config;
        private object configLock = new object();

        private static object instanceLock = new object();

        /// <summary>
        /// This method will check for existing answer for the particular consent type.
        /// If there is no existing answer, the UI will be invoked asking for user consent agreement first
        /// </summary>
        /// <param name="type">type to retrieve the answer for</param>
        /// <param name="additionalAgreements">Consider these consent agreements when retrieving the answer</param>
        /// <param name="forceShowBox">if true, showes the ask user dialog even if the user has already answered this question</param>
        /// <returns>Answer given. If there is not existing answer, it triggers the UI thread to get a new consent answer</returns>
        public async Task<GivenAnswer> GetAnswerAskUserBoxIfNoRecentAnswer(string type, IEnumerable<ConsentAgreementInfo> additionalAgreements = null, bool forceShowBox = false)
        {
            // if there is no current answer, ask the UI for it and wait for that to happen
            if (!HasCurrentAnswer(type, additionalAgreements) | forceShowBox)
            {
                var info = GetLatestAgreementInfo(type, additionalAgreements);
                if (info == null)
                {
                    FileLogger.Write(LogCategory.Management, LogLevel.Information, 
                        "No ConsentAgreement candidate for type " + type);
                    return null;
                }
                ManualResetEvent waiter = null;
                bool existingWaiter = false;
                lock (consentWaiters)
                {
                    // check for existing waiter
                    if (consentWaiters.ContainsKey(info.UniqueKey))
                    {
                        waiter = consentWaiters[info.UniqueKey];
                        existingWaiter = true;
                    }
                    else // create new waiter
                    {
                        waiter = new ManualResetEvent(false);
                        consentWaiters[info.UniqueKey] = waiter;
                    }
                }
                if (!existingWaiter)
                {
                    if (AskUserConsent == null)
                    {
                        lock (consentWaiters)
                            consentWaiters.Remove(info.UniqueKey);
                        waiter.Set();
                        throw new InvalidOperationException("Ask user consent before an Handler was registered for AskUserConsent");
                    }
                    FileLogger.Write(LogCategory.Management, LogLevel.Information,
                        "Triggering event to ask user for consent for " + info.UniqueKey);
                    AskUserConsent?.Invoke(this, new AskUserConsentEventArgs()
                    {
                        ConsentInfo = info,
                        LastAnswer = GetLatestAnswer(type, additionalAgreements)
                    });
                }
                // Wait for user to have answered.
                FileLogger.Write(LogCategory.Management, LogLevel.Information,
                    "Waiting for user consent for " + info.UniqueKey);
                await Task.Run(() =>
                {
                    waiter.WaitOne();
                });
            }
            return GetLatestAnswer(type, additionalAgreements);
        }

        /// <summary>
        /// Tells if theres an applicable consent answer set. 
        /// This will traverse all types of applicable consent agreement, from the latest version and down, until an answer is found for that type
        /// </summary>
        /// <param name="type">Consent type</param>
        /// <param name="additionalAgreements">Additional agreements</param>
        /// <returns>true if we have an answer for consent</returns>
        public bool HasCurrentAnswer(string type, IEnumerable<ConsentAgreementInfo> additionalAgreements = null)
        {
            foreach (var cai in GetAgreementCandidates(type, additionalAgreements).OrderByDescending(c => c.Version))
            {
                GivenAnswer answer = GetAnswer(cai);
                if (answer != null)
                    return true;
                if (cai.ReconsentRequired)
                    return false;
            }
            return false;
        }

        /// <summary>
        /// Returns the latest given applicable answer for a given consent type
        /// </summary>
        /// <param name="type">The type to traverse</param>
        /// <param name="additionalAgreements">Additional agreements</param>
        /// <returns>The latest given answer</returns>
        public GivenAnswer GetLatestAnswer(string type, IEnumerable<ConsentAgreementInfo> additionalAgreements = null)
        {
            var candidates = GetAgreementCandidates(type, additionalAgreements).OrderByDescending(a => a.Version);
            foreach (var cai in candidates)
            {
                var answer = GetAnswer(cai);
                if (answer != null)
                    return answer;
            }
            return null;
        }

        /// <summary>
        /// Gets the answer for a consent agreement info
        /// </summary>
        /// <param name="cai">The consetn agreement info</param>
        /// <returns>the answer</returns>
        public GivenAnswer GetAnswer(ConsentAgreementInfo cai)
        {
            return us.Get<GivenAnswer>(cai.UniqueKey, null);
        }

        /// <summary>
        /// Sets the answer for a given consent agreement
        /// </summary>
        /// <param name="cai">The consent agreement</param>
        /// <param name="answer">the answer</param>
        public void StoreAnswer(ConsentAgreementInfo cai, int[] answer)
        {
            us.Set(cai.UniqueKey, new GivenAnswer()
            {
                AgreementType = cai.Type,
                AgreementVersion = cai.Version,
                AnswerDateUTC = DateTime.UtcNow,
                Answer = answer
            });
            ManualResetEvent waiter;
            // remove the waiter
            lock (consentWaiters)
            {
                if (consentWaiters.TryGetValue(cai.UniqueKey, out waiter))
                    consentWaiters.Remove(cai.UniqueKey);
            }
            if (waiter != null)
            {
                waiter.Set();
            }
            StatsController.Instance.TrackEvent("core.consent.answered", new
            {
                type = cai.Type,
                uniqueKey = cai.UniqueKey,
                version = cai.Version,
                answer
            });
        }

        /// <summary>
        /// Tells if we have a relevant agreement for a consent type
        /// </summary>
        /// <param name="type">consent type</param>
        /// <param name="additionalAgreements">Additional agreements to consider</param>
        /// <returns></returns>
        public bool HasRelevantAgreement(string type, IEnumerable<ConsentAgreementInfo> additionalAgreements = null)
        {
            return GetLatestAgreementInfo(type, additionalAgreements) != null;
        }
        /// <summary>
        /// Returns the latest ConsentAgreementInfo of a specific type
        /// </summary>
        /// <param name="type">The type to check</param>
        /// <param name="additionalAgreements">Additional agreements to consider</param>
        /// <returns>The latest consent agreement info for a given type</returns>
        public ConsentAgreementInfo GetLatestAgreementInfo(string type, IEnumerable<ConsentAgreementInfo> additionalAgreements = null)
        {
            return GetAgreementCandidates(type, additionalAgreements).OrderByDescending(a => a.Version).FirstOrDefault();
        }

        private IEnumerable<ConsentAgreementInfo> GetAgreementCandidates(string type, IEnumerable<ConsentAgreementInfo> additionalAgreements = null)
        {
            lock (configLock)
            {
                IEnumerable<ConsentAgreementInfo> candidate = config.Agreements;
                if (additionalAgreements != null)
                    candidate = candidate.Concat(additionalAgreements);
                return candidate.Where(a => a.Type == type &&
                    (!a.LimitToSpecificRegions || (a.LimitToSpecificRegions && a.ApplicableRegionIDs.Contains(RegionAndLanguageHelper.GetUserGeoID()))));
            }
        }

        private ConsentConfig GetConsentConfig()
        {
            return GetEmbeededConsentConfig();
        }

        /// <summary>
        /// Well known consent types, following naming convention [ui.]area.type.reason. 
        /// First letter is optional: if not set, signifies generic controller/service type, while if "ui." is set, signifies a concrete UI type.
        /// </summary>
        public class WellKnownConsentTypes
        {
            /// <summary>
            /// the anonymized_telemetry type
            /// </summary>
            public const string ANONYMIZED_TELEMETRY = "anonymized_telemetry";
        }

        private ConsentConfig GetEmbeededConsentConfig()
        {
            var assem = Assembly.GetExecutingAssembly();   // Get ref to self
            var stream = assem.GetManifestResourceStream("Agilent.InstrDiag.Controller.Consent.consentconfig.json");
            var serializer = new JsonSerializer();
            using (var sr = new StreamReader(stream))
            using (var reader = new JsonTextReader(sr))
                return serializer.Deserialize<ConsentConfig>(reader);
        }
    }
}
