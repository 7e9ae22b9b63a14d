using System;

namespace Agilent.LabDeviceToolkit.IO
{
	/// <summary>
	/// This class is used as the event argument in activity events. It provides
	/// a record of activity occurring "during" an instance of a network class.
	/// </summary>
	[Serializable()]
	public class ActivityEventArgs : EventArgs
	{
        private DateTime mDateTime;
        private string mActivity;

		/// <summary>
		/// Constructor of ActivityEventArgs.
		/// </summary>
		/// <param name="activity">The activity constructed event.</param>
		public ActivityEventArgs(string activity)
		{
            // Local time, taken when the activity is created rather than when it is printed.
            mDateTime = DateTime.Now;
            mActivity = activity;
		}
        
        /// <summary>
        /// Gets the string representation of the object. Override this property to 
        /// retrieve activity related data when printing a text.
        /// </summary>
        /// <returns>String representation of the object.</returns>
        public override string ToString()
        {
            // Example: "2021-03-04T05:06:07.089: Connect()".
            return mDateTime.ToString("yyyy-MM-dd'T'HH:mm:ss.fff") + ": " + mActivity;
        }

	}
}
