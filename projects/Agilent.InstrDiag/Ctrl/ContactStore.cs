/*
 * Keeps a list of contacts (name, password, mail, phone, active and admin flags) and saves it as
 * XML that is DES-encrypted into one file. Deserialize decrypts and parses that file; a missing or
 * unreadable file yields a fresh store holding only a default admin entry for the same path. Merge
 * combines another store into this one by name, with each Contact keeping whichever copy has the
 * later LastUpdate, and then rewrites the file. Contact setters stamp LastUpdate only when a value
 * really changes, which is what that latest-wins comparison relies on.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using Agilent.InstrDiag.Common;
using Agilent.InstrDiag.UIShared;

namespace Agilent.InstrDiag.Ctrl
{
    [Serializable]
    [XmlRoot(Namespace = "", IsNullable = false)]
    public class ContactStore
    {
        private int mSecurityLevel;
        private List<Contact> mContacts;
        private string mFilePath;
        private DataSynchronizationModeType mDataSynchronizationMode;

        /// <summary>
        /// XmlSerializer needs a parameterless constructor; it leaves every field at its default
        /// and the serializer then fills the store through the public properties.
        /// </summary>
        public ContactStore()
        {
        }

        public ContactStore(string filePath)
        {
            mContacts = new List<Contact>();
            mSecurityLevel = 0;
            mFilePath = filePath;
            mDataSynchronizationMode = DataSynchronizationModeType.Merge;

            // A new store always starts with one active admin contact, so there is an account to
            // use before any file exists.
            Contact adminContact = new Contact();
            adminContact.Name = "Admin";
            adminContact.Password = "Admin";
            adminContact.Active = true;
            adminContact.Admin = true;
            // The setters above stamped the current time, so it is reset to MinValue here;
            // Contact.Merge copies only from strictly newer entries, so any loaded or merged admin
            // entry with a real timestamp replaces these defaults.
            adminContact.LastUpdate = DateTime.MinValue;

            mContacts.Add(adminContact);
        }

        [XmlArrayItem("Contact", IsNullable = false)]
        public List<Contact> Contacts
        {
            get { return mContacts; }
            set { mContacts = value; }
        }

        public int SecurityLevel
        {
            get { return mSecurityLevel; }
            set { mSecurityLevel = value; }
        }

        /// <summary>
        /// As a public read/write property, XmlSerializer writes this path into the file and
        /// restores it on load, so a deserialized store saves back to the path it holds.
        /// </summary>
        public string SetFilePath
        {
            get { return mFilePath; }
            set { mFilePath = value; }
        }

        public DataSynchronizationModeType DataSynchronizationMode
        {
            get { return mDataSynchronizationMode; }
            set { mDataSynchronizationMode = value; }
        }

        public void SerializeContacts()
        {
            using (MemoryStream ms = new MemoryStream())
            {
                // FileMode.Create creates or truncates the target before any XML is produced.
                FileStream fsEncrypted = new FileStream(mFilePath, FileMode.Create, FileAccess.Write);

                XmlSerializer xmlSerializer = new XmlSerializer(typeof(ContactStore));
                xmlSerializer.Serialize(ms, this);

                 
                // Serialize left the position at the end of the stream; it is rewound so the read
                // below starts at the first XML byte.
                ms.Position = 0;
                DESCryptoServiceProvider DES = new DESCryptoServiceProvider();

                // The key and IV must match those used in Deserialize, or the saved file cannot be
                // decrypted again.
                DES.Key = Encoding.ASCII.GetBytes("8ByteKey");
                DES.IV = Encoding.ASCII.GetBytes("8ByteVec");

                // Create a DES encryptor from the DES instance.
                ICryptoTransform desEncrypt = DES.CreateEncryptor();

                // Create crypto stream set to write and do a 
                // DES encryption transform on outgoing bytes.
                using (CryptoStream cryptostreamDecr = new CryptoStream(fsEncrypted, desEncrypt,  
                    CryptoStreamMode.Write))
                {
                    // The whole XML buffer is copied in one write; disposing the CryptoStream at
                    // the end of the using writes the final padded block and closes the file
                    // stream.
                    byte[] tmpArray = new byte[ms.Length];
                    ms.Read(tmpArray, 0, tmpArray.Length);
                    cryptostreamDecr.Write(tmpArray, 0, tmpArray.Length);
                }
            }
        }

        /// <summary>
        /// Same as the two-argument overload, with the message box shown on failure.
        /// </summary>
        public static ContactStore Deserialize(string filePath)
        {
            return Deserialize(filePath, true);
        }

        public static ContactStore Deserialize(string filePath, bool showMessageBox)
        {
            // A missing file is not an error: the caller gets the default store bound to this
            // path, and nothing is written until SerializeContacts runs.
            if (!File.Exists(filePath))
            {
                return new ContactStore(filePath);
            }
            
       
            DESCryptoServiceProvider DES = new DESCryptoServiceProvider();

            DES.Key = Encoding.ASCII.GetBytes("8ByteKey");
            DES.IV = Encoding.ASCII.GetBytes("8ByteVec");
        
            // The file is opened outside the try block, so an error while opening it reaches the
            // caller instead of falling back to a default store.
            FileStream fsEncrypted = new FileStream(filePath, FileMode.Open, 
                FileAccess.Read);
            
            ICryptoTransform desDecrypt = DES.CreateDecryptor();
                
            try
            {
                ContactStore contacts = null;
                using (CryptoStream cryptostreamDecr = new CryptoStream(fsEncrypted, desDecrypt,  
                    CryptoStreamMode.Read))
                using (XmlTextReader reader = new XmlTextReader(cryptostreamDecr))
                {
                    // With DTD processing prohibited and no resolver, a document that carries a
                    // DTD raises an XmlException, which the catch below handles like any other
                    // unreadable file.
                    reader.DtdProcessing = DtdProcessing.Prohibit;
                    reader.XmlResolver = null;
                    XmlSerializer xmlSerializer = new XmlSerializer(typeof(ContactStore));
                    xmlSerializer.CanDeserialize(reader);
                    contacts = (ContactStore) xmlSerializer.Deserialize(reader);
                }

                return contacts;
            }
            catch (Exception exc)
            {
                // Wrong key material, padding errors and malformed XML all end here; the file is
                // left untouched and a fresh default store is returned, so callers never receive
                // null from this method.
                FileLogger.Write(LogCategory.ApplicationError, LogLevel.Error, 
                    Definitions.TRACE_NAME, "Failed loading contacts", exc);
                if (showMessageBox)
                {
                    MessageBox.Show(Strings.ContactsCouldNotReadContactFileTheFileWasCorrupted, Strings.ContactsCorruptContactFile, MessageBoxButtons.OK);
                }

                return new ContactStore(filePath);
            }
        }


        public bool Merge(string filePath)
        {
            // Loads quietly with no message box; an unreadable source file merges as a store
            // holding only the default admin entry.
            return Merge(Deserialize(filePath, false));
        }

        public bool Merge(ContactStore contactStore)
        {
            if (contactStore == null)
            {
                return false;
            }

            bool mergedContacts = false;

            // Contacts are matched by exact, case-sensitive Name, and only the first match in this
            // store is updated.
            foreach (Contact otherContact in contactStore.Contacts)
            {
                Contact referedContact = mContacts.Find(
                                        delegate(Contact contact)
                                        {
                                            return (contact.Name == otherContact.Name);
                                        }
                );

                if (referedContact == null)
                {
                    // A blank Contact has LastUpdate at MinValue, so Merge copies every field from
                    // any incoming contact with a later timestamp.
                    referedContact = new Contact();
                    referedContact.Merge(otherContact);
                    mContacts.Add(referedContact);
                    mergedContacts = true;
                }
                else
                {
                    referedContact.Merge(otherContact);
                }
            }

            // The file is rewritten even when nothing changed; the return value reports only added
            // contacts, not updated ones.
            SerializeContacts();

            return mergedContacts;
        }

        public void Clear()
        {
            // Only the in-memory list is emptied; the file changes at the next SerializeContacts.
            mContacts.Clear();
        }

        /// <summary>
        /// Returns null when no contact has exactly this name, with case counted.
        /// </summary>
        public Contact GetContact(string name)
        {
            Contact contact = mContacts.Find(
                         delegate(Contact referedContact)
                         {
                             return (referedContact.Name == name);
                         }
             );

            return contact;
        }
    }

    public class Contact
    {
        private string mName = string.Empty;
        private string mPassword = string.Empty;
        private string mMail = string.Empty;
        private string mPhone = string.Empty;
        private bool mActive = false;
        private bool mAdmin = false;
        private DateTime mLastUpdate = DateTime.MinValue;
        public Contact()
        {
        }

        public string Name
        {
            get { return mName; }
            set {
                // Assigning an equal value returns early, so LastUpdate moves only on a real
                // change.
                if (Name == value ) return;
                mName = value;
                mLastUpdate = DateTime.Now;
            }
        }

        public string Password
        {
            get { return mPassword; }
            set {
                if (mPassword == value ) return;
                mPassword = value;
                mLastUpdate = DateTime.Now;
            }
        }

        public string Mail
        {
            get { return mMail; }
            set {
                if (mMail == value) return;
                mMail = value;
                mLastUpdate = DateTime.Now;
            }
        }

        public string Phone
        {
            get { return mPhone; }
            set {
                if (mPhone == value) return;
                mPhone = value;
                mLastUpdate = DateTime.Now;
            }
        }

        public bool Active
        {
            get { return mActive; }
            set {
                if (mActive == value) return;
                mActive = value;
                mLastUpdate = DateTime.Now;
            }
        }

        public bool Admin
        {
            get { return mAdmin; }
            set {
                if (mAdmin == value) return;
                mAdmin = value;
                mLastUpdate = DateTime.Now;
            }
        }

        public DateTime LastUpdate
        {
            get { return mLastUpdate; }
            // Unlike the other setters this one assigns directly, so a stored time can be restored
            // without being replaced by the current time.
            set { mLastUpdate = value; }
        }

        /// <summary>
        /// Fields are copied directly, bypassing the setters, so the incoming timestamp is kept
        /// rather than restamped. For example, a local entry at 10:00 and an incoming one at 10:05
        /// take every incoming field and the time 10:05; with both at 10:00 nothing changes,
        /// because the comparison is strict.
        /// </summary>
        public void Merge(Contact otherContact)
        {
            if (otherContact.LastUpdate > mLastUpdate)
            {
                mActive  = otherContact.Active;
                mAdmin   = otherContact.Admin;
                mMail    = otherContact.Mail;
                mName    = otherContact.Name;
                mPassword= otherContact.Password;
                mPhone   = otherContact.Phone;
                mLastUpdate = otherContact.LastUpdate;
            }
        }
    }
}
