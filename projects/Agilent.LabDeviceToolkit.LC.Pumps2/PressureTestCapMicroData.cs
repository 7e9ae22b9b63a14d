/*
 * Gives typed access to a pressure test run stored in one TestXmlData instance, split into five
 * groups for test values, limits, result values, signals and steps. The constructor hands the same
 * reference to each group, so all of them view one shared store. Each property reads its
 * collection by a literal string key on every access. Values are not cached, so later changes to
 * the store show up on the next read.
 */
namespace Agilent.LabDeviceToolkit.LC.Pumps2
{
   public class PressureTestCapMicroData
   {
      /// <summary>
      /// Private store reference, set once in the constructor and shared with every group.
      /// </summary>
      private Agilent.LabDeviceToolkit.LC.Data.TestXmlData data;

      public PressureTestCapMicroTestValues TestValues;
      public PressureTestCapMicroLimits Limits;
      public PressureTestCapMicroResultValues ResultValues;
      public PressureTestCapMicroSignals Signals;
      public PressureTestCapMicroSteps Steps;

      /// <summary>
      /// Only callers in this assembly can create the wrapper. The groups are created in a fixed
      /// order, but each stores only the reference, so reordering them changes nothing.
      /// </summary>
      internal PressureTestCapMicroData(Agilent.LabDeviceToolkit.LC.Data.TestXmlData data)
      {
         this.data = data;

         this.TestValues = new PressureTestCapMicroTestValues(this.data);
         this.Limits = new PressureTestCapMicroLimits(this.data);
         this.ResultValues = new PressureTestCapMicroResultValues(this.data);
         this.Signals = new PressureTestCapMicroSignals(this.data);
         this.Steps = new PressureTestCapMicroSteps(this.data);
      }

      /// <summary>
      /// Three DataTestValue entries, looked up in TestValues by the keys
      /// TestChannelSelectionDialogPrompt, PressureObservationValue and PressureObservationTime.
      /// </summary>
      public class PressureTestCapMicroTestValues
      {
         private Agilent.LabDeviceToolkit.LC.Data.TestXmlData data;

         internal PressureTestCapMicroTestValues(Agilent.LabDeviceToolkit.LC.Data.TestXmlData data)
         {
            this.data = data;
         }

         public Agilent.LabDeviceToolkit.LC.Data.DataTestValue TestChannelSelectionDialogPrompt
         {
            get
            {
               return this.data.TestValues["TestChannelSelectionDialogPrompt"];
            }
         }

         public Agilent.LabDeviceToolkit.LC.Data.DataTestValue PressureObservationValue
         {
            get
            {
               return this.data.TestValues["PressureObservationValue"];
            }
         }

         public Agilent.LabDeviceToolkit.LC.Data.DataTestValue PressureObservationTime
         {
            get
            {
               return this.data.TestValues["PressureObservationTime"];
            }
         }
      }

      /// <summary>
      /// A single limit. The key MAX_FLOW_AVERAGE is read from Limits, while FlowAverage is read
      /// from ResultValues under a different key, so the two are not paired by name.
      /// </summary>
      public class PressureTestCapMicroLimits
      {
         private Agilent.LabDeviceToolkit.LC.Data.TestXmlData data;

         internal PressureTestCapMicroLimits(Agilent.LabDeviceToolkit.LC.Data.TestXmlData data)
         {
            this.data = data;
         }

         public Agilent.LabDeviceToolkit.LC.Data.DataLimit MAX_FLOW_AVERAGE
         {
            get
            {
               return this.data.Limits["MAX_FLOW_AVERAGE"];
            }
         }
      }

      /// <summary>
      /// Four result values. MODULETYPE, PUMPSTATE and PlateauStartingOffset use the same keys as
      /// other wrappers in this namespace, each resolved against this run's own store.
      /// </summary>
      public class PressureTestCapMicroResultValues
      {
         private Agilent.LabDeviceToolkit.LC.Data.TestXmlData data;

         internal PressureTestCapMicroResultValues(Agilent.LabDeviceToolkit.LC.Data.TestXmlData data)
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
      }

      /// <summary>
      /// Pressure, Flow and FlowDerivation are three separate keys in Signals. Nothing here derives
      /// one signal from another.
      /// </summary>
      public class PressureTestCapMicroSignals
      {
         private Agilent.LabDeviceToolkit.LC.Data.TestXmlData data;

         internal PressureTestCapMicroSignals(Agilent.LabDeviceToolkit.LC.Data.TestXmlData data)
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
      /// Stores the reference only. No step properties are defined, so Steps has nothing to read.
      /// </summary>
      public class PressureTestCapMicroSteps
      {
         private Agilent.LabDeviceToolkit.LC.Data.TestXmlData data;

         internal PressureTestCapMicroSteps(Agilent.LabDeviceToolkit.LC.Data.TestXmlData data)
         {
            this.data = data;
         }
      }
   }
}
