/*
 * Records the user's answer on anonymized data collection consent. It compares the answer with the
 * last one stored in user settings, and only on a change stores the new answer and writes a
 * warning-level audit entry. The consent flag and the application's HermesActive setting are
 * written on every call.
 */
using Agilent.InstrDiag.Common;
using Agilent.InstrDiag.Controller.AuditLog;
using Agilent.InstrDiag.Ctrl;
using Agilent.InstrDiag.Properties;

namespace Agilent.InstrDiag.Controller
{
    public class HermesController
    {
        #region Singleton

        private static HermesController instance = null;
        private static object instanceLock = new object();

        public static HermesController Instance
        {
            get
            {
                lock (instanceLock)
                {
                    if (instance == null)
                        instance = new HermesController();
                }
                // Returned after the lock is released; once created the instance is never
                // replaced.
                return instance;
            }
        }

        #endregion Singleton

        #region Public interface

        public void HandleDataCollectionConsentChange( bool hasConsent )
        {
            var userSettings = UserSettings.GetInstance(null);
            FileLogger.Write(LogCategory.SETTINGS, LogLevel.Verbose, $"Hermes: Consent relevant answer is: {hasConsent}");
            // Nullable so that "never answered" (null) can be told apart from a stored false.
            var lastAnswer = userSettings.Get<bool?>( "Core.AnonymizedDataConsentLastAnswer", default(bool?) );
            // A null last answer differs from both true and false, so the very first answer is
            // always logged.
            if( lastAnswer != hasConsent )
            {
                FileLogger.Write(LogCategory.SETTINGS, LogLevel.Verbose, $"Hermes: Consent answer changed new is: {hasConsent} was: {(!lastAnswer.HasValue?"not defined":lastAnswer.ToString())}");
                userSettings.Set<bool?>("Core.AnonymizedDataConsentLastAnswer", hasConsent);
                // True logs "given"; false with no earlier answer logs "not given"; false after an
                // earlier true logs "revoked", since the answers must differ to reach here.
                AuditLogController.Log(new LogData() { Severity = Severity.WARNING, Facility = "consent", Id = (hasConsent?"dataCollectorConsentGiven":"dataCollectorConsentNotGiven"), MessageLocalized = (hasConsent?Agilent.InstrDiag.Strings.DataCollectorConsentGivenAuditLogEntry:(!lastAnswer.HasValue?Agilent.InstrDiag.Strings.DataCollectorConsentNotGivenAuditLogEntry:Agilent.InstrDiag.Strings.DataCollectorConsentRevokedAuditLogEntry)) });
            }
            // Written on every call, even when the answer is unchanged.
            userSettings.Set("IsHermesAllowed", hasConsent);
            AppSet.Settings.HermesActive = hasConsent;
        }

        #endregion Public interface
    }
}
