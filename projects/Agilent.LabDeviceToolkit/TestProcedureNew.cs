using System;


namespace Agilent.LabDeviceToolkit
{
	/// <summary>
	/// Test procedure for a single test
	/// </summary>
	public class TestProcedureNew
	{
	    /// <summary>
	    /// Set once in the constructor and never null.
	    /// </summary>
	    private LdtBase test;

	    /// <summary>
	    ///     Creates a new instance of <see cref="TestProcedureNew" /> class.
	    /// </summary>
	    /// <param name="test">
	    ///     <see cref="LdtBase" /> object the procedure belongs to.
	    /// </param>
	    public TestProcedureNew(LdtBase test)
        {
	        // Rejects a null test at construction, so every later use of the field can assume a
	        // procedure is always bound to a test object.
	        this.test = test ?? throw new ArgumentNullException(nameof(test));
        }

	    /// <summary>
		/// Processes the procedure
		/// </summary>
		private void ProcessProcedure()
        {
        }
	}
}
