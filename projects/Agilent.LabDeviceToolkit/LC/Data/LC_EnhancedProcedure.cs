#region Using directives

using System;
using System.IO;
using System.Xml.Serialization;
using System.Data;
using System.Reflection;
using System.Linq;

#endregion

namespace Agilent.LabDeviceToolkit.LC.Data
{
    #region NOT GENERATED CODE - DO NOT REMOVE THESE COMMENTS!!
    #region NOT_GENERATED_CODE
    public partial class LC_EnhancedProcedure
    {
        internal EpcResources epcResources = new EpcResources();

        #region Methods

        /// <summary>
        /// This method must be called by each script after LC_EnhancedProcedure
        /// class deserialization.
        /// </summary>
        /// <param name="epcTest">LCEnhanced class object.</param>
        public void Init(LCEnhanced epcTest)
        {
            // Resources are set up before the steps are initialized, because the Init calls below
            // resolve IDs against epcResources.
            epcResources.Init(epcTest);

            // Verifies and interprets managed IDs for the command based event definitions in case of auto error handling.
            if (Start != null && Start.AutoErrorHandling != null && Start.AutoErrorHandling.EventsToIgnore != null)
            {
                foreach (Event error in Start.AutoErrorHandling.EventsToIgnore)
                {
                    if (error.MethodCall != null)
                    {
                        error.MethodCall.Init(epcResources, null);
                    }
                }
            }

            // Verifies and interprets managed IDs for the whole step flow in step deserialization.
            if (Steps != null)
            {
                foreach (Step step in Steps)
                {
                    step.Init(epcResources);
                }
            }
        }

        /// <summary>
        /// Used to indicate that the script should be aborted.
        /// </summary>
        public void AbortScript()
        {
            epcResources.Abort();
        }

        /// <summary>
        /// Deserializes a Enhanced LC TC procedure from an XML string.
        /// </summary>
        /// <param name="xml">LC_EnhancedProcedure xml.</param>
        /// <returns>LC_EnhancedProcedure object.</returns>
        public static LC_EnhancedProcedure DeserializeFromString(string xml)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(LC_EnhancedProcedure));
            try
            {
                return (LC_EnhancedProcedure)serializer.Deserialize(new StringReader(xml));
            }
            catch (Exception ex)
            {
                throw EnhancedLCPluginException.New(Strings.ResourceManager, "ErrParsingEpsXml", ex);
            }
        }

        /// <summary>
        /// Deserializes a Enhanced LC TC procedure from an XML file
        /// </summary>
        /// <param name="fileName">LC_EnhancedProcedure file name.</param>
        /// <returns>LC_EnhancedProcedure object.</returns>
        public static LC_EnhancedProcedure DeserializeFromFile(string fileName)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(LC_EnhancedProcedure));
            try
            {
                string path = Path.GetDirectoryName(fileName);
                // Bare names and paths containing ".." are resolved under the default tests
                // directory. An empty directory from a bare name does not exist and contains no
                // backslash.
                if ((!System.IO.Directory.Exists(path) && !path.Contains("\\")) || path.Contains(".."))
                {
                    fileName = System.IO.Path.Combine(LdtBase.AutomationControl.DefaultTestsDirectory.ToString(), fileName);
                }

                // Any I/O failure, including a missing file, is wrapped in the same
                // ErrParsingEpsXml exception as XML errors.
                using (StreamReader sr = new StreamReader(fileName))
                return (LC_EnhancedProcedure)serializer.Deserialize(sr);
            }
            catch (Exception ex)
            {
                throw EnhancedLCPluginException.New(Strings.ResourceManager, "ErrParsingEpsXml", ex);
            }
        }
        #endregion

        /// <summary>
        /// Useful for debugging. It tests
        /// if all the properties stored in test classes stored in the epcResource are
        /// defined, to ensure that all properties items in the generated test classes are indeed given a value.
        /// Reflection has been used to get at the properties
        /// </summary>
        /// <param name="dataClass">Test class object.</param>
        public static void CheckGeneratedDataClass(object dataClass)
        {
            // Only public fields are scanned. Each field must be non-null, because a null field
            // throws NullReferenceException outside the try block.
            foreach (FieldInfo f in dataClass.GetType().GetFields())
            {
                object subClass = f.GetValue(dataClass);
                foreach (PropertyInfo p in subClass.GetType().GetProperties())
                {
                    if (p.CanRead)
                    {
                        try
                        {
                            // A getter that throws is reported as "not defined"; a getter that
                            // returns null passes the check.
                            object pp = p.GetValue(subClass, null);
                        }
                        catch
                        {
                            throw new Exception(dataClass.GetType().Name + ": Property \"" + p.Name + "\" in \"" + f.Name + "\" not defined");
                        }
                    }
                }
            }
        }
    }
    #endregion
    #endregion
}
