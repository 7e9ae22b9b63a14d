/*
 * Wraps the data of a generic leak test run, kept in one TestXmlData instance, in five typed
 * accessor groups: test values, limits, result values, signals and steps. The constructor creates
 * each group with the same TestXmlData reference, so they all read one shared store. Every
 * property getter does a string-keyed lookup in the matching collection of that store each time it
 * is read, with no caching. Limits and result values use the same eight plateau key names, each
 * looked up in its own collection, so the two can be paired by name.
 */
namespace Agilent.LabDeviceToolkit.LC.Pumps2
{
   public class LeakTest_genericData
   {
      /// <summary>
      /// The only reference to the store. It is assigned once in the constructor and never
      /// replaced, so all groups keep pointing at the same data.
      /// </summary>
      private Agilent.LabDeviceToolkit.LC.Data.TestXmlData data;

      /// <summary>
      /// Public fields set once by the constructor. Callers read values through them, for example
      /// data.Limits.PRESSURE_PLATEAU_2.
      /// </summary>
      public LeakTest_genericTestValues TestValues;
      public LeakTest_genericLimits Limits;
      public LeakTest_genericResultValues ResultValues;
      public LeakTest_genericSignals Signals;
      public LeakTest_genericSteps Steps;

      /// <summary>
      /// Reachable only from within this assembly. The five groups are independent wrappers over
      /// the same reference, so their creation order does not matter.
      /// </summary>
      internal LeakTest_genericData(Agilent.LabDeviceToolkit.LC.Data.TestXmlData data)
      {
         this.data = data;

         this.TestValues = new LeakTest_genericTestValues(this.data);
         this.Limits = new LeakTest_genericLimits(this.data);
         this.ResultValues = new LeakTest_genericResultValues(this.data);
         this.Signals = new LeakTest_genericSignals(this.data);
         this.Steps = new LeakTest_genericSteps(this.data);
      }

      /// <summary>
      /// Test values come from the TestValues collection, which yields DataTestValue entries. Only
      /// PressurePlateaus is exposed here.
      /// </summary>
      public class LeakTest_genericTestValues
      {
         private Agilent.LabDeviceToolkit.LC.Data.TestXmlData data;

         internal LeakTest_genericTestValues(Agilent.LabDeviceToolkit.LC.Data.TestXmlData data)
         {
            this.data = data;
         }

         public Agilent.LabDeviceToolkit.LC.Data.DataTestValue PressurePlateaus
         {
            get
            {
               return this.data.TestValues["PressurePlateaus"];
            }
         }
      }

      /// <summary>
      /// Limit entries for four pressure plateaus, each with a matching slope limit.
      /// PRESSURE_PLATEAU_N and PRESSURE_PLATEAU_N_SLOPE form one pair for N from 1 to 4.
      /// </summary>
      public class LeakTest_genericLimits
      {
         private Agilent.LabDeviceToolkit.LC.Data.TestXmlData data;

         internal LeakTest_genericLimits(Agilent.LabDeviceToolkit.LC.Data.TestXmlData data)
         {
            this.data = data;
         }

         /// <summary>
         /// Uses the same key as the result value of the same name, but reads it from Limits, so
         /// this returns a DataLimit rather than a DataResultValue.
         /// </summary>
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

         public Agilent.LabDeviceToolkit.LC.Data.DataLimit PRESSURE_PLATEAU_2
         {
            get
            {
               return this.data.Limits["PRESSURE_PLATEAU_2"];
            }
         }

         public Agilent.LabDeviceToolkit.LC.Data.DataLimit PRESSURE_PLATEAU_2_SLOPE
         {
            get
            {
               return this.data.Limits["PRESSURE_PLATEAU_2_SLOPE"];
            }
         }

         public Agilent.LabDeviceToolkit.LC.Data.DataLimit PRESSURE_PLATEAU_3
         {
            get
            {
               return this.data.Limits["PRESSURE_PLATEAU_3"];
            }
         }

         public Agilent.LabDeviceToolkit.LC.Data.DataLimit PRESSURE_PLATEAU_3_SLOPE
         {
            get
            {
               return this.data.Limits["PRESSURE_PLATEAU_3_SLOPE"];
            }
         }

         public Agilent.LabDeviceToolkit.LC.Data.DataLimit PRESSURE_PLATEAU_4
         {
            get
            {
               return this.data.Limits["PRESSURE_PLATEAU_4"];
            }
         }

         public Agilent.LabDeviceToolkit.LC.Data.DataLimit PRESSURE_PLATEAU_4_SLOPE
         {
            get
            {
               return this.data.Limits["PRESSURE_PLATEAU_4_SLOPE"];
            }
         }
      }

      /// <summary>
      /// Result values for the same four plateau and slope keys as the limits, plus three further
      /// entries. Each getter reads ResultValues by its literal key on every access.
      /// </summary>
      public class LeakTest_genericResultValues
      {
         private Agilent.LabDeviceToolkit.LC.Data.TestXmlData data;

         internal LeakTest_genericResultValues(Agilent.LabDeviceToolkit.LC.Data.TestXmlData data)
         {
            this.data = data;
         }

         /// <summary>
         /// Pairs with Limits.PRESSURE_PLATEAU_1. Both use the key PRESSURE_PLATEAU_1, but this one
         /// reads the ResultValues collection.
         /// </summary>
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

         public Agilent.LabDeviceToolkit.LC.Data.DataResultValue PRESSURE_PLATEAU_2
         {
            get
            {
               return this.data.ResultValues["PRESSURE_PLATEAU_2"];
            }
         }

         public Agilent.LabDeviceToolkit.LC.Data.DataResultValue PRESSURE_PLATEAU_2_SLOPE
         {
            get
            {
               return this.data.ResultValues["PRESSURE_PLATEAU_2_SLOPE"];
            }
         }

         public Agilent.LabDeviceToolkit.LC.Data.DataResultValue PRESSURE_PLATEAU_3
         {
            get
            {
               return this.data.ResultValues["PRESSURE_PLATEAU_3"];
            }
         }

         public Agilent.LabDeviceToolkit.LC.Data.DataResultValue PRESSURE_PLATEAU_3_SLOPE
         {
            get
            {
               return this.data.ResultValues["PRESSURE_PLATEAU_3_SLOPE"];
            }
         }

         public Agilent.LabDeviceToolkit.LC.Data.DataResultValue PRESSURE_PLATEAU_4
         {
            get
            {
               return this.data.ResultValues["PRESSURE_PLATEAU_4"];
            }
         }

         public Agilent.LabDeviceToolkit.LC.Data.DataResultValue PRESSURE_PLATEAU_4_SLOPE
         {
            get
            {
               return this.data.ResultValues["PRESSURE_PLATEAU_4_SLOPE"];
            }
         }

         /// <summary>
         /// PUMPSTATE and PlateauStartingOffset are also read by other wrappers in this namespace,
         /// each from its own TestXmlData.
         /// </summary>
         public Agilent.LabDeviceToolkit.LC.Data.DataResultValue PUMPSTATE
         {
            get
            {
               return this.data.ResultValues["PUMPSTATE"];
            }
         }

         public Agilent.LabDeviceToolkit.LC.Data.DataResultValue PurgeBothChannelsBox
         {
            get
            {
               return this.data.ResultValues["PurgeBothChannelsBox"];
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
      /// Three signals. FlowDerivation is a separate key from Flow and is looked up on its own, not
      /// computed from Flow here.
      /// </summary>
      public class LeakTest_genericSignals
      {
         private Agilent.LabDeviceToolkit.LC.Data.TestXmlData data;

         internal LeakTest_genericSignals(Agilent.LabDeviceToolkit.LC.Data.TestXmlData data)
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
      /// Keeps the shared reference but offers no properties, so Steps gives callers nothing to
      /// read.
      /// </summary>
      public class LeakTest_genericSteps
      {
         private Agilent.LabDeviceToolkit.LC.Data.TestXmlData data;

         internal LeakTest_genericSteps(Agilent.LabDeviceToolkit.LC.Data.TestXmlData data)
         {
            this.data = data;
         }
      }
   }
}
