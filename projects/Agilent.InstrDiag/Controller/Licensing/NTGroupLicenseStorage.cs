/*
 * Derives implicit licenses from the current Windows account's group memberships instead of from
 * stored keys. The first read of LicenseEntries starts a background task that checks the account's
 * groups, appends one ImplicitLicense per matching group, and writes the list with a UTC timestamp
 * to a user-settings cache. The getter waits up to three seconds for that task. If it has not
 * finished by then, a cached list less than a day old is used, and otherwise none is assigned at
 * that point. Later reads skip the lookup and return whatever the list holds.
 */
using Agilent.InstrDiag.Common;
using Agilent.InstrDiag.Ctrl;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Security.Principal;
using System.Threading.Tasks;

namespace Agilent.InstrDiag.Controller.Licensing
{
    public class NTGroupLicenseStorage : AbstractLicenseStorage
    {
        /// <summary>
        /// Set before the task is started, so the lookup is attempted at most once per instance,
        /// even if starting it fails.
        /// </summary>
        bool hasStarted = false;
        Task implicitLicenceTask;

        /// <summary>
        /// Filled by the background task, or replaced by the cached list when the task is too slow;
        /// returned directly to callers.
        /// </summary>
        List<ImplicitLicense> implicitLicenses = new List<ImplicitLicense>();

        public override IEnumerable<ILicense> LicenseEntries
        {
            get
            {
                // Serializes readers so that only one of them can start the lookup; a concurrent
                // reader waits here until the first has finished its three-second wait.
                lock (this)
                {
                    try
                    {
                        if (!hasStarted && implicitLicenceTask == null)
                        {
                            hasStarted = true;
                            FileLogger.Write(LogCategory.System, LogLevel.Verbose, "Starting check for implicit licenses!");
                            implicitLicenceTask = Task.Factory.StartNew(() =>
                            {
                                try
                                {
                                    // Handle Implicit Licenses, this covers all our local groups that specify a special level.
                                    var sw = new Stopwatch();
                                    // The stopwatch is never reset, so each tracked performance
                                    // value is the total time since the lookup began, not the time
                                    // for that single step.
                                    sw.Start();

                                    var wi = WindowsIdentity.GetCurrent();
                                    StatsController.Instance.TrackEvent("Core.Performance.GetWindowsIdentity", new { sw.ElapsedMilliseconds });

                                    FileLogger.Write(LogCategory.System, LogLevel.Verbose, "Windows identity is: " + wi.Name);

                                    if (wi.Name.ToLower().StartsWith("agilent"))
                                    {
                                        FileLogger.Write(LogCategory.System, LogLevel.Verbose, "User is in AGILENT domain, checking for group membership!");
                                        var pal = new WindowsPrincipal(wi);
                                        StatsController.Instance.TrackEvent("Core.Performance.GetWindowsPrincipal", new { sw.ElapsedMilliseconds });

                                        try
                                        {
                                            // The group counts as matched by either its security
                                            // identifier or its account name. Each group test has
                                            // its own try block, so a failure in one still lets
                                            // the later tests run, and several matches add several
                                            // licenses.
                                            if (pal.IsInRole(new SecurityIdentifier("S-1-5-21-198358228-527928863-167192953-852401")) || pal.IsInRole(@"AGILENT\FUN-LAFSE"))
                                            {
                                                implicitLicenses.Add(new ImplicitLicense(ProductLevel.FSE));
                                                FileLogger.Write(LogCategory.System, LogLevel.Verbose, "Assigning FSE Level as user is in FSE NT-Group");
                                            }
                                            else
                                            {
                                                FileLogger.Write(LogCategory.System, LogLevel.Verbose, "Not in FSE NT-Group");
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            FileLogger.Write(LogCategory.Exception, LogLevel.Warning, "Failed to check for FSE Group", ex);
                                        }

                                        try
                                        {
                                            if (pal.IsInRole(new SecurityIdentifier("S-1-5-21-198358228-527928863-167192953-852351")) || pal.IsInRole(@"AGILENT\FUN-LAFACTORY"))
                                            {
                                                implicitLicenses.Add(new ImplicitLicense(ProductLevel.Factory));
                                                FileLogger.Write(LogCategory.System, LogLevel.Verbose, "Assigning Factory Level as user is in FACTORY NT-Group");
                                            }
                                            else
                                            {
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            FileLogger.Write(LogCategory.Exception, LogLevel.Warning, "Failed to check for FACTORY Group", ex);
                                        }

                                        try
                                        {
                                            if (pal.IsInRole(@"AGILENT\FUN-LADEV"))
                                            {
                                                implicitLicenses.Add(new ImplicitLicense(ProductLevel.Engineering));
                                                FileLogger.Write(LogCategory.System, LogLevel.Verbose, "Assigning Dev Level as user is in DEV NT-Group");
                                            }
                                            else
                                            {
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            FileLogger.Write(LogCategory.Exception, LogLevel.Warning, "Failed to check for DEV Group", ex);
                                        }

                                        StatsController.Instance.TrackEvent("Core.Performance.CheckWindowsGroups", new { sw.ElapsedMilliseconds });
                                    }

                                    // Caches the result with the current UTC time so that a later
                                    // slow lookup can fall back to it within a day.
                                    var us = UserSettings.GetInstance("cache.implicitproductlevel");
                                    us.Set("date", DateTime.UtcNow);
                                    us.Set("lics", implicitLicenses);

                                    sw.Stop();
                                }
                                catch (Exception ex)
                                {
                                    FileLogger.Write(LogCategory.Exception, LogLevel.Warning, "Failed to request NT-Groups", ex);
                                }
                            });

                            // The result of Wait is ignored and IsCompleted is checked next
                            // instead; the task keeps running after the timeout.
                            implicitLicenceTask.Wait(3000);
                            if (!implicitLicenceTask.IsCompleted)
                            {
                                FileLogger.Write(LogCategory.System, LogLevel.Warning, "Implicit license lookup did not return within 3 seconds!");

                                var settings = UserSettings.GetInstance("cache.implicitproductlevel");
                                // A default DateTime means no cache date was ever stored.
                                var lastCacheDate = settings.Get("date", default(DateTime));

                                // Example: a cache written 20 hours ago is about 0.83 days old and
                                // is used; one written 30 hours ago is 1.25 days old and is
                                // rejected.
                                if (lastCacheDate != default(DateTime) && (DateTime.UtcNow - lastCacheDate).TotalDays < 1)
                                {
                                    implicitLicenses = settings.Get("lics", new List<ImplicitLicense>());

                                    FileLogger.Write(LogCategory.System, LogLevel.Information, "Asigning cached implicit licenses cache age is: " + (DateTime.UtcNow - lastCacheDate).TotalDays.ToString() + " days!");
                                }
                                else
                                {
                                    FileLogger.Write(LogCategory.System, LogLevel.Warning, "No valid implicited license cached, not assigning any!");
                                }
                            }
                            else
                            {
                                FileLogger.Write(LogCategory.System, LogLevel.Information, "Implicit license is: " + MaxProductLevel.ToString());
                            }
                        }
                    }
                    catch (Exception x)
                    {
                        // Errors while starting or waiting are only logged; the getter then
                        // returns whatever the list holds.
                        FileLogger.Write(LogCategory.Exception, LogLevel.Error, "Failed to resolve implicit level", x);
                    }

                    return implicitLicenses;
                }
            }
        }

        /// <summary>
        /// A license granted by group membership: it has unlimited allowances, never expires, is
        /// always valid and cannot be removed by the user.
        /// </summary>
        [Serializable]
        public class ImplicitLicense : ILicense
        {
            public ImplicitLicense(ProductLevel lvl)
            {
                ProductLevel = lvl;
            }

            public int Allowances
            {
                get
                {
                    return Int32.MaxValue;
                }
            }

            public DateTime ExpiryDate
            {
                get
                {
                    return DateTime.MaxValue;
                }
            }

            public bool HasExpiryDate
            {
                get
                {
                    return false;
                }
            }

            public string Identifier
            {
                get
                {
                    // Levels without a mapped group fall through to a generic label built from the
                    // level name.
                    switch (ProductLevel)
                    {
                        case ProductLevel.FSE:
                            return @"NT-Group: AGILENT\FUN-LAFSE";
                        case ProductLevel.Factory:
                            return @"NT-Group: AGILENT\FUN-LAFACTORY";
                        case ProductLevel.Engineering:
                            return @"NT-Group: AGILENT\FUN-LADEV";
                    }

                    return "NT-Group for: " + ProductLevel.ToString();
                }
            }

            public ProductLevel ProductLevel
            {
                get;
                set;
            }

            public string Product
            {
                get
                {
                    // Same mapping as Identifier: the three known levels get fixed names and any
                    // other level is named from its enum value.
                    switch (ProductLevel)
                    {
                        case ProductLevel.FSE:
                            return "Implicit FSE";
                        case ProductLevel.Factory:
                            return "Implicit Factory";
                        case ProductLevel.Engineering:
                            return "Implicit Dev";
                    }

                    return "Implicit " + ProductLevel.ToString();
                }
            }

            public bool Valid
            {
                get
                {
                    return true;
                }
            }

            public bool Removable
            {
                get
                {
                    return false;
                }
            }
        }
    }
}
