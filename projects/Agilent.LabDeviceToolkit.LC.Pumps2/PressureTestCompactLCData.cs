/*
 * Wraps the data of a pressure test run, held in one TestXmlData instance, in five typed groups
 * that all share that instance. Test values, limits, result values and signals each read their own
 * collection of the store. Every getter looks up a literal key in that collection each time it is
 * read. Limit and result keys match by name, so each limit can be set against the result stored
 * under the same key.
 */
namespace Agilent.LabDeviceToolkit.LC.Pumps2
{
   public class PressureTestCompactLCData
   {
      /// <summary>
      /// The store reference. It is assigned once by the constructor and passed to each group, so
      /// all five read the same data.
      /// </summary>
      private Agilent.LabDeviceToolkit.LC.Data.TestXmlData data;

      public PressureTestCompactLCTestValues TestValues;
      public PressureTestCompactLCLimits Limits;
      public PressureTestCompactLCResultValues ResultValues;
      public PressureTestCompactLCSignals Signals;
      public PressureTestCompactLCSteps Steps;

      /// <summary>
      /// Internal, so only code in this assembly can build the wrapper. The groups hold nothing
      /// beyond the reference, so their creation order has no effect.
      /// </summary>
      internal PressureTestCompactLCData(Agilent.LabDeviceToolkit.LC.Data.TestXmlData data)
      {
         this.data = data;

         this.TestValues = new PressureTestCompactLCTestValues(this.data);
         this.Limits = new PressureTestCompactLCLimits(this.data);
         this.ResultValues = new PressureTestCompactLCResultValues(this.data);
         this.Signals = new PressureTestCompactLCSignals(this.data);
         this.Steps = new PressureTestCompactLCSteps(this.data);
      }

      /// <summary>
      /// Five DataTestValue entries read from TestValues by literal key. Renaming a property keeps
      /// its key, while editing a key string changes which entry it reads.
      /// </summary>
      public class PressureTestCompactLCTestValues
      {
         private Agilent.LabDeviceToolkit.LC.Data.TestXmlData data;

         internal PressureTestCompactLCTestValues(Agilent.LabDeviceToolkit.LC.Data.TestXmlData data)
         {
            this.data = data;
         }

         public Agilent.LabDeviceToolkit.LC.Data.DataTestValue PressureRamps
         {
            get
            {
               return this.data.TestValues["PressureRamps"];
            }
         }

         public Agilent.LabDeviceToolkit.LC.Data.DataTestValue PressurePlateaus
         {
            get
            {
               return this.data.TestValues["PressurePlateaus"];
            }
         }

         public Agilent.LabDeviceToolkit.LC.Data.DataTestValue TestChannelSelectionDialogPrompt
         {
            get
            {
               return this.data.TestValues["TestChannelSelectionDialogPrompt"];
            }
         }

         public Agilent.LabDeviceToolkit.LC.Data.DataTestValue MinPointPerSegment
         {
            get
            {
               return this.data.TestValues["MinPointPerSegment"];
            }
         }

         public Agilent.LabDeviceToolkit.LC.Data.DataTestValue DelayedSignalOffset
         {
            get
            {
               return this.data.TestValues["DelayedSignalOffset"];
            }
         }
      }

      /// <summary>
      /// Three limits whose keys, PRESSURE_RAMP_1_SLOPE, PRESSURE_PLATEAU_1 and
      /// PRESSURE_PLATEAU_1_SLOPE, also appear among the result values, so each limit has a result
      /// with the same key.
      /// </summary>
      public class PressureTestCompactLCLimits
      {
         private Agilent.LabDeviceToolkit.LC.Data.TestXmlData data;

         internal PressureTestCompactLCLimits(Agilent.LabDeviceToolkit.LC.Data.TestXmlData data)
         {
            this.data = data;
         }

         /// <summary>
         /// Read from Limits. The result with the same key comes from ResultValues and is a
         /// DataResultValue, not a DataLimit.
         /// </summary>
         public Agilent.LabDeviceToolkit.LC.Data.DataLimit PRESSURE_RAMP_1_SLOPE
         {
            get
            {
               return this.data.Limits["PRESSURE_RAMP_1_SLOPE"];
            }
         }

         public Agilent.LabDeviceToolkit.LC.Data.DataLimit PRESSURE_PLATEAU_1
         {
            get
            {
               return this.data.Limits["PRESSURE_PLATEAU_1"];
            }
         }

         public Agilent.LabDeviceToolkit.LC.Data.DataLimit PRESSURE_PLATEAU_1_SLOPE
         {
            get
            {
               return this.data.Limits["PRESSURE_PLATEAU_1_SLOPE"];
            }
         }
      }

      /// <summary>
      /// Six result values: the three keys that match the limits, plus MODULETYPE, PUMPSTATE and
      /// PlateauStartingOffset, which other wrappers in this namespace read under the same names
      /// from their own stores.
      /// </summary>
      public class PressureTestCompactLCResultValues
      {
         private Agilent.LabDeviceToolkit.LC.Data.TestXmlData data;

         internal PressureTestCompactLCResultValues(Agilent.LabDeviceToolkit.LC.Data.TestXmlData data)
         {
            this.data = data;
         }

         public Agilent.LabDeviceToolkit.LC.Data.DataResultValue MODULETYPE
         {
            get
            {
               return this.data.ResultValues["MODULETYPE"];
            }
         }

         public Agilent.LabDeviceToolkit.LC.Data.DataResultValue PUMPSTATE
         {
            get
            {
               return this.data.ResultValues["PUMPSTATE"];
            }
         }

         /// <summary>
         /// Same key as Limits.PRESSURE_RAMP_1_SLOPE, but looked up in ResultValues, so the two
         /// entries stay distinct even though the strings match.
         /// </summary>
         public Agilent.LabDeviceToolkit.LC.Data.DataResultValue PRESSURE_RAMP_1_SLOPE
         {
            get
            {
               return this.data.ResultValues["PRESSURE_RAMP_1_SLOPE"];
            }
         }

         public Agilent.LabDeviceToolkit.LC.Data.DataResultValue PRESSURE_PLATEAU_1
         {
            get
            {
               return this.data.ResultValues["PRESSURE_PLATEAU_1"];
            }
         }

         public Agilent.LabDeviceToolkit.LC.Data.DataResultValue PRESSURE_PLATEAU_1_SLOPE
         {
            get
            {
               return this.data.ResultValues["PRESSURE_PLATEAU_1_SLOPE"];
            }
         }

         public Agilent.LabDeviceToolkit.LC.Data.DataResultValue PlateauStartingOffset
         {
            get
            {
               return this.data.ResultValues["PlateauStartingOffset"];
            }
         }
      }

      /// <summary>
      /// Three signals read from Signals on each access. FlowDerivation has its own key and is not
      /// computed from Flow here.
      /// </summary>
      public class PressureTestCompactLCSignals
      {
         private Agilent.LabDeviceToolkit.LC.Data.TestXmlData data;

         internal PressureTestCompactLCSignals(Agilent.LabDeviceToolkit.LC.Data.TestXmlData data)
         {
            this.data = data;
         }

         public Agilent.LabDeviceToolkit.LC.Data.DataSignal Pressure
         {
            get
            {
               return this.data.Signals["Pressure"];
            }
         }

         public Agilent.LabDeviceToolkit.LC.Data.DataSignal Flow
         {
            get
            {
               return this.data.Signals["Flow"];
            }
         }

         public Agilent.LabDeviceToolkit.LC.Data.DataSignal FlowDerivation
         {
            get
            {
               return this.data.Signals["FlowDerivation"];
            }
         }
      }

      /// <summary>
      /// Holds the shared reference but exposes no properties, so nothing is read through Steps.
      /// </summary>
      public class PressureTestCompactLCSteps
      {
         private Agilent.LabDeviceToolkit.LC.Data.TestXmlData data;

         internal PressureTestCompactLCSteps(Agilent.LabDeviceToolkit.LC.Data.TestXmlData data)
         {
            this.data = data;
         }
      }
   }
}
