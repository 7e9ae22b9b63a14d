namespace Agilent.LabDeviceToolkit.Xml {


    using System;


    [System.Serializable]
    [System.CodeDom.Compiler.GeneratedCode("xsd", "2.0.50727.42")]
    [System.Diagnostics.DebuggerStepThrough]
    [System.ComponentModel.DesignerCategory("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
    public class LOGLINE_HISTORY {
        private TESTSET mTestSet;
        [System.Xml.Serialization.XmlElementAttribute("LOG_ENTRY")]
        public LOG_ENTRY[] LOG_ENTRY;

        public LOGLINE_HISTORY(TESTSET testSetXML) {
            mTestSet = testSetXML;
            if (mTestSet.LOGLINE_HISTORY != null)
                this.LOG_ENTRY = mTestSet.LOGLINE_HISTORY;
        }

        public void LogLine(string message, string source, LOG_CATEGORY category, System.DateTime timeStamp) {
            if (this.LOG_ENTRY == null) {
                this.LOG_ENTRY = new LOG_ENTRY[1];
            } else if (this.LOG_ENTRY.Length == 100000) {
                LOG_ENTRY[] newArray = new LOG_ENTRY[99500 + 1];
                Array.ConstrainedCopy(this.LOG_ENTRY, 500, newArray, 0, 99500);
                this.LOG_ENTRY = newArray;
            } else {
                LOG_ENTRY[] entryArray = new LOG_ENTRY[this.LOG_ENTRY.Length + 1];
                Array.Copy(this.LOG_ENTRY, entryArray, Math.Min(this.LOG_ENTRY.Length, entryArray.Length));
                this.LOG_ENTRY = entryArray;
            }
            this.LOG_ENTRY[this.LOG_ENTRY.Length - 1] = new LOG_ENTRY();
            this.LOG_ENTRY[this.LOG_ENTRY.Length - 1].LOG_MESSAGE = message;
            this.LOG_ENTRY[this.LOG_ENTRY.Length - 1].LOG_SOURCE = source;
            this.LOG_ENTRY[this.LOG_ENTRY.Length - 1].LOG_CATEGORY = category;
            this.LOG_ENTRY[this.LOG_ENTRY.Length - 1].LOG_TIMESTAMP = timeStamp;
            mTestSet.LOGLINE_HISTORY = this.LOG_ENTRY;
        }
    }
}
