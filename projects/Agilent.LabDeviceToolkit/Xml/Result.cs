using System;

namespace Agilent.LabDeviceToolkit.Xml {


    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
    public class SIGNAL {
        
        private double[] xData;

        private double[] yData;

        internal event SignalDataChangedEventHandler SignalDataChanged;

        internal event GraphScaleChangedEventHandler GraphScaleChanged;

        /// <remarks/>
        public string NAME;
        
        /// <remarks/>
        public string NAME_LOCALIZED;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
        public byte[] SIGNALDATA_Y;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary")]
        public byte[] SIGNALDATA_X;
        
        /// <remarks/>
        public double X_START;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool X_STARTSpecified;
        
        /// <remarks/>
        public double X_STEP;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool X_STEPSpecified;
        
        /// <remarks/>
        public string X_LABEL;
        
        /// <remarks/>
        public string Y_LABEL;
        
        /// <remarks/>
        public long SIGNALCOLOR;

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool SIGNALCOLORSpecified;
        
        /// <remarks/>
        public X_AXISLENGTH X_AXISLENGTH;

        /// <remarks/>
        public Y_AXISLENGTH Y_AXISLENGTH;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType="integer")]
        public string RESULTGROUPID;

        /// <remarks/>
        public DISPLAYLEVEL DISPLAYLEVEL = DISPLAYLEVEL.All;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DISPLAYLEVELSpecified;
        
        /// <remarks/>
        public string EXTENDED_INFO;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("SIGNAL_MARKER_X")]
        public SIGNAL_MARKER_X[] SIGNAL_MARKER_X;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("SIGNAL_MARKER_Y")]
        public SIGNAL_MARKER_Y[] SIGNAL_MARKER_Y;

        /// <remarks/>
        public int MIN_VISIBILITY_LEVEL = 0;

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool MIN_VISIBILITY_LEVELSpecified;

        internal System.Drawing.Color DrawingSignalColor;

        /// <summary>
        /// This function takes a single Y value and adds it to the SIGNAL.
        /// When drawing the SIGNAL the X values are oredered by adding the X_STEP value to previous X values.
        /// </summary>
        /// <param name="yValue">Value to add</param>
        public void AddDataPointY(double yValue)
        {
            AddDataPointsY(new double[] { yValue });
        }

        /// <summary>
        /// This function takes an array of Y Values and adds them to the SIGNAL.
        /// When drawing the SIGNAL the X values are oredered by adding the X_STEP value to previous X values.
        /// </summary>
        /// <param name="newYValues">Values to add</param>
        public void AddDataPointsY(double[] newYValues)
        {
            if (xData == null)
            {
                int valuesToAdd = newYValues.Length;

                if (yData == null)
                {
                    yData = new double[valuesToAdd];
                }
                else
                {
                    double[] newYData = new double[yData.Length + valuesToAdd];
                    Array.Copy(yData, newYData, Math.Min(yData.Length, newYData.Length));
                    yData = newYData;
                }

                for (int i = 0; i < valuesToAdd; i++)
                {
                    yData[yData.Length - valuesToAdd + i] = newYValues[i];
                }

                if (SignalDataChanged != null)
                    SignalDataChanged(this);
            }
            else
            {
                throw new System.InvalidOperationException(Strings.InvalidOperationExceptionXY);
            }
        }

        /// <summary>
        /// This function takes an array of Y Values and adds them to the SIGNAL.
        /// When drawing the SIGNAL the X values are ordered by adding the X_STEP value to previous X values.
        /// </summary>
        /// <param name="newYValues">Values to add</param>
        public void SetDataPointsY(double[] newYValues)
        {
            yData = null;

            AddDataPointsY(newYValues);
        }

        /// <summary>
        /// This function takes a single X and Y value and adds it to the SIGNAL.
        /// When drawing the SIGNAL the values are plotted acordingly.
        /// </summary>
        /// <param name="xValue">X value to add</param>
        /// <param name="yValue">Y value to add</param>
        public void AddDataPointXY(double xValue, double yValue)
        {
            AddDataPointsXY(new double[,] { { xValue }, { yValue } });
        }

        /// <summary>
        /// This function takes a 2-dim array of X and Y Values and adds them to the SIGNAL.
        /// When drawing the SIGNAL the values are plotted acordingly.
        /// </summary>
        /// <param name="newXYValues">Values to add</param>
        public void AddDataPointsXY(double[,] newXYValues)
        {
            int valuesToAdd = newXYValues.GetLength(1);

            if (yData == null && xData == null)
            {
                yData = new double[valuesToAdd];
                xData = new double[valuesToAdd];
            }
            else if (yData != null && xData != null)
            {
                double[] newYData = new double[yData.Length + valuesToAdd];
                Array.Copy(yData, newYData, Math.Min(yData.Length, newYData.Length));
                yData = newYData;

                double[] newXData = new double[xData.Length + valuesToAdd];
                Array.Copy(xData, newXData, Math.Min(xData.Length, newXData.Length));
                xData = newXData;
            }
            else
            {
                throw new System.InvalidOperationException(Strings.InvalidOperationExceptionY);
            }

            for (int i = 0; i < valuesToAdd; i++)
            {
                yData[yData.Length - valuesToAdd + i] = newXYValues[1, i];
                xData[xData.Length - valuesToAdd + i] = newXYValues[0, i];
            }

            if (SignalDataChanged != null)
                SignalDataChanged(this);
        }

        /// <summary>
        /// This function takes an 2-dim array of X and Y Values and adds them to the SIGNAL.
        /// When drawing the SIGNAL the values are plotted acordingly.
        /// </summary>
        /// <param name="newXYValues">Values to add</param>
        public void SetDataPointsXY(double[,] newXYValues)
        {
            xData = null;
            yData = null;

            AddDataPointsXY(newXYValues);
        }

        /// <summary>
        /// This function will add a X-marker if X-Axis is Arbitrary.
        /// </summary>
        /// <param name="name">Name of the marker</param>
        /// <param name="xValue">X-Value for the marker</param>
        /// <param name="signalColor">Color of the marker</param>
        public void AddSignalMarkerX(string name, double xValue, System.Drawing.Color signalColor)
        {
            AddSignalMarkerX(name, xValue, signalColor, 0);
        }

        /// <summary>
        /// This function will add a X-marker if X-Axis is Arbitrary.
        /// </summary>
        /// <param name="name">Name of the marker</param>
        /// <param name="xValue">X-Value for the marker</param>
        /// <param name="signalColor">Color of the marker</param>
        /// <param name="minVisibilityLevel">Visibility level for the marker</param>
        public void AddSignalMarkerX(string name, double xValue, System.Drawing.Color signalColor, int minVisibilityLevel)
        {
            if( this.SIGNAL_MARKER_X == null )
            {
                this.SIGNAL_MARKER_X = new Xml.SIGNAL_MARKER_X[0];
            }

            Xml.SIGNAL_MARKER_X[] newSignalMarkers = new Agilent.LabDeviceToolkit.Xml.SIGNAL_MARKER_X[this.SIGNAL_MARKER_X.Length + 1];
            System.Array.Copy(this.SIGNAL_MARKER_X, newSignalMarkers, System.Math.Min(this.SIGNAL_MARKER_X.Length, newSignalMarkers.Length));
            this.SIGNAL_MARKER_X = newSignalMarkers;

            this.SIGNAL_MARKER_X[this.SIGNAL_MARKER_X.Length - 1] = new SIGNAL_MARKER_X(name, xValue, signalColor);
            this.SIGNAL_MARKER_X[this.SIGNAL_MARKER_X.Length - 1].SET_MIN_VISIBILITY_LEVEL = minVisibilityLevel;

            if (this.SignalDataChanged != null)
            {
                this.SignalDataChanged(this);
            }
        }

        /// <summary>
        /// This function will add a Y-marker.
        /// </summary>
        /// <param name="name">Name of the marker</param>
        /// <param name="yValue">Y-Value for the marker</param>
        /// <param name="signalColor">Color of the marker</param>
        public void AddSignalMarkerY(string name, double yValue, System.Drawing.Color signalColor)
        {
            AddSignalMarkerY(name, yValue, signalColor, 0);
        }

        /// <summary>
        /// This function will add a Y-marker.
        /// </summary>
        /// <param name="name">Name of the marker</param>
        /// <param name="yValue">Y-Value for the marker</param>
        /// <param name="signalColor">Color of the marker</param>
        /// <param name="minVisibilityLevel">Visibility level for the marker</param>
        public void AddSignalMarkerY(string name, double yValue, System.Drawing.Color signalColor, int minVisibilityLevel)
        {
            if (this.SIGNAL_MARKER_Y == null)
            {
                this.SIGNAL_MARKER_Y = new Xml.SIGNAL_MARKER_Y[0];
            }

            Xml.SIGNAL_MARKER_Y[] newSignalMarkers = new Agilent.LabDeviceToolkit.Xml.SIGNAL_MARKER_Y[this.SIGNAL_MARKER_Y.Length + 1];
            System.Array.Copy(this.SIGNAL_MARKER_Y, newSignalMarkers, System.Math.Min(this.SIGNAL_MARKER_Y.Length, newSignalMarkers.Length));
            this.SIGNAL_MARKER_Y = newSignalMarkers;

            this.SIGNAL_MARKER_Y[this.SIGNAL_MARKER_Y.Length - 1] = new SIGNAL_MARKER_Y(name, yValue, signalColor);
            this.SIGNAL_MARKER_Y[this.SIGNAL_MARKER_Y.Length - 1].SET_MIN_VISIBILITY_LEVEL = minVisibilityLevel;


            if (this.SignalDataChanged != null)
            {
                this.SignalDataChanged(this);
            }
        }

        /// <summary>
        /// This function returns the Y-Values of the SIGNAL as a 1-dim array
        /// </summary>
        public Double[] GetSignalDataY()
        {

            return yData;
        }

        /// <summary>
        /// This function returns the Y-Value of the SIGNAL at the given X-Value
        /// </summary>
        public double GetSingleYValue(double x)
        {
            if (xData != null)
            {
                for (int i = 0; i < xData.Length; i++)
                {
                    if (xData[i] == x)
                        if(yData.Length>i)
                            return yData[i];
                }
            }
            else if (yData != null)
            {
                double pos = (x - this.X_START)/this.X_STEP;
                if(pos >= 0 && yData.Length > pos)
                    return yData[(int)pos];
            }

            return Double.NaN;

        }
        /// <summary>
        /// This function returns the X-Values of the SIGNAL as a 1-dim array
        /// </summary>
        public Double[] GetSignalDataX()
        {

            return xData;
        }

        /// <summary>
        /// This function returns the Values of the SIGNAL as a 2-dim array
        /// </summary>
        public Double[,] GetSignalDataXY()
        {
            if (xData == null)
            {
                return null;
            }

            Double[,] ret = null;

            ret = new Double[2, xData.Length];
            for (int i = 0; i < xData.Length; i++)
            {
                ret[0, i] = xData[i];
                ret[1, i] = yData[i];
            }

            return ret;
        }

        internal void SerializeSignalData()
        {
            if (xData != null)
            {
                using (System.IO.MemoryStream strm = new System.IO.MemoryStream())
                {
                    System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bin = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                    bin.Serialize(strm, xData);
                    this.SIGNALDATA_X = strm.ToArray();

                }
            }

            if (yData != null)
            {
                using (System.IO.MemoryStream strm = new System.IO.MemoryStream())
                {
                    System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bin = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                    bin.Serialize(strm, yData);
                    this.SIGNALDATA_Y = strm.ToArray();
                }
            }
        }

        public void DeserializeSignalData()
        {
            if (this.SIGNALDATA_X != null)
            {
                xData = ReadSerializedDoubleArray(this.SIGNALDATA_X);
            }

            if (this.SIGNALDATA_Y != null)
            {
                yData = ReadSerializedDoubleArray(this.SIGNALDATA_Y);
            }

            DrawingSignalColor = System.Drawing.ColorTranslator.FromOle(System.Convert.ToInt32(SIGNALCOLOR));
        }

        /// <summary>
        /// Reads a double array written by the BinaryFormatter (header record followed by a single primitive array record).
        /// </summary>
        private static double[] ReadSerializedDoubleArray(byte[] data)
        {
            using (System.IO.BinaryReader reader = new System.IO.BinaryReader(new System.IO.MemoryStream(data)))
            {
                // SerializationHeaderRecord: record type, root id, header id, major and minor version
                if (data.Length < 17 || reader.ReadByte() != 0)
                    throw new System.Runtime.Serialization.SerializationException();
                reader.ReadBytes(16);

                // ArraySinglePrimitive record: record type, object id, length, primitive type (Double)
                if (reader.ReadByte() != 15)
                    throw new System.Runtime.Serialization.SerializationException();
                reader.ReadInt32();
                int length = reader.ReadInt32();
                if (reader.ReadByte() != 6 || length < 0 || length > (data.Length - reader.BaseStream.Position) / 8)
                    throw new System.Runtime.Serialization.SerializationException();

                double[] values = new double[length];
                for (int i = 0; i < length; i++)
                {
                    values[i] = reader.ReadDouble();
                }
                return values;
            }
        }

        /// <summary>
        /// This function sets the X-in value range
        /// </summary>
        public void SET_GRAPH_XAXIS_SCALE(double xMin, double xMax)
        {
            this.X_AXISLENGTH = new X_AXISLENGTH();
            this.X_AXISLENGTH.AXISMIN = xMin;
            this.X_AXISLENGTH.AXISMAX = xMax;

            if (this.GraphScaleChanged != null)
            {

                this.GraphScaleChanged(this);
            }
        }

        /// <summary>
        /// This function sets the Y-in value range
        /// </summary>
        public void SET_GRAPH_YAXIS_SCALE(double yMin, double yMax)
        {
            this.Y_AXISLENGTH = new Y_AXISLENGTH();
            this.Y_AXISLENGTH.AXISMIN = yMin;
            this.Y_AXISLENGTH.AXISMAX = yMax;
            if (this.GraphScaleChanged != null)
            {
                this.GraphScaleChanged(this);
            }
        }

        /// <summary>
        /// This function sets the X-Values
        /// </summary>
        public void SET_XSTEP(double xStart, double xStep)
        {
            X_START = xStart;
            X_STARTSpecified = true;

            X_STEP = xStep;
            X_STEPSpecified = true;

            if (SignalDataChanged != null)
                SignalDataChanged(this);
        }

        /// <summary>
        /// This function is used to set the SIGNAL's visibility level
        /// </summary>
        public int SET_MIN_VISIBILITY_LEVEL
        {
            set
            {
                if (value != this.MIN_VISIBILITY_LEVEL)
                {
                    this.MIN_VISIBILITY_LEVEL = value;
                    this.MIN_VISIBILITY_LEVELSpecified = true;
                }
            }
        }

        internal delegate void SignalDataChangedEventHandler(SIGNAL signal);

        internal delegate void GraphScaleChangedEventHandler(SIGNAL signal);
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
    public class SIGNALCOLLECTION {
        
        /// <remarks/>
        public string NAME;
        
        /// <remarks/>
        public string NAME_LOCALIZED;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute("SIGNAL", IsNullable=false)]
        public SIGNAL[] SIGNALS;
        
        /// <remarks/>
        public string X_LABEL;
        
        /// <remarks/>
        public string Y_LABEL;
        
        /// <remarks/>
        public X_AXISLENGTH X_AXISLENGTH;
        
        /// <remarks/>
        public Y_AXISLENGTH Y_AXISLENGTH;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute(DataType="integer")]
        public string RESULTGROUPID;

        /// <remarks/>
        public DISPLAYLEVEL DISPLAYLEVEL = DISPLAYLEVEL.All;

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DISPLAYLEVELSpecified;

        /// <remarks/>
        public string EXTENDED_INFO;

        /// <remarks/>
        public int MIN_VISIBILITY_LEVEL=0;

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool MIN_VISIBILITY_LEVELSpecified;

        internal event SignalAddedEventHandler SignalAdded;

        internal event SignalChangedEventHandler SignalChanged;

        internal event GraphScaleChangedEventHandler GraphScaleChanged;

        /// <summary>
        /// This function can add a new SIGNAL to the SIGNALCOLLECTION
        /// </summary>
        /// <param name="signalName">Signalname</param>
        /// <param name="signalColor">Signalcolor</param>
        public SIGNAL AddSignal(string signalName, System.Drawing.Color signalColor)
        {
            SIGNAL newSig = null;

            if (this.SIGNALS == null)
            {
                this.SIGNALS = new SIGNAL[1];
            }
            else
            {
                SIGNAL[] newSigs = new SIGNAL[this.SIGNALS.Length + 1];
                Array.Copy(this.SIGNALS, newSigs, Math.Min(this.SIGNALS.Length, newSigs.Length));
                this.SIGNALS = newSigs;
            }

            newSig = new SIGNAL();
            newSig.DISPLAYLEVEL = DISPLAYLEVEL.Advanced;
            newSig.DISPLAYLEVELSpecified = true;
            newSig.NAME = signalName;
            newSig.SIGNALCOLOR = System.Drawing.ColorTranslator.ToOle(signalColor);
            newSig.DrawingSignalColor = signalColor;
            newSig.SIGNALCOLORSpecified = true;

            this.SIGNALS[this.SIGNALS.Length - 1] = newSig;

            if (SignalAdded != null)
            {
                this.SignalAdded(this, newSig);
            }

            newSig.SignalDataChanged += new SIGNAL.SignalDataChangedEventHandler(OnSignalDataChanged);

            return newSig;



        }

        /// <summary>
        /// This function sets the X-in value range
        /// </summary>
        public void SET_GRAPH_XAXIS_SCALE(double xMin, double xMax)
        {
            this.X_AXISLENGTH = new X_AXISLENGTH();
            this.X_AXISLENGTH.AXISMIN = xMin;
            this.X_AXISLENGTH.AXISMAX = xMax;
            if (this.GraphScaleChanged != null)
            {
                this.GraphScaleChanged(this);
            }

        }

        /// <summary>
        /// This function sets the Y-in value range
        /// </summary>
        public void SET_GRAPH_YAXIS_SCALE(double yMin, double yMax)
        {
            this.Y_AXISLENGTH = new Y_AXISLENGTH();
            this.Y_AXISLENGTH.AXISMIN = yMin;
            this.Y_AXISLENGTH.AXISMAX = yMax;
            if (this.GraphScaleChanged != null)
            {
                this.GraphScaleChanged(this);
            }

        }

        /// <summary>
        /// This function is used to set the Signal's visibility level
        /// </summary>
        public int SET_MIN_VISIBILITY_LEVEL
        {
            set
            {
                if (value != MIN_VISIBILITY_LEVEL)
                {
                    MIN_VISIBILITY_LEVEL = value;
                    MIN_VISIBILITY_LEVELSpecified = true;
                }
            }
        }

        private void OnSignalDataChanged(SIGNAL signal)
        {
            if (SignalChanged != null)
            {
                SignalChanged(this, signal);
            }

        }

        internal delegate void SignalAddedEventHandler(SIGNALCOLLECTION signalColl, SIGNAL signal);

        internal delegate void SignalChangedEventHandler(SIGNALCOLLECTION signalColl, SIGNAL signal);

        internal delegate void GraphScaleChangedEventHandler(SIGNALCOLLECTION signalColl);

    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
    public class SIGNALCOLLECTIONS {

        internal delegate void SignalCollectionAddedEventHandler(SIGNALCOLLECTION signalColl);

        internal delegate void SignalAddedEventHandler(SIGNALCOLLECTION signalColl, SIGNAL signal);

        internal delegate void SignalChangedEventHandler(SIGNALCOLLECTION signalColl, SIGNAL signal);

        internal delegate void GraphScaleChangedEventHandler(SIGNALCOLLECTION signalColl);

        private RESULT mResultParent;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("SIGNALCOLLECTION")]
        public SIGNALCOLLECTION[] SIGNALCOLLECTION;

        internal event SignalCollectionAddedEventHandler SignalCollectionAdded;

        internal event SignalAddedEventHandler SignalAdded;

        internal event SignalChangedEventHandler SignalChanged;

        internal event GraphScaleChangedEventHandler GraphScaleChanged;

        /// <summary>
        /// Constructor 
        /// </summary>
        /// <param name="resultParent">Result that holds the signal collections</param>
        public SIGNALCOLLECTIONS(RESULT resultParent)
        {
            mResultParent = resultParent;
            this.SIGNALCOLLECTION = mResultParent.SIGNALCOLLECTIONS;

            if (this.SIGNALCOLLECTION != null)
            {
                foreach (SIGNALCOLLECTION sigColl in this.SIGNALCOLLECTION)
                {
                    SIGNALCOLLECTION coll = sigColl;
                    sigColl.SignalAdded += new SIGNALCOLLECTION.SignalAddedEventHandler(OnSignalAdded);
                    sigColl.SignalChanged += new SIGNALCOLLECTION.SignalChangedEventHandler(OnSignalDataChanged);
                    sigColl.GraphScaleChanged += new SIGNALCOLLECTION.GraphScaleChangedEventHandler(OnGraphChanged);
                    if (sigColl.SIGNALS != null)
                    {
                        foreach (SIGNAL sig in sigColl.SIGNALS)
                        {
                            sig.DeserializeSignalData();
                            sig.SignalDataChanged += delegate(SIGNAL s) { OnSignalDataChanged(coll, s); };
                        }
                    }
                }

            }
        }

        /// <summary>
        /// This function adds a new SIGNALCOLLECTION to the result.
        /// </summary>
        /// <param name="collectionName">Collection name</param>
        public SIGNALCOLLECTION Add(string collectionName)
        {
            return Add(collectionName, "");
        }

        /// <summary>
        /// This function adds a new SIGNALCOLLECTION to the result.
        /// </summary>
        /// <param name="collectionName">Collection name</param>
        public SIGNALCOLLECTION Add(string collectionName, DISPLAYLEVEL displayLevel)
        {
            return Add(collectionName, displayLevel, "");
        }

        /// <summary>
        /// This function adds a new SIGNALCOLLECTION to the result.
        /// </summary>
        /// <param name="collectionName">Collection name</param>
        /// <param name="xAxisLabel">X-Axis label</param>
        public SIGNALCOLLECTION Add(string collectionName, string xAxisLabel)
        {
            return Add(collectionName, xAxisLabel, "");
        }

        /// <summary>
        /// This function adds a new SIGNALCOLLECTION to the result.
        /// </summary>
        /// <param name="collectionName">Collection name</param>
        public SIGNALCOLLECTION Add(string collectionName, DISPLAYLEVEL displayLevel, string xAxisLabel)
        {
            return Add(collectionName, displayLevel, xAxisLabel, "");
        }

        /// <summary>
        /// This function adds a new SIGNALCOLLECTION to the result.
        /// </summary>
        /// <param name="collectionName">Collection name</param>
        /// <param name="xAxisLabel">X-Axis label</param>
        /// <param name="yAxisLabel">Y-Axis label</param>
        public SIGNALCOLLECTION Add(string collectionName, string xAxisLabel, string yAxisLabel)
        {
            return Add(collectionName, DISPLAYLEVEL.Advanced, xAxisLabel, yAxisLabel);
        }

        public SIGNALCOLLECTION Add(string collectionName, DISPLAYLEVEL displayLevel, string xAxisLabel, string yAxisLabel)
        {
            SIGNALCOLLECTION newSigColl = null;

            if (this.SIGNALCOLLECTION == null)
            {
                this.SIGNALCOLLECTION = new SIGNALCOLLECTION[1];
            }
            else
            {
                SIGNALCOLLECTION[] newSigColls = new SIGNALCOLLECTION[this.SIGNALCOLLECTION.Length + 1];
                Array.Copy(this.SIGNALCOLLECTION, newSigColls, Math.Min(this.SIGNALCOLLECTION.Length, newSigColls.Length));
                this.SIGNALCOLLECTION = newSigColls;
            }

            newSigColl = new SIGNALCOLLECTION();
            newSigColl.DISPLAYLEVEL = displayLevel;
            newSigColl.DISPLAYLEVELSpecified = true;
            newSigColl.NAME = collectionName;
            newSigColl.X_LABEL = xAxisLabel;
            newSigColl.Y_LABEL = yAxisLabel;

            this.SIGNALCOLLECTION[this.SIGNALCOLLECTION.Length - 1] = newSigColl;

            mResultParent.SIGNALCOLLECTIONS = this.SIGNALCOLLECTION;
            if (SignalCollectionAdded != null)
            {
                SignalCollectionAdded(newSigColl);
            }


            newSigColl.SignalAdded += new SIGNALCOLLECTION.SignalAddedEventHandler(OnSignalAdded);
            newSigColl.SignalChanged += new SIGNALCOLLECTION.SignalChangedEventHandler(OnSignalDataChanged);
            newSigColl.GraphScaleChanged += new SIGNALCOLLECTION.GraphScaleChangedEventHandler(OnGraphChanged);

            return newSigColl;
        }

        /// <summary>
        /// This function returns the correct SIGNALCOLLECTION with the sigCollName
        /// </summary>
        /// <param name="sigCollName">SIGNALCOLLECTION name</param>
        public SIGNALCOLLECTION this[string sigCollName]
        {
            get
            {
                if (this.SIGNALCOLLECTION != null)
                {
                    foreach (SIGNALCOLLECTION sigColl in this.SIGNALCOLLECTION)
                    {
                        if (sigColl.NAME == sigCollName)
                        {
                            return sigColl;
                        }
                    }
                }

                return null;
            }
        }

        /// <summary>
        /// This function returns the the SIGNALCOLLECTION with the index
        /// </summary>
        /// <param name="index">SIGNALCOLLECTION index</param>
        public SIGNALCOLLECTION this[int index]
        {
            get
            {
                if (this.SIGNALCOLLECTION != null)
                {
                    return this.SIGNALCOLLECTION[index];
                }

                return null;
            }
        }

        private void OnSignalAdded(SIGNALCOLLECTION signalColl, SIGNAL signal)
        {
            if (SignalAdded != null)
            {
                SignalAdded(signalColl, signal);
            }

        }

        private void OnSignalDataChanged(SIGNALCOLLECTION signalColl, SIGNAL signal)
        {
            if (SignalChanged != null)
            {
                SignalChanged(signalColl, signal);
            }

        }

        private void OnGraphChanged(SIGNALCOLLECTION signalColl)
        {
            if (GraphScaleChanged != null)
            {
                GraphScaleChanged(signalColl);
            }

        }

    }


    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
    public class SIGNALS {

        internal delegate void SignalChangedEventHandler(SIGNAL signal);

        internal delegate void GraphScaleChangedEventHandler(SIGNAL signal);


        private RESULT mResultParent;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("SIGNAL")]
        public SIGNAL[] SIGNAL;

        internal event SignalChangedEventHandler SignalChanged;

        internal event GraphScaleChangedEventHandler GraphScaleChanged;

        /// <summary>
        /// Constructor 
        /// </summary>
        /// <param name="resultParent">Result that holds the signals</param>
        public SIGNALS(RESULT resultParent)
        {
            mResultParent = resultParent;

            this.SIGNAL = mResultParent.SIGNALS;
            if (this.SIGNAL != null)
            {
                foreach (SIGNAL sig in this.SIGNAL)
                {
                    sig.DeserializeSignalData();
                    sig.GraphScaleChanged += new SIGNAL.GraphScaleChangedEventHandler(OnGraphChanged);
                    sig.SignalDataChanged += new SIGNAL.SignalDataChangedEventHandler(OnSignalDataChanged);
                }

            }
        }

        /// <summary>
        /// This function can add a new SIGNAL to the result
        /// </summary>
        /// <param name="signalName">Signalname</param>
        /// <param name="signalColor">Signalcolor</param>
        public SIGNAL Add(string signalName, System.Drawing.Color signalColor)
        {
            return Add(signalName, signalColor, DISPLAYLEVEL.Advanced);
        }

        /// <summary>
        /// This function can add a new SIGNAL to the result
        /// </summary>
        /// <param name="signalName">Signalname</param>
        /// <param name="signalColor">Signalcolor</param>
        public SIGNAL Add(string signalName, System.Drawing.Color signalColor, DISPLAYLEVEL displayLevel)
        {
            SIGNAL newSig = null;

            if (this.SIGNAL == null)
            {
                this.SIGNAL = new SIGNAL[1];
            }
            else
            {
                SIGNAL[] newSigs = new SIGNAL[this.SIGNAL.Length + 1];
                Array.Copy(this.SIGNAL, newSigs, Math.Min(this.SIGNAL.Length, newSigs.Length));
                this.SIGNAL = newSigs;
            }

            newSig = new SIGNAL();
            newSig.DISPLAYLEVEL = displayLevel;
            newSig.DISPLAYLEVELSpecified = true;
            newSig.NAME = signalName;
            newSig.SIGNALCOLOR = System.Drawing.ColorTranslator.ToOle(signalColor);
            newSig.DrawingSignalColor = signalColor;
            newSig.SIGNALCOLORSpecified = true;

            this.SIGNAL[this.SIGNAL.Length - 1] = newSig;

            mResultParent.SIGNALS = this.SIGNAL;

            newSig.GraphScaleChanged += new SIGNAL.GraphScaleChangedEventHandler(OnGraphChanged);
            newSig.SignalDataChanged += new SIGNAL.SignalDataChangedEventHandler(OnSignalDataChanged);

            return newSig;
        }

        /// <summary>
        /// This function returns the correct SIGNAL with the signalName
        /// </summary>
        /// <param name="signalName">Signalname</param>
        public SIGNAL this[string signalName]
        {
            get
            {
                if (this.SIGNAL != null)
                {
                    foreach (SIGNAL sig in this.SIGNAL)
                    {
                        if (sig.NAME == signalName)
                        {
                            return sig;
                        }
                    }
                }

                return null;
            }
        }

        /// <summary>
        /// This function returns the SIGNAL with the index
        /// </summary>
        /// <param name="index">SIGNAL index</param>
        public SIGNAL this[int index]
        {
            get
            {
                if (this.SIGNAL != null)
                {
                    return this.SIGNAL[index];
                }

                return null;
            }
        }


        private void OnSignalDataChanged(SIGNAL signal)
        {
            if (SignalChanged != null)
            {
                SignalChanged(signal);
            }

        }

        private void OnGraphChanged(SIGNAL signal)
        {
            if (GraphScaleChanged != null)
            {
                GraphScaleChanged(signal);
            }

        }

    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
    public class SIGNAL_MARKER_X {
        
        /// <remarks/>
        public string NAME;
        
        /// <remarks/>
        public string NAME_LOCALIZED;
        
        /// <remarks/>
        public double X_VALUE;
        
        /// <remarks/>
        public long SIGNALCOLOR;

        /// <remarks/>
        public int MIN_VISIBILITY_LEVEL = 0;

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool MIN_VISIBILITY_LEVELSpecified;

        public SIGNAL_MARKER_X()
        {
        }

        public SIGNAL_MARKER_X(string name, double xValue, System.Drawing.Color signalColor)
        {
            NAME = name;
            X_VALUE = xValue;
            SIGNALCOLOR = System.Drawing.ColorTranslator.ToOle(signalColor);
        }

        /// <summary>
        /// This function is used to set the Signal Marker visibility level
        /// </summary>
        public int SET_MIN_VISIBILITY_LEVEL
        {
            set
            {
                if (value != MIN_VISIBILITY_LEVEL)
                {
                    MIN_VISIBILITY_LEVEL = value;
                    MIN_VISIBILITY_LEVELSpecified = true;
                }
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
    public class SIGNAL_MARKER_Y {
        
        /// <remarks/>
        public string NAME;
        
        /// <remarks/>
        public string NAME_LOCALIZED;
        
        /// <remarks/>
        public double Y_VALUE;
        
        /// <remarks/>
        public long SIGNALCOLOR;

        /// <remarks/>
        public int MIN_VISIBILITY_LEVEL = 0;

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool MIN_VISIBILITY_LEVELSpecified;

        public SIGNAL_MARKER_Y()
        {
        }

        public SIGNAL_MARKER_Y(string name, double yValue, System.Drawing.Color signalColor)
        {
            NAME = name;
            Y_VALUE = yValue;
            SIGNALCOLOR = System.Drawing.ColorTranslator.ToOle(signalColor);
        }

        /// <summary>
        /// This function is used to set the Signal Marker visibility level
        /// </summary>
        public int SET_MIN_VISIBILITY_LEVEL
        {
            set
            {
                if (value != MIN_VISIBILITY_LEVEL)
                {
                    MIN_VISIBILITY_LEVEL = value;
                    MIN_VISIBILITY_LEVELSpecified = true;
                }
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "2.0.50727.42")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
    public class STEP
    {
        
        /// <remarks/>
        public string STEPNAME;
        
        /// <remarks/>
        public string STEPNAME_LOCALIZED;
        
        /// <remarks/>
        public string STEPDESCRIPTION;
        
        /// <remarks/>
        public string STEPDESCRIPTION_LOCALIZED;
        
        /// <remarks/>
        public STEPSTATUS STEPSTATUS = STEPSTATUS.Open;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool STEPSTATUSSpecified;
        
        /// <remarks/>
        public STEPINTERACTION STEPINTERACTION = STEPINTERACTION.NoInteraction;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool STEPINTERACTIONSpecified;
        
        /// <remarks/>
        public long STEPAPPROXTIME;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool STEPAPPROXTIMESpecified;
        
        /// <remarks/>
        public string EXTENDED_INFO;

        [System.Xml.Serialization.XmlIgnoreAttribute]
        public object Tag { get; set; }

        public override string ToString()
        {
            return this.STEPNAME + " (" + this.STEPNAME_LOCALIZED + ")";
        }

    }
    public class StepResult : IStepResult
    {
        public string Reason { get; set; }
        
        public STEPSTATUS Status { get; set; } = STEPSTATUS.Done;

        public bool UserAborted { get; set; }
    }






}
