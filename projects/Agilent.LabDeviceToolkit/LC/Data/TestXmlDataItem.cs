using System;
using Xml = Agilent.LabDeviceToolkit.Xml;

namespace Agilent.LabDeviceToolkit.LC.Data
{
    /// <summary>
    /// base class from which all test value accessing objects are derived
    /// </summary>
    /// <typeparam name="DataT">The instance of SDK_Data.Automation_Data.* class for which this class provides calcualtions and data access</typeparam>
    /// <typeparam name="XmlT">The type of the instance of the XML data type in TESTRESULTS that reflects the managed value - as the .res file expects it</typeparam>
    public abstract class TestXmlDataItem<DataT, XmlT>
    {
        TestXmlData m_parent;
        LCEnhanced m_test;

        Xml.TEST m_testXml;
        Xml.TESTRESULT m_testResultXml;

        DataT m_itemDef;
        XmlT m_testXmlItem;

        /// <summary>
        /// returns the ID of the underlying definition
        /// </summary>
        public abstract string DefId { get; }

        #region constructors
        /// <summary>
        /// Protected constructor since this class is never instantiated by user code.
        /// This version does not add the xml item to the parent - for use with items that
        /// do not need to be persisted in the test result
        /// </summary>
        protected TestXmlDataItem()
        {
        }

        /// <summary>
        /// Constructor for derived classes.
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="test"></param>
        /// <param name="def"></param>
        protected TestXmlDataItem(TestXmlData parent, DataT def, LCEnhanced test)
        {
            if (def == null)
                throw new ArgumentNullException("def");
            if (test == null)
                throw new ArgumentNullException("test");

            m_parent = parent;
            m_test = test;

            m_testXml = test.TestXML;
            m_testResultXml = test.TestResult;

            m_itemDef = def;

            // Calls a virtual method from the base constructor, so overrides run before any
            // derived constructor body has set its own fields.
            m_testXmlItem = GetOrAddXmlItem();

        }
        #endregion

        #region properties 

        public DataT ItemDef
        {
            get { return m_itemDef; }
        }
        public virtual XmlT TestXmlItem
        {
            get { return m_testXmlItem; }

            protected set
            {
                // Once a non-default item is held it may be replaced, but a default-valued item
                // cannot be replaced; null counts as unset and can be replaced.
                if (m_testXmlItem == null || (!m_testXmlItem.Equals(default(XmlT))))
                    m_testXmlItem = value;
            }
        }

        #region protected properties

        protected TestXmlData Parent
        {
            get { return m_parent; }
        }

        /// <summary>
        /// reference to the default SDK_Data.Automation test from which this object was derived
        /// </summary>
        protected LCEnhanced Test
        {
            get { return m_test; }
        }
        protected Xml.TEST TestXml
        {
            get { return m_testXml; }
        }
        protected Xml.TESTRESULT TestResultXml
        {
            get { return m_testResultXml; }
        }


        /// <summary>
        /// Defaults to true; overrides return false for items not stored in the test result.
        /// </summary>
        protected virtual bool Persistent
        {
            get { return true; }
        }

        #endregion



        #endregion

        /// <summary>
        /// Converts LC DisplayLevel to Xml.DISPLAYLEVEL
        /// </summary>
        /// <param name="displayLevel"></param>
        /// <returns></returns>
        public Xml.DISPLAYLEVEL ConvertDisplayLevel(DisplayLevel displayLevel)
        {
            switch (displayLevel)
            {
                case DisplayLevel.Advanced:
                    return Xml.DISPLAYLEVEL.Advanced;
                case DisplayLevel.All:
                    return Xml.DISPLAYLEVEL.All;
                case DisplayLevel.Standard:
                    return Xml.DISPLAYLEVEL.Standard;
                // Any unlisted level maps to Standard.
                default:
                    return Xml.DISPLAYLEVEL.Standard;
            }
        }

        protected virtual XmlT GetOrAddXmlItem()
        {
            // The base returns default(XmlT), so derived classes must override this to create or
            // locate their XML item.
            return default(XmlT);
        }
    }
}
