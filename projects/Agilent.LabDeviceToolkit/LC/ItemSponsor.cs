using System;
using System.Runtime.Remoting.Lifetime;
using System.Runtime.Remoting;
using System.Collections.Generic;
using Agilent.LabDeviceToolkit.IO;
using System.Windows.Forms;

namespace Agilent.LabDeviceToolkit.LC
{
    /// <summary>
    /// ItemSponsor class provides renewal services for lease objects.
    /// </summary>
    public class ItemSponsor : MarshalByRefObject, ISponsor, IDisposable
    {
        /// <summary>
        /// Container for one remote lease and/or child sponsors, so a single Dispose ends all of
        /// them.
        /// </summary>
        private TimeSpan mRenewalTime;
        private ILease mSponsoredObject = null;
        private List<ItemSponsor> mItemSponsors = null;

        #region Constructors

        /// <summary>
        /// for having multiple sponsors for one single object
        /// </summary>
        /// <param name="sponsored"></param>
        /// <param name="renewalTime"></param>
        public ItemSponsor(MarshalByRefObject sponsored, TimeSpan renewalTime)
        {
            mRenewalTime = renewalTime;
            // A null object gives a sponsor that holds no lease and only serves as a container.
            if (null != sponsored)
            {
                this.BeginSponsorship(sponsored);
            }
        }
        /// <summary>
        /// for having multiple sponsors for one single object
        /// </summary>
        /// <param name="sponsored"></param>
        public ItemSponsor(MarshalByRefObject sponsored) : this(sponsored, LifetimeServices.LeaseTime)
        {
        }

        /// <summary>
        /// for having multiple sponsors for a list of objects
        /// </summary>
        /// <param name="list"></param>
        public ItemSponsor(List<LC1100Module> list) : this(list, LifetimeServices.LeaseTime){
        }

        /// <summary>
        /// for having multiple sponsors for a list of objects with a renewal time
        /// </summary>
        /// <param name="list"></param>
        public ItemSponsor(List<LC1100Module> list, TimeSpan renewalTime)
        {
            // Each module gets its own child sponsor; this sponsor itself holds no lease, and its
            // renewal time stays zero.
            if (list != null)
            {
                mItemSponsors = new List<ItemSponsor>();
                foreach (MarshalByRefObject item in list)
                {
                    mItemSponsors.Add(new ItemSponsor(item, renewalTime));
                }
            }
        }

        /// <summary>
        /// for having one central clean up layer to clean up and dispose all sponsored objects by one call
        /// </summary>
        public ItemSponsor() : this((MarshalByRefObject)null, LifetimeServices.LeaseTime)
        {
        }
    
        #endregion
        #region Dispose

        /// <summary>
        /// Implementation of IDispose
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Actual implementation of IDispose if not in destructor
        /// </summary>
        /// <param name="disposing"></param>
		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				EndSponsorship();
			}
		}
		#endregion

		#region Actual Class
		/// <summary>
        /// adds a further sponsored object (e.g. child object) to this ItemSponsor
        /// </summary>
        /// <param name="sponsored"></param>
        /// <returns></returns>
        private ItemSponsor Add(MarshalByRefObject sponsored)
        {
            return this.Add(sponsored, LifetimeServices.LeaseTime);
        }

        /// <summary>
        /// adds a further sponsored object (e.g. child object) to this ItemSponsor with a renewal time
        /// </summary>
        /// <param name="sponsored"></param>
        /// <param name="renewalTime"></param>
        /// <returns></returns>
        private ItemSponsor Add(MarshalByRefObject sponsored, TimeSpan renewalTime)
        {
            if (mItemSponsors == null)
            {
                mItemSponsors = new List<ItemSponsor>();
            }

            ItemSponsor newItemSponsor = new ItemSponsor(sponsored, renewalTime);
            mItemSponsors.Add(newItemSponsor);
            return newItemSponsor;
        }


        /// <summary>
        /// removes a ItemSponsor, which sponsors a child object
        /// </summary>
        /// <param name="itemSponsor"></param>
        private void Remove(ItemSponsor itemSponsor)
        {
            if (mItemSponsors != null)
            {
                try
                {
                    mItemSponsors.Remove(itemSponsor);
                }
                catch
                {
                    // nothing to do here!
                }
            }
        }

        /// <summary>
        /// confirms sponsorship for the parameter object
        /// </summary>
        /// <param name="item"></param>
        public void BeginSponsorship(MarshalByRefObject item)
        {
            // A sponsor holds at most one lease, so the previous one is released first, children
            // included.
            if (mSponsoredObject != null)
            {
                this.EndSponsorship(); // !!! sponsorship can only be one !!!
            }

            if (null == item)
            {
                return;
            }

            ILease lease = item.GetLifetimeService() as ILease;
            if (null == lease)
            {
                return;
            }

			// Only transparent proxies are registered; local objects get no lease sponsorship.
			if (RemotingServices.IsTransparentProxy(item))
			{
				mSponsoredObject = lease;
				// The lease is assigned before Register, and it is cleared again if Register or
				// the renewer fails, so Renew and EndSponsorship skip it.
				try
				{
					lease.Register(this);
					ItemSponsorRenewer.Instance.AddItemSponsor(this);
				}
				catch
				{
					mSponsoredObject = null;
				}
			}
			else
			{
                // nothing to do here
            }
        }


        /// <summary>
        /// ends the sponsorship of a certain Marshall by reference object
        /// </summary>
        public void EndSponsorship()
        {
            // Removed from the renewer first so the timer no longer renews it during teardown.
            // Children are disposed recursively, but the child list is kept.
            ItemSponsorRenewer.Instance.RemoveItemSponsor(this);
            if (mItemSponsors != null)
            {
                foreach (ItemSponsor itemSponsor in mItemSponsors)
                {
                    itemSponsor.Dispose(); // ChildSponsor will be disposed as well
                }
            }

            if (mSponsoredObject == null)
            {
                return;
            }

            // Unregister errors are ignored, since the remote side may already be gone; the lease
            // is cleared either way.
            try
            {
                mSponsoredObject.Unregister(this);
            }
            catch (RemotingException)
            {
            }
            catch (Exception)
            {
            }

            mSponsoredObject = null;
        }

        /// <summary>
        /// renews the lease of the sponsored object - called periodically
        /// by the ItemSponsorRenewer
        /// </summary>
        public void Renew()
        {
            if (mSponsoredObject != null)
            {
                this.mSponsoredObject.Renew(this.mRenewalTime);
            }
        }

        public int GetCurrentLeaseTimeAsMilliSeconds()
        {
            if (mSponsoredObject != null)
            {
                return mSponsoredObject.CurrentLeaseTime.Milliseconds;
            }
            // With no lease, int.MaxValue keeps the renewer's interval check false, so nothing is
            // renewed.
            return int.MaxValue;
        }
        /// <summary>
        /// member of ISponsor - returns the renewal time
        /// </summary>
        /// <param name="lease"></param>
        /// <returns></returns>
        public virtual TimeSpan Renewal(ILease lease)
        {
            // Called by remoting when the lease is about to run out; the returned time extends it.
            return mRenewalTime;
        }
        #endregion // Actual Class
    }

    /// <summary>
    /// ItemSponsorRenewer class updates lease objects (renewal) 
    /// via its ItemSponsor lease interface member with an interval of 1 min
    /// </summary>
    public sealed class ItemSponsorRenewer
    {
        /// <summary>
        /// Singleton. A Windows Forms timer ticks only through a message loop, so the first use of
        /// Instance has to happen on a thread that runs one.
        /// </summary>
        private static readonly ItemSponsorRenewer instance = new ItemSponsorRenewer();
        private Timer mUpdateTimer;
        private List<ItemSponsor> mItemSponsors;

        /// <summary>
        /// used for Singleton behavior (init)
        /// </summary>
        static ItemSponsorRenewer()
        {
        }

        private ItemSponsorRenewer()
        {
            mItemSponsors = new List<ItemSponsor>();

            mUpdateTimer = new System.Windows.Forms.Timer();
            mUpdateTimer.Tick += new System.EventHandler(mUpdateTimer_Tick);
            // 60000 ms, which is one minute between renewal passes.
            mUpdateTimer.Interval = 60000; 
            mUpdateTimer.Enabled = true;
        }

        /// <summary>
        /// used for Singleton behavior
        /// </summary>
        public static ItemSponsorRenewer Instance
        {
            get
            {
                return instance;
            }
        }

        /// <summary>
        /// called every interval - updates ItemSponsor objects
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void mUpdateTimer_Tick(object sender, EventArgs e)
        {
            // A copy is enumerated so that adds and removes during the tick don't break the loop.
            // Each item's errors are swallowed so that one failed lease doesn't stop the others.
            foreach (ItemSponsor item in mItemSponsors.ToArray())
            {
                try
                {
                    // Renews only when the reported remaining lease is at most one timer interval,
                    // 60000 ms.
                    if (this.mUpdateTimer.Interval >= item.GetCurrentLeaseTimeAsMilliSeconds())
                    {
                        item.Renew();
                    }
                }
                catch
                {
                }
            }
        }
        /// <summary>
        /// adds an ItemSponsor object as member
        /// </summary>
        /// <param name="itemSponsor"></param>
        public void AddItemSponsor(ItemSponsor itemSponsor)
        {
            // Nothing prevents duplicates, and the same sponsor added twice is renewed twice per
            // tick.
            mItemSponsors.Add(itemSponsor);
        }

        /// <summary>
        /// removes an ItemSponsor object as member 
        /// </summary>
        /// <param name="itemSponsor"></param>
        public void RemoveItemSponsor(ItemSponsor itemSponsor)
        {
            // Removes one occurrence; an unknown sponsor is a no-op.
            mItemSponsors.Remove(itemSponsor);
        }
    }
}
