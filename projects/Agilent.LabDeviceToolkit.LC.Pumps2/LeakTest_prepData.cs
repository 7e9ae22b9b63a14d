/*
 * Exposes the data of a leak test preparation run, stored in one TestXmlData instance, through
 * five nested groups that share that instance. The limits, result values and signals groups each
 * read their collection by a fixed string key on every property access, with nothing cached. The
 * Tables and Steps groups hold the reference but expose no properties.
 */
namespace Agilent.LabDeviceToolkit.LC.Pumps2
{
   public class LeakTest_prepData
   {
      private Agilent.LabDeviceToolkit.LC.Data.TestXmlData data;

      public LeakTest_prepLimits Limits;
      public LeakTest_prepResultValues ResultValues;
      public LeakTest_prepSignals Signals;
      public LeakTest_prepTables Tables;
      public LeakTest_prepSteps Steps;

      /// <summary>
      /// Internal constructor, so only this assembly creates the wrapper. Each group receives the
      /// same reference, so all of them read one store.
      /// </summary>
      internal LeakTest_prepData(Agilent.LabDeviceToolkit.LC.Data.TestXmlData data)
      {
         this.data = data;

         this.Limits = new LeakTest_prepLimits(this.data);
         this.ResultValues = new LeakTest_prepResultValues(this.data);
         this.Signals = new LeakTest_prepSignals(this.data);
         this.Tables = new LeakTest_prepTables(this.data);
         this.Steps = new LeakTest_prepSteps(this.data);
      }

      public class LeakTest_prepLimits
      {
         private Agilent.LabDeviceToolkit.LC.Data.TestXmlData data;

         internal LeakTest_prepLimits(Agilent.LabDeviceToolkit.LC.Data.TestXmlData data)
         {
            this.data = data;
         }

         /// <summary>
         /// The key is pumpedVolume exactly as written, with a lower-case first letter unlike most
         /// keys here. The getter passes it to Limits unchanged.
         /// </summary>
         public Agilent.LabDeviceToolkit.LC.Data.DataLimit pumpedVolume
         {
            get
            {
               return this.data.Limits["pumpedVolume"];
            }
         }
      }

      /// <summary>
      /// Result values come in numbered pairs: EncoderValue1 with EvalResult1 and EncoderValue2
      /// with EvalResult2, each read by its own key from ResultValues.
      /// </summary>
      public class LeakTest_prepResultValues
      {
         private Agilent.LabDeviceToolkit.LC.Data.TestXmlData data;

         internal LeakTest_prepResultValues(Agilent.LabDeviceToolkit.LC.Data.TestXmlData data)
         {
            this.data = data;
         }

         public Agilent.LabDeviceToolkit.LC.Data.DataResultValue PUMPSTATE
         {
            get
            {
               return this.data.ResultValues["PUMPSTATE"];
            }
         }

         /// <summary>
         /// Each getter returns whatever DataResultValue the collection yields for the key. No
         /// check or conversion happens here.
         /// </summary>
         public Agilent.LabDeviceToolkit.LC.Data.DataResultValue EncoderValue1
         {
            get
            {
               return this.data.ResultValues["EncoderValue1"];
            }
         }

         public Agilent.LabDeviceToolkit.LC.Data.DataResultValue EvalResult1
         {
            get
            {
               return this.data.ResultValues["EvalResult1"];
            }
         }

         public Agilent.LabDeviceToolkit.LC.Data.DataResultValue EncoderValue2
         {
            get
            {
               return this.data.ResultValues["EncoderValue2"];
            }
         }

         public Agilent.LabDeviceToolkit.LC.Data.DataResultValue EvalResult2
         {
            get
            {
               return this.data.ResultValues["EvalResult2"];
            }
         }
      }

      /// <summary>
      /// Only one signal, Pressure, is exposed here, read from the Signals collection on each
      /// access.
      /// </summary>
      public class LeakTest_prepSignals
      {
         private Agilent.LabDeviceToolkit.LC.Data.TestXmlData data;

         internal LeakTest_prepSignals(Agilent.LabDeviceToolkit.LC.Data.TestXmlData data)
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
      }

      /// <summary>
      /// Holds the store reference but defines no accessors, so nothing is read through Tables.
      /// </summary>
      public class LeakTest_prepTables
      {
         private Agilent.LabDeviceToolkit.LC.Data.TestXmlData data;

         internal LeakTest_prepTables(Agilent.LabDeviceToolkit.LC.Data.TestXmlData data)
         {
            this.data = data;
         }
      }

      public class LeakTest_prepSteps
      {
         private Agilent.LabDeviceToolkit.LC.Data.TestXmlData data;

         internal LeakTest_prepSteps(Agilent.LabDeviceToolkit.LC.Data.TestXmlData data)
         {
            this.data = data;
         }
      }
   }
}
