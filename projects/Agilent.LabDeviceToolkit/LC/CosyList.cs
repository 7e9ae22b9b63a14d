/*
 * Builds cosy lists from XML definitions and sends them to an LC module. CosyLists copies each
 * COSYLIST into a new object, rejects duplicate numbers and wraps each copy in a CosyList, which
 * checks that every line mentions its own number. Download sends "cosy:rset" and then every line
 * in order through the test's instrument, turning an error or timeout reply into a
 * CosyListDownloadException. DownloadAll downloads the lists in the order the XML gave them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Agilent.LabDeviceToolkit.Common;
using Agilent.LabDeviceToolkit.IO;
using Agilent.LabDeviceToolkit.Xml;

namespace Agilent.LabDeviceToolkit.LC
{
    #region class CosyLists
    public class CosyLists : IEnumerable<CosyList>
    {
        private LCBase mLCTest;
        /// <summary>
        /// Stays null when the constructor gets no XML lists; Count and both enumerators treat that
        /// as empty, while Lists returns null.
        /// </summary>
        private List<CosyList> mCosyLists;

        public CosyLists(LCBase lcTest, COSYLIST[] cosyLists)
        {
            // Only used to detect duplicate numbers: Hashtable.Add throws ArgumentException for a
            // key already present. For numbers 3, 5, 3, the third entry throws
            // CosyListInvalidException and the constructor does not complete.
            Hashtable cl = new Hashtable();

            mLCTest = lcTest;

            if (cosyLists != null)
            {
                mCosyLists = new List<CosyList>();
                foreach (COSYLIST xmlCos in cosyLists)
                {
                    // Works on a copy, including a new LINES array, so later changes through
                    // CosyList.Lines reach the copy rather than the caller's XML object.
                    COSYLIST cos = new COSYLIST();
                    cos.COSY_NUMBER = xmlCos.COSY_NUMBER;
                    cos.COSY_RSET = xmlCos.COSY_RSET;
                    cos.COSY_RSETSpecified = xmlCos.COSY_RSETSpecified;
                    if (xmlCos.LINES != null)
                    {
                        cos.LINES = new string[xmlCos.LINES.Length];
                        xmlCos.LINES.CopyTo(cos.LINES, 0);
                    }
                    try
                    {
                        cl.Add(xmlCos.COSY_NUMBER, cos);
                    }
                    catch (System.ArgumentException)
                    {
                        throw new CosyListInvalidException(cos.COSY_NUMBER, 
                            string.Format(System.Globalization.CultureInfo.CurrentUICulture, Strings.ErrCosyDuplicteCosyNumber, cos.COSY_NUMBER));
                    }
                    mCosyLists.Add(new CosyList(lcTest, cos));
                }
            }
        }

        public List<CosyList> Lists
        {
            get { return mCosyLists; }
        }

        public int Count
        {
            get { return ((mCosyLists == null) ? 0 : mCosyLists.Count); }
        }

        public CosyList this[long cosyNumber]
        {
            get 
            {
                // Numbers are unique by construction, so the first match is the only one.
                CosyList cosy = mCosyLists.FirstOrDefault(cl => cl.Number == cosyNumber);
                if (cosy == null)
                {
                    throw new CosyListNotDefinedException(cosyNumber, "There is no cosy list defined with number " + cosyNumber.ToString());
                }
                return cosy; 
            }
        }

        public void DownloadAll(LC1100Module lcModule)
        {
            foreach (CosyList cosy in mCosyLists)
            {
                cosy.Download (lcModule);
            }
        }

        #region IEnumerable Members

        public IEnumerator<CosyList> GetEnumerator()
        {
            // Yields nothing when no XML lists were given, matching a Count of 0.
            return (mCosyLists ?? Enumerable.Empty<CosyList>()).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return (mCosyLists ?? Enumerable.Empty<CosyList>()).GetEnumerator();
        }

        #endregion
    }
    #endregion

    #region class CosyList
    public class CosyList
    {
        private LCBase mLCTest;
        /// <summary>
        /// The -1 is always replaced by the XML number in the constructor.
        /// </summary>
        private long mNumber = -1;
        private COSYLIST mXMLCosyDef = null;
        private bool mDoCosyRset = true;

        public CosyList(LCBase lcTest, COSYLIST cosyList)
        {
            if (cosyList == null) throw new ArgumentNullException("cosyList");

            mLCTest = lcTest;
            mXMLCosyDef = cosyList;
            mNumber = cosyList.COSY_NUMBER;
            // A null LINES is rejected, but an empty array passes; Download then sends only the
            // reset command.
            if (cosyList.LINES == null)
            {
                throw new CosyListInvalidException(mNumber, 
                    string.Format(System.Globalization.CultureInfo.CurrentUICulture, Strings.ErrCosyNoLinesDefined, mNumber));
            }
            foreach (string line in cosyList.LINES)
            {
                // A plain substring test with the number formatted in invariant culture: for
                // number 3, the lines "cosy:3,..." and "cosy:13,..." both pass.
                if (!line.Contains(mNumber.ToString(System.Globalization.CultureInfo.InvariantCulture)))
                {
                    throw new CosyListInvalidException(mNumber, 
                        string.Format(System.Globalization.CultureInfo.CurrentUICulture, Strings.ErrCosyWrongCosyNumber, mNumber) + line);
                }
            }
        }
        public string[] Lines
        {
            get
            {
                return mXMLCosyDef.LINES;
            }
            // Replacing the lines here skips the per-line number check done in the constructor.
            set
            {
                mXMLCosyDef.LINES = value;
            }
        }

        public long Number
        {
            get { return mNumber; }
        }
        public bool DoCosyRsetBeforeDownload
        {
            get { return mDoCosyRset; }
        }

        public void Download(LC1100Module lcModule)
        {
            LCReplyData replyData = null;

            // The reset is sent before any line, so the module's list is cleared before the new
            // one is loaded.
            if (mDoCosyRset)
            {
                replyData = mLCTest.Instrument.SendCommand(lcModule, "cosy:rset");

                // Only error and timeout replies abort; any other reply type counts as accepted.
                // The error message appends the raw reply, the timeout message appends the command
                // sent.
                switch (replyData.Type)
                {
                    case LCReplyData.ReplyType.ReplyError:
                        {
                            throw new CosyListDownloadException(this.Number,
                                string.Format(System.Globalization.CultureInfo.CurrentUICulture, Strings.ErrCosyDownloadReplyError, this.Number) + replyData.UnParsed);
                        }
                    case LCReplyData.ReplyType.ReplyTimeout:
                        {
                            throw new CosyListDownloadException(this.Number,
                                string.Format(System.Globalization.CultureInfo.CurrentUICulture, Strings.ErrCosyDownloadTimeoutError, this.Number) + replyData.Command);
                        }
                }
            }

            // Lines go one at a time in array order. The first failing line stops the download,
            // and lines already sent stay on the module.
            foreach (string command in this.mXMLCosyDef.LINES)
            {
                replyData = mLCTest.Instrument.SendCommand(lcModule, command);

                switch (replyData.Type)
                {
                    case LCReplyData.ReplyType.ReplyError:
                        {
                            throw new CosyListDownloadException(this.Number,
                                string.Format(System.Globalization.CultureInfo.CurrentUICulture, Strings.ErrCosyDownloadReplyError, this.Number) + replyData.UnParsed);
                        }
                    case LCReplyData.ReplyType.ReplyTimeout:
                        {
                            throw new CosyListDownloadException(this.Number,
                                string.Format(System.Globalization.CultureInfo.CurrentUICulture, Strings.ErrCosyDownloadTimeoutError, this.Number) + replyData.Command);
                        }
                }
            }
        }
    }
    #endregion
}
