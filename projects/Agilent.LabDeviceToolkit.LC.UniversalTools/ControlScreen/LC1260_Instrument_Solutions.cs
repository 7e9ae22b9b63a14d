/*
 * Plain data holders for module-specific control-screen items: parameters, button groups, numeric
 * setpoint commands and signals. Each item holds a regular expression matched against a module
 * type to decide whether it applies. The LC1100Module overloads return false for a null module, an
 * active resident system, or any exception, such as an invalid pattern. The string overloads have
 * no such guard. Signals buffer Y values and derive X values from the sample interval.
 */
using System;
using System.Collections.Generic;

namespace Agilent.LabDeviceToolkit.LC.UniversalTools.ControlScreen
{
	/// <summary>
	/// Links a Windows Forms control to the command string it stands for.
	/// </summary>
	public class ControlCmdPartner
	{
		public System.Windows.Forms.Control ctrl;
		public string cmd;

		public ControlCmdPartner( System.Windows.Forms.Control control, string command )
		{
			this.ctrl = control;
			this.cmd = command;
		}
	}

	public  class ActualParameter
	{
		public string Title;
		public string Instruction;
		public string ValidForModule;
		public int Position;
		public string QueryInstruction;
		public string Value;
		string ModuleID;
	
		public ActualParameter( string validForModule, string title, string instruction, int position ) 
		{
			this.Title = title;
			this.Instruction = instruction;
			// The query form is the instruction plus "?", for example "XYZ" becomes "XYZ?".
			this.QueryInstruction = instruction + "?"; 
			this.Position = position;
			this.ValidForModule = validForModule;
			// Value reads "0" until some caller assigns a real reading.
			Value = "0";
		}

		public bool IsValidForModule( IO.LC1100Module m )
		{
			if ( m == null )
			{
				return false;
			}

			try
			{
				if ( m.IsResidentSystemActive )
				{
					return false;
				}

				// A new Regex is built on every call. The match is unanchored, so a short pattern
				// can match many module types.
				System.Text.RegularExpressions.Regex ModuleRegEx = new System.Text.RegularExpressions.Regex( ValidForModule );
				return ModuleRegEx.IsMatch( m.ModuleType );
			}
			catch { }
			return false;
		}

		/// <summary>
		/// Unlike the overload above, an invalid pattern or a null id throws instead of returning
		/// false.
		/// </summary>
		public bool IsValidForModule( string mID )
		{
			System.Text.RegularExpressions.Regex ModuleRegEx =
			new System.Text.RegularExpressions.Regex( this.ValidForModule );
			return ModuleRegEx.IsMatch( mID );
		}

		/// <summary>
		/// Write-only and read-only halves of the same private field. Both are needed to store and
		/// read ModuleID.
		/// </summary>
		public string SetModuleID
		{
			set
			{ this.ModuleID = value; }
		}

		public string GetModuleID
		{
			get
			{ return this.ModuleID; }
		}
	}

	public class ModuleSpecificButtonGroup
	{
		string ValidForModule;
		public string GroupBoxText;
		/// <summary>
		/// Each entry is a two-element array: index 0 is the title, index 1 is the command.
		/// </summary>
		public List<string[]> Buttons;
		public string ModuleID;

		public ModuleSpecificButtonGroup( string validForModule, string groupBoxText )
		{
			ValidForModule = validForModule;
			GroupBoxText = groupBoxText;
			Buttons = new List<string[]>();
		}

		public void AddButton( string title, string cmd )
		{
			// Button order is kept as added.
			string[] B = {title, cmd};
			Buttons.Add( B );
		}

		public bool IsValidForModule( IO.LC1100Module m )
		{
			if ( m == null )
			{
				return false;
			}
			else
				try
				{
					if ( m.IsResidentSystemActive )
						return false;
					System.Text.RegularExpressions.Regex ModuleRegEx =
						new System.Text.RegularExpressions.Regex( this.ValidForModule );
					return ModuleRegEx.IsMatch( m.ModuleType );
				}
				catch { }
			return false;
		}
	}

	public class ModuleSpecificControlCommand
	{
		string ValidForModule;
		public string GroupBoxText;
		public string ModuleCmd;
		public string QueryInstruction;
		/// <summary>
		/// The initial value and the Minimum/Maximum bounds are stored as given. Nothing here
		/// checks that they are consistent.
		/// </summary>
		public double TextBoxInitialValue;
		public double Maximum;
		public double Minimum;
		public string Format;
		public string ModuleID;

		public ModuleSpecificControlCommand( string validForModule,
											string groupBoxText,
											string moduleCmd,
											double textBoxInitialValue,
											double minimum,
											double maximum,
											string format,
											string queryInstruction)
		{
			ValidForModule = validForModule;
			GroupBoxText = groupBoxText;
			ModuleCmd = moduleCmd;
			TextBoxInitialValue = textBoxInitialValue;
			Maximum =  maximum;
			Minimum = minimum;
			Format = format;
			QueryInstruction = queryInstruction;
		}

		public bool IsValidForModule( IO.LC1100Module m )
		{
			if ( m == null )
			{
				return false;
			}
			else
				try
				{
					if ( m.IsResidentSystemActive )
						return false;
					System.Text.RegularExpressions.Regex ModuleRegEx =
						new System.Text.RegularExpressions.Regex( this.ValidForModule );
					return ModuleRegEx.IsMatch( m.ModuleType );
				}
				catch { }
			return false;
		}
	}

	public class SignalParameter
	{
		public string Title;
		public string Instruction;
		public string ValidForModule;
		public int Position;
		string ModuleID;
		public List<Double> SignalY;
		public List <Double> SignalX;
		public double Scale;
		public int NumDataPoints;
	
		public SignalParameter( string validForModule,
								string title, 
								string instruction,
								int position,
								int numDataPoints,
								double scale) 
		{
			Title = title;
			Instruction = instruction;
			Position = position;
			ValidForModule = validForModule;

			NumDataPoints = numDataPoints;
			Scale = scale;
			
			// Both lists start with capacity NumDataPoints, which AddSignalValue uses as its
			// rolling-window size.
			SignalY = new List<double>( NumDataPoints );
			SignalX = new List<double>( NumDataPoints );
		}

		public bool IsValidForModule( IO.LC1100Module m )
		{
			if ( m == null )
			{
				return false;
			}
			else
			try
			{
				if ( m.IsResidentSystemActive )
					return false;
				System.Text.RegularExpressions.Regex ModuleRegEx =
				new System.Text.RegularExpressions.Regex( ValidForModule );
				return ModuleRegEx.IsMatch( m.ModuleType ); 
			}
			catch{}
			return false;		
		}

		public bool IsValidForModule( string mID )
		{
			System.Text.RegularExpressions.Regex ModuleRegEx =
				new System.Text.RegularExpressions.Regex( ValidForModule );
			return ModuleRegEx.IsMatch( mID ); 
		}

		public string SetModuleID
		{
			set
			{ ModuleID = value; }
		}

		public string GetModuleID
		{
			get
			{ return ModuleID; }
		}
		
		public void AddSignalValue(double value)
		{			
			// Once full, the oldest value is dropped before adding. Example: with capacity 3,
			// adding 1, 2, 3, 4 leaves 2, 3, 4.
			if( SignalY.Count + 1 > SignalY.Capacity)
			{
				SignalY.RemoveAt(0);
			}
			SignalY.Add(value);
		}
		
		public void AddSignalValues(IO.LCSignalData values)
		{
			// Bulk adds are not trimmed, so the list can grow past the window size.
			SignalY.AddRange(values.ScaledDataPoints);
			int start = SignalX.Count;
			// X values start from SignalX.Count, so Y values added earlier by AddSignalValue are
			// backfilled with the current interval. Example: Interval 500 at index 120 gives
			// 120*500/60000 = 1.0.
			for (int i = start; i < SignalY.Count; i++)
			{
				SignalX.Add((double)(i * values.Interval /60000d));
			}
		}
		
		public override string ToString()
		{
			// For example, Title "Flow" and ModuleID "M1" give "Flow- M1".
			return Title +"- "+ModuleID;
		}
	}	
}
