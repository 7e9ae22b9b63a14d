/*
 * Offers the audit log to WPF binding as a read-only, change-notifying collection of display rows,
 * filtered by permission and by node, user, facility and date range. Each filter setter that
 * changes a value calls Refresh. Refresh drops the cached FilteredAuditLogEnumerator and raises a
 * Reset notification. The next Count or enumeration then builds a new enumerator from the
 * controller and the predicate list that getWheres assembles from the current filters. AuditLogRow
 * wraps one AuditLogEntry and gives the local time, text, severity icon and severity color for
 * display.
 */
using Agilent.InstrDiag.Controller;
using Agilent.InstrDiag.Controller.AuditLog;
using Agilent.InstrDiag.UIShared;
using System;
using System.Drawing;
using System.Windows.Media.Imaging;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using Agilent.InstrDiag.Common;
using System.Collections;
using System.Windows.Controls;
using System.ComponentModel;
using Agilent.InstrDiag.CommonApps.Resources;

namespace Agilent.InstrDiag.CommonApps.AuditLog
{
    public class AuditLogCollection : IReadOnlyCollection<AuditLogRow>, INotifyCollectionChanged
    {
        Agilent.InstrDiag.Controller.AuditLogController auditlog;
        /// <summary>
        /// Cached enumerator built from the filters in force when it was created. Null means the
        /// next Count or GetEnumerator must build a new one.
        /// </summary>
        private FilteredAuditLogEnumerator enumerator = null;

        public AuditLogCollection(AuditLogController auditlog)
        {
            this.auditlog = auditlog;
        }

        /// <summary>
        /// Clearing the cache makes the next read use the current filters, and the Reset event
        /// tells bound views to re-read everything. The event is skipped when there are no
        /// subscribers.
        /// </summary>
        public void Refresh()
        {
            this.enumerator = null;
            if (CollectionChanged != null)
            {
                CollectionChanged(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
            }
        }
        private NodeFilterItem nodeFilter = NodeFilterItem.All;
        public NodeFilterItem NodeFilter
        {
            get
            {
                return this.nodeFilter;
            }
            set
            {
                // Assigning the value already held does nothing, which avoids a needless rebuild
                // and Reset. Any other value triggers Refresh.
                if (this.nodeFilter != value)
                {
                    this.nodeFilter = value;
                    Refresh();
                }
            }
        }

        private UserFilterItem userFilter = UserFilterItem.All;
        public UserFilterItem UserFilter
        {
            get
            {
                return this.userFilter;
            }
            set
            {
                if (this.userFilter != value)
                {
                    this.userFilter = value;
                    Refresh();
                }
            }
        }

        private FacilityFilterItem facilityFilter = FacilityFilterItem.All;
        public FacilityFilterItem FacilityFilter
        {
            get
            {
                return this.facilityFilter;
            }
            set
            {
                if (this.facilityFilter != value)
                {
                    this.facilityFilter = value;
                    Refresh();
                }
            }
        }

        private DateTime? startDateFilter = null;
        public DateTime? StartDateFilter
        {
            get
            {
                return this.startDateFilter;
            }
            set
            {
                // The nullable comparison treats null to null as no change, while null to a date,
                // or a date to null, counts as a change and refreshes.
                if (this.startDateFilter != value)
                {
                    this.startDateFilter = value;
                    Refresh();
                }
            }
        }

        private DateTime? endDateFilter = null;
        public DateTime? EndDateFilter
        {
            get
            {
                return this.endDateFilter;
            }
            set
            {
                if (this.endDateFilter != value)
                {
                    this.endDateFilter = value;
                    Refresh();
                }
            }
        }

        /// <summary>
        /// Built on every get, so the permission is checked each time getWheres runs. Without the
        /// foreign-trail permission, only entries whose UserIdentifier equals the current user's id
        /// pass, and that id is read each time the predicate runs.
        /// </summary>
        public Func<AuditLogEntry, bool> PermFilter
        {
            get
            {
                if (!AuthController.Instance.HasPermission(AuthController.PERM_VIEWFOREIGNAUDITTRAIL))
                {
                    return (AuditLogEntry e) => { return  e.UserIdentifier == AuthController.Instance.CurrentUser.UserUniqueIdentifier; };
                }
                else
                {
                    return (AuditLogEntry e) => { return true; };
                }
            }
        }

        /// <summary>
        /// The permission predicate is always first in the list, and one more predicate is added
        /// for each filter that is not All or null. The lambdas read the filter properties when
        /// they run, not when they are added.
        /// </summary>
        private List<Func<AuditLogEntry, bool>> getWheres()
        {
            List<Func<AuditLogEntry, bool>> wheres = new List<Func<AuditLogEntry, bool>> { PermFilter};

            if (NodeFilter != NodeFilterItem.All)
            {
                wheres.Add((AuditLogEntry i) => { return i.Node == NodeFilter.Id; });
            }
            if (UserFilter != UserFilterItem.All)
            {
                wheres.Add((AuditLogEntry i) => { return i.UserIdentifier == UserFilter.Id; });
            }
            if (FacilityFilter != FacilityFilterItem.All)
            {
                wheres.Add((AuditLogEntry i) => { return i.FacilityIdentifier == FacilityFilter.Id; });
            }
            if (StartDateFilter.HasValue)
            {
                // HasValue was checked just above, so the lifted comparison here never meets a
                // null start date.
                wheres.Add((AuditLogEntry i) => { return i.EventTimeUTC >= StartDateFilter; });
            }
            if (EndDateFilter.HasValue)
            {
                // One day is added so that events on the end date itself are kept. For example, an
                // end date of 10 March 00:00 admits events up to and including 11 March 00:00.
                wheres.Add((AuditLogEntry i) => { return i.EventTimeUTC <= EndDateFilter.Value.AddDays(1); });
            }
            return wheres;
        }

        /// <summary>
        /// Created lazily on the first read after a Refresh and then reused, so Count and
        /// enumeration share one instance until a filter changes.
        /// </summary>
        private FilteredAuditLogEnumerator FilteredEnumerator
        {
            get
            {
                if (this.enumerator == null)
                {
                    this.enumerator = new FilteredAuditLogEnumerator(this.auditlog, getWheres());
                }

                return this.enumerator;
            }
        }

        public int Count
        {
            get
            {
                return FilteredEnumerator.Count;
            }
        }

        public IEnumerator<AuditLogRow> GetEnumerator()
        {
            // Returns the cached instance itself, so every call hands out the same enumerator
            // object until the next Refresh.
            return FilteredEnumerator;
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public event NotifyCollectionChangedEventHandler CollectionChanged;
    }
    public class AuditLogRow
    {
        AuditLogEntry current;
        public AuditLogRow(AuditLogEntry current)
        {
            this.current = current;
        }
        /// <summary>
        /// ToLocalTime treats an Unspecified-kind value as UTC and returns a Local-kind value
        /// unchanged.
        /// </summary>
        public DateTime Date => this.current.EventTimeUTC.ToLocalTime();
        public string Node => this.current.Node;
        public string User => this.current.UserDisplayName;
        public string Message => this.current.MessageLocalized;

        /// <summary>
        /// A new brush is created from SeverityColor on every read.
        /// </summary>
        public System.Windows.Media.SolidColorBrush SeverityColorBrush
        {
            get
            {
                return new System.Windows.Media.SolidColorBrush(this.SeverityColor);
            }
        }

        /// <summary>
        /// Copies alpha, red, green and blue one by one from the GDI+ color into a WPF color.
        /// </summary>
        static System.Windows.Media.Color ToMColor(System.Drawing.Color color)
        {
            return System.Windows.Media.Color.FromArgb(color.A, color.R, color.G, color.B);
        }

        public System.Windows.Media.ImageSource SeverityImage
        {
            get
            {

                // Severity 0 and any value outside 1 to 3 give no icon. Values 1, 2 and 3 give the
                // system information, warning and error icons.
                switch (this.current.Severity)
                {
                    // mapped to Severity
                    case 0: return null;
                    case 1: return Agilent.InstrDiag.UIShared.IconUtilities.ToImageSource(System.Drawing.SystemIcons.Information); // Sev_Info
                    case 2: return Agilent.InstrDiag.UIShared.IconUtilities.ToImageSource(System.Drawing.SystemIcons.Warning); // Sev_Warning
                    case 3: return Agilent.InstrDiag.UIShared.IconUtilities.ToImageSource(System.Drawing.SystemIcons.Error); // Sev_Error
                    default: return null;
                }
            }
        }

        /// <summary>
        /// Locks the pixels as 24-bit RGB, which GDI+ stores in blue-green-red byte order and which
        /// therefore matches Bgr24. Create reads the pixels through Scan0, which is valid only
        /// while the bits are locked, so UnlockBits must come after it. Each row is padded to a
        /// multiple of 4 bytes; for example, 10 pixels take 30 bytes and get a stride of 32.
        /// </summary>
        public BitmapSource Convert(Bitmap bitmap)
        {
            var data = bitmap.LockBits(new System.Drawing.Rectangle(0, 0, bitmap.Width, bitmap.Height),
        System.Drawing.Imaging.ImageLockMode.ReadOnly, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
            var bitmapSource = BitmapSource.Create(
                data.Width, data.Height, bitmap.HorizontalResolution, bitmap.VerticalResolution,
                System.Windows.Media.PixelFormats.Bgr24, null,
                data.Scan0, data.Stride * data.Height, data.Stride);
            bitmap.UnlockBits(data);
            return bitmapSource;
        }

        public System.Windows.Media.Color SeverityColor
        {
            get
            {

                // Unlike the icon, severity 0 gets a color here (black), and out-of-range values
                // get a separate fallback color instead of nothing.
                switch (this.current.Severity)
                {
                    // mapped to Severity
                    case 0: return ToMColor(Agilent.InstrDiag.UIShared.AgilentUIColor.AgilentBlack);
                    case 1: return ToMColor(Agilent.InstrDiag.UIShared.AgilentUIColor.AgilentBlue); // Sev_Info
                    case 2: return ToMColor(Agilent.InstrDiag.UIShared.AgilentUIColor.Orange); // Sev_Warning
                    case 3: return ToMColor(Agilent.InstrDiag.UIShared.AgilentUIColor.StatusRed); // Sev_Error
                    default: return ToMColor(Agilent.InstrDiag.UIShared.AgilentUIColor.Strawberry);
                }
            }
        }
    }
}
