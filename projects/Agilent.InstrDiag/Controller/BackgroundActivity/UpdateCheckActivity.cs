/*
 * Background job that checks the update repository and, if any component is updatable, shows a
 * notification offering to open the add-ons page or postpone. WorkerFunction first decides whether
 * to check using the "updateChecker" settings: a user-defined frequency of -1 disables checking,
 * an unset preference stores the default frequency and skips product levels below CE, and a stored
 * "nextCheck" in the future skips the run. When AppSet.DevBuild equals 4, all these gates are
 * bypassed. Every path returns true, and failures are only logged.
 */
using System;

using Agilent.InstrDiag.Common;
using Agilent.InstrDiag.Ctrl;
using Agilent.InstrDiag.UIShared.NotificationBar;

namespace Agilent.InstrDiag.Controller.BackgroundActivity
{
    public class UpdateCheckActivity : IActivityItem
    {
        public UpdateCheckActivity()
        {
            GUID = Guid.NewGuid();
        }

        /// <summary>
        /// Gets the GUID.
        /// </summary>
        /// <value>
        /// The GUID.
        /// </value>
        public Guid GUID { get; private set; }

        /// <summary>
        /// Raised once, with a progress value of -1, just before the repository is fetched.
        /// </summary>
        public event ProgressEventHandler OnProgress;

        /// <summary>
        /// The delay in days used if user says not now to an updatenotification..
        /// </summary>
        public const int DELAY_DAYS_NOT_NOW_CLICK = 7;
        /// <summary>
        /// By default how often do we check for updates
        /// </summary>
        public const int DEFAULT_CHECK_FREQUENCY_DAYS = 1;

        /// <summary>
        /// Abort requests have no effect, and a running check goes on to its end.
        /// </summary>
        public void RequestAbort()
        {

        }

        public bool WorkerFunction() 
        {
            try
            {
                Ctrl.IUserSettings pref = Ctrl.UserSettings.GetInstance("updateChecker");

                // If we are a devbuild, disable the whole doCheck thing and just check for updates.
                if (AppSet.DevBuild == 4)
                {
                    Common.FileLogger.Write(LogCategory.UI, LogLevel.Information, "Enforcing update check regardless of setting as this is a devbuild!");
                }
                else
                {
                    // The stored frequency is honoured only when doCheckIsUserDefined is true;
                    // otherwise the default is written back on every run, replacing any stored
                    // value.
                    if (pref.Get<bool>("doCheckIsUserDefined", defaultValue: false))
                    {
                        // User has specified a preference, respect it
                        if (pref.Get<int>("checkFrequencyDays", DEFAULT_CHECK_FREQUENCY_DAYS) == -1)
                        {
                            Common.FileLogger.Write(LogCategory.UI, LogLevel.Information, "Not checking for updates, user don´t want us too");
                            return true;
                        }
                    }
                    else
                    {
                        // User has not specified a preference.
                        pref.Set("checkFrequencyDays", DEFAULT_CHECK_FREQUENCY_DAYS);
                        // Check for product level (demo if prod evel < 30)
                        if (AppSet.Settings.ProductLevel < ProductLevel.CE)
                        {
                            Common.FileLogger.Write(LogCategory.UI, LogLevel.Information, "Not checking for updates, user didn´t not specify a preference and we are running < FSE level");
                            return true;
                        }
                    }

                    // Check when we last checked for updates - do nothing if less than nextCheck
                    if (pref.Get<DateTime>("nextCheck", DateTime.UtcNow) > DateTime.UtcNow)
                    {
                        Common.FileLogger.Write(LogCategory.UI, LogLevel.Information, "Not checking for updates, due to update checking frequency limitation");
                        return true;
                    }

                    // A missing nextCheck defaults to the current time, which is never later than
                    // the second UtcNow reading, so a first run always gets here.
                    Common.FileLogger.Write(LogCategory.UI, LogLevel.Information, "Checking for updates");
                }

                // Runs where AppSet.DevBuild equals 4 rejoin the normal path here.
                OnProgress?.Invoke(-1, Strings.UpdateChecker_CheckingOnlineForUpdates);
                Data.Repository repo = Ctrl.UpdateController.Instance.GetRepo("update", true);
                // A null repository ends the run without advancing nextCheck, so the following run
                // tries again.
                if (repo != null)
                {
                    bool updatesAvailable = false;
                    foreach (var component in repo.Components)
                    {
                        if (component.InstallState == Data.RepoComponent.ComponentInstallState.UPDATABLE)
                        {
                            updatesAvailable = true;

                            // log which package is updatable.
                            try
                            {
                                // Building this message reads several nested properties, so a
                                // failure here is logged and the loop goes on to the remaining
                                // components.
                                Common.FileLogger.Write(LogCategory.UI, LogLevel.Information, "Update for component " + component.LatestPackage.Name + " UUID: " + component.Guid.ToString() + " detected current installed version: " + component.InstalledVersion.ToString() + " new version is " + component.LatestPackage.Version.ToString());
                            }
                            catch (Exception logException)
                            {
                                Common.FileLogger.Write(LogCategory.Controller, LogLevel.Warning, "Failed to log which package is upgradable", logException);
                            }

                            // don't break, log which packages are availible for updates
                        }
                    }

                    // Set when to check next time..
                    pref.Set<DateTime>("nextCheck", DateTime.UtcNow.AddDays(pref.Get<int>("checkFrequencyDays", DEFAULT_CHECK_FREQUENCY_DAYS)));

                    // For example, with checkFrequencyDays at 1, a check at 10:00 UTC has just set
                    // nextCheck to 10:00 UTC the next day, and runs before then stop at the gate
                    // above.
                    if (updatesAvailable)
                    {
                        // Notify User about updates
                        NotificationMessage notification = new NotificationMessage();
                        // The callbacks capture pref, so the postpone button writes to the same
                        // settings instance long after this method has returned.
                        notification.ActionButtons = new[]
                        {
                            new ActionButton()
                            {
                                Text = Strings.NewUpdateAvailableNotificationGotoBtn,
                                Callback = new ActionButtonActionCallback((msg) => {
                                    UIController.Instance.NavigateToScreen("core.config.addons"); // goto page with update button for better ux.
                                })
                            },
                            new ActionButton()
                            {
                                Text = Strings.NewUpdateAvailableNotificationNotNowBtn,
                                Callback = new ActionButtonActionCallback((msg) => {
                                    // Only the postpone button removes the notification; the
                                    // navigation button leaves it on screen.
                                    Ctrl.UIController.Instance.RemoveNotification(msg);
                                    // delay next check for 7 days on this action
                                    pref.Set<DateTime>("nextCheck", DateTime.UtcNow.AddDays(DELAY_DAYS_NOT_NOW_CLICK));
                                })
                            }
                        };
                        notification.Id = "updateInfo";
                        notification.Message = Strings.NewUpdateAvailableNotification;
                        notification.Severity = MessageSeverity.Warning;
                        notification.Timeout = 0;
                        UIController.Instance.ShowNotification(notification);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure, including one while fetching the repository, is logged and the
                // method still returns true; nextCheck stays unchanged if the failure came before
                // it was set.
                Common.FileLogger.Write(LogCategory.Controller, LogLevel.Error, "Automatic update check failed", ex);
            }
            return true;
        }
    }
}
