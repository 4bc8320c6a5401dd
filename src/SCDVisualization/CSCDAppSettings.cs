/*
 * Keeps the window location, the window size and a short list of recently opened files, and saves
 * and restores them as XML through XmlSerializer. CSCDAppSettings owns the list as a CFileQueue of
 * CScdFile entries, each a file name plus a directory, and AddFile keeps the newest entry at the
 * tail. CFileQueue adds the Add method and integer indexer that XmlSerializer uses to write and
 * refill a collection. CParentSCDSettings hands out one shared settings object, created empty on
 * first access; filling it from disk takes a separate Load call.
 */
using System;
using System.Windows.Forms;
using System.Collections;

namespace SCDVisualization
{
    /// <summary>
    /// Root element name in the XML; a file with another root fails to deserialize, and Load
    /// swallows that failure.
    /// </summary>
    [System.Xml.Serialization.XmlRoot("SCDSettings")]
    public class CSCDAppSettings
    {
        System.Drawing.Point appLocation;
        System.Drawing.Size appSize;
        CFileQueue recentScdFiles;
        /// <summary>
        /// Cap used by AddFile, which drops the oldest entry when a new file would go past it.
        /// </summary>
        public const int NumRecentFiles = 4;

        //---------- Default Constructor ----------	
        public CSCDAppSettings()
        {
            // A fresh object, including one built by XmlSerializer, starts with an empty list
            // rather than null.
            recentScdFiles = new CFileQueue();
        }

        //---------- AppLocation XmlElement ----------
        [System.Xml.Serialization.XmlElement]
        public System.Drawing.Point AppLocation
        {
            set
            {
                appLocation = value;
            }
            get
            {
                return appLocation;
            }
        }

        //---------- AppSize XmlElement ----------
        [System.Xml.Serialization.XmlElement]
        public System.Drawing.Size AppSize
        {
            set
            {
                appSize = value;
            }
            get
            {
                return appSize;
            }
        }

        //---------- RecentScdFiles XmlArrayItem ----------
        [System.Xml.Serialization.XmlArrayItem(typeof(CScdFile))]
        public CFileQueue RecentScdFiles
        {
            set
            {
                recentScdFiles = value;
            }
            // Returns the live queue, not a copy, so changes a caller makes to it are written by
            // the next Save.
            get
            {
                return recentScdFiles;
            }
        }

        //---------- Save ----------
        public void Save(string xmlFileName)
        {
            // make a file stream
            System.IO.StreamWriter xmlWriter = null;
            // StreamWriter creates or overwrites the file. Any exception, including one from
            // serializing, is caught and only closes the writer, so Save gives the caller no sign
            // of failure.
            try
            {
                // create a writer and an XML serializer.
                xmlWriter = new System.IO.StreamWriter(xmlFileName);
                System.Xml.Serialization.XmlSerializer xmlSerializer =
                    new System.Xml.Serialization.XmlSerializer(typeof(CSCDAppSettings));

                // save the state of this object to an XML file
                xmlSerializer.Serialize(xmlWriter, this);
                xmlWriter.Close();
            }
            catch
            {
                if (xmlWriter != null)
                {
                    xmlWriter.Close();
                }
            }
        }

        //---------- Load ----------
        public void Load(string xmlFileName)
        {
            // make a file stream
            System.IO.FileStream xmlReader = null;
            // A missing file leaves every setting as it was. The result is read into a separate
            // object and copied over only after deserializing succeeds, so a file that fails to
            // load also leaves the current values; the exception is swallowed.
            try
            {
                // check if the file already exists
                if (System.IO.File.Exists(xmlFileName))
                {
                    CSCDAppSettings tmpAppSettings = null;

                    // create a file stream and an XML serializer
                    xmlReader = new System.IO.FileStream(xmlFileName, System.IO.FileMode.Open);
                    System.Xml.Serialization.XmlSerializer xmlSerializer =
                        new System.Xml.Serialization.XmlSerializer(typeof(CSCDAppSettings));

                    // deserialize our settings
                    tmpAppSettings = (CSCDAppSettings)xmlSerializer.Deserialize(xmlReader);
                    xmlReader.Close();

                    if (tmpAppSettings != null)
                    {
                        this.appLocation = tmpAppSettings.AppLocation;
                        this.appSize = tmpAppSettings.AppSize;
                        // The deserialized queue object itself is taken over and replaces the one
                        // made by the constructor.
                        this.recentScdFiles = tmpAppSettings.RecentScdFiles;
                    }
                }
            }
            catch
            {
                if (xmlReader != null)
                {
                    xmlReader.Close();
                }
            }
        }

        //---------- AddFile ----------
        public void AddFile(string scdFileName)
        {
            // tmpQueue refers to the same object as recentScdFiles, so every change below is made
            // in place.
            Queue tmpQueue = this.recentScdFiles;

            // parse filename and directory
            int n = scdFileName.LastIndexOf(System.IO.Path.DirectorySeparatorChar, scdFileName.Length - 1);
            string tmpScdFile = scdFileName.Substring(n + 1, scdFileName.Length - (n + 1));
            string tmpScdDir = scdFileName.Substring(0, n);

            CScdFile newFile = new CScdFile();
            newFile.ScdFile = tmpScdFile;
            newFile.ScdDir = tmpScdDir;

            // A new entry pushes out the head, the oldest, once NumRecentFiles entries are held:
            // [A,B,C,D] plus E gives [B,C,D,E].
            bool fileExists = FindFile(newFile);
            if (!fileExists)
            {
                if (tmpQueue.Count >= NumRecentFiles)
                {
                    tmpQueue.Dequeue();
                }
            }
            // An entry already held is taken out and re-added at the tail, so it becomes newest
            // without changing the count: [A,B,C,D] plus B gives [A,C,D,B]. The copy is taken
            // first because the queue is cleared and then refilled from it.
            if (fileExists)
            {
                // copy the queue contents to a new one, not containig the new file.
                // return the queue new with the new file
                Array tmpArray = Array.CreateInstance(typeof(CScdFile), tmpQueue.Count);
                tmpQueue.CopyTo(tmpArray, 0);
                tmpQueue.Clear();

                for (int i = 0; i < tmpArray.Length; i++)
                {
                    CScdFile scdFile = (CScdFile)tmpArray.GetValue(i);
                    // string Equals is ordinal and case-sensitive, so paths that differ only in
                    // letter case count as different files.
                    if (!scdFile.ScdFile.Equals(newFile.ScdFile) ||
                        !scdFile.ScdDir.Equals(newFile.ScdDir))
                    {
                        tmpQueue.Enqueue(scdFile);
                    }
                }
            }
            tmpQueue.Enqueue(newFile);
        }

        //---------- RemoveFileFromQueue ----------
        private Queue RemoveFileFromQueue(CScdFile newFile)
        {
            // Builds a filtered copy and leaves the list unchanged; each existingQueue[i] walks
            // the queue from its head, so the cost grows with the square of the count.
            CFileQueue tmpQueue = new CFileQueue();
            CFileQueue existingQueue = this.recentScdFiles;
            int sizeOfQueue = recentScdFiles.Count;

            for (int i = 0; i < sizeOfQueue; i++)
            {
                CScdFile scdFile = existingQueue[i];
                if (!scdFile.ScdFile.Equals(newFile.ScdFile) ||
                    !scdFile.ScdDir.Equals(newFile.ScdDir))
                {
                    tmpQueue.Enqueue(scdFile);
                }
            }

            return tmpQueue;
        }

        //---------- FindFile ----------
        private bool FindFile(CScdFile newFile)
        {
            bool fileFound = false;

            foreach (CScdFile scdFile in recentScdFiles)
            {
                // Uses the same case-sensitive test as AddFile; both the name and the directory
                // have to match.
                if (scdFile.ScdFile.Equals(newFile.ScdFile) &&
                    scdFile.ScdDir.Equals(newFile.ScdDir))
                {
                    fileFound = true;
                    break;
                }
            }

            return fileFound;
        }
    }

    public class CFileQueue : System.Collections.Queue
    {
        // the enumerator is used by foreach
        // and serialization deals with an explicit array

        //---------- Default Constructor ----------	
        public CFileQueue()
        {
        }

        //---------- Add ----------
        public int Add(CScdFile fileObject)
        {
            // When loading, XmlSerializer refills the collection through this Add in document
            // order, so the oldest-first order survives a save and a load.
            Enqueue(fileObject);
            return Count;
        }

        //---------- this[int] ----------
        public CScdFile this[int index]
        {
            get
            {
                // Walks the enumerator from the head, so index 0 is the oldest entry. Any index
                // outside 0 to Count-1, negatives included, returns null instead of throwing.
                if (Count > 0 && Count > index)
                {
                    int i = 0;
                    IEnumerator en = GetEnumerator();
                    while (en.MoveNext())
                    {
                        if (index == i)
                        {
                            return (CScdFile)en.Current;
                        }
                        i++;
                    }
                }
                return null;
            }
        }
    }

    /// <summary>
    /// One recent-file entry. AddFile and FindFile compare both fields, and a held entry with
    /// either field null makes those comparisons throw.
    /// </summary>
    public class CScdFile
    {
        string scdFile;
        string scdDir;

        //---------- Default Constructor ----------	
        public CScdFile()
        {
        }
        //---------- ScdFile XmlElement ----------
        [System.Xml.Serialization.XmlElement]
        public string ScdFile
        {
            set
            {
                scdFile = value;
            }
            get
            {
                return scdFile;
            }
        }

        //---------- ScdDir XmlElement ----------
        [System.Xml.Serialization.XmlElement]
        public string ScdDir
        {
            set
            {
                scdDir = value;
            }
            get
            {
                return scdDir;
            }
        }
    }

    public class CParentSCDSettings
    {
        static CSCDAppSettings singleton;

        //---------- Singleton ----------
        [System.Xml.Serialization.XmlIgnore]
        public static CSCDAppSettings Singleton
        {
            get
            {
                // Created on first read with empty settings; saved values come in only when Load
                // is called on it.
                if (singleton == null)
                {
                    singleton = new CSCDAppSettings();
                }
                return singleton;
            }
        }

        //---------- Default Constructor ----------	
        public CParentSCDSettings()
        {
        }
    }
}
