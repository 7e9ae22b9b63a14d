/*
 * Gives typed, read-only access to the data of a flow sensor calibration run held in one
 * TestXmlData instance. The outer class builds three accessor objects in its constructor and hands
 * each of them the same TestXmlData reference, so all of them read one shared store. Each property
 * getter looks up a fixed string key in one of that store's collections, ResultValues or Signals,
 * on every read. No value is cached here, so a read returns whatever the store holds at that
 * moment.
 */
namespace Agilent.LabDeviceToolkit.LC.Pumps2
{
   public class FlowSensorAccCalibrationData
   {
      /// <summary>
      /// Shared store for this calibration, set once by the constructor and passed on to every
      /// nested accessor.
      /// </summary>
      private Agilent.LabDeviceToolkit.LC.Data.TestXmlData data;

      public FlowSensorAccCalibrationResultValues ResultValues;
      public FlowSensorAccCalibrationSignals Signals;
      public FlowSensorAccCalibrationSteps Steps;

      /// <summary>
      /// Internal, so only code in this assembly can create instances. The accessors are built in a
      /// fixed order, but each keeps nothing beyond the reference, so the order has no effect.
      /// </summary>
      internal FlowSensorAccCalibrationData(Agilent.LabDeviceToolkit.LC.Data.TestXmlData data)
      {
         this.data = data;

         this.ResultValues = new FlowSensorAccCalibrationResultValues(this.data);
         this.Signals = new FlowSensorAccCalibrationSignals(this.data);
         this.Steps = new FlowSensorAccCalibrationSteps(this.data);
      }

      public class FlowSensorAccCalibrationResultValues
      {
         private Agilent.LabDeviceToolkit.LC.Data.TestXmlData data;

         internal FlowSensorAccCalibrationResultValues(Agilent.LabDeviceToolkit.LC.Data.TestXmlData data)
         {
            this.data = data;
         }

         /// <summary>
         /// Keys are looked up exactly as written. Renaming a property leaves its key unchanged,
         /// while editing a key string makes the getter read a different entry.
         /// </summary>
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

         public Agilent.LabDeviceToolkit.LC.Data.DataResultValue PlateauStartingOffset
         {
            get
            {
               return this.data.ResultValues["PlateauStartingOffset"];
            }
         }

         public Agilent.LabDeviceToolkit.LC.Data.DataResultValue FlowAverage
         {
            get
            {
               return this.data.ResultValues["FlowAverage"];
            }
         }

         public Agilent.LabDeviceToolkit.LC.Data.DataResultValue MeasuredFlow
         {
            get
            {
               return this.data.ResultValues["MeasuredFlow"];
            }
         }

         public Agilent.LabDeviceToolkit.LC.Data.DataResultValue MeasuredPressure
         {
            get
            {
               return this.data.ResultValues["MeasuredPressure"];
            }
         }

         public Agilent.LabDeviceToolkit.LC.Data.DataResultValue PressureDrop
         {
            get
            {
               return this.data.ResultValues["PressureDrop"];
            }
         }

         public Agilent.LabDeviceToolkit.LC.Data.DataResultValue PreviousCalibration
         {
            get
            {
               return this.data.ResultValues["PreviousCalibration"];
            }
         }

         public Agilent.LabDeviceToolkit.LC.Data.DataResultValue ActualCalibration
         {
            get
            {
               return this.data.ResultValues["ActualCalibration"];
            }
         }

         public Agilent.LabDeviceToolkit.LC.Data.DataResultValue SelectedOption
         {
            get
            {
               return this.data.ResultValues["SelectedOption"];
            }
         }
      }

      /// <summary>
      /// Reads named entries from the Signals collection rather than from ResultValues. The keys
      /// Pressure and Flow also appear as signal keys in other wrappers in this namespace, each
      /// resolved against its own store.
      /// </summary>
      public class FlowSensorAccCalibrationSignals
      {
         private Agilent.LabDeviceToolkit.LC.Data.TestXmlData data;

         internal FlowSensorAccCalibrationSignals(Agilent.LabDeviceToolkit.LC.Data.TestXmlData data)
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
      }

      /// <summary>
      /// Holds the shared reference but exposes no members, so nothing can be read through Steps.
      /// </summary>
      public class FlowSensorAccCalibrationSteps
      {
         private Agilent.LabDeviceToolkit.LC.Data.TestXmlData data;

         internal FlowSensorAccCalibrationSteps(Agilent.LabDeviceToolkit.LC.Data.TestXmlData data)
         {
            this.data = data;
         }
      }
   }
}
